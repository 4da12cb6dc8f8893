/*
 * Stands in for the RentaBex tweening helpers (RentaBex.Common.Plugin.Utils): the Easer curve type,
 * the cubic in-out curve CrossPromoView uses, and the EaseFromTo coroutine that feeds eased values
 * to a callback frame by frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RentaBex.Common.Plugin.Utils
{
    /// <summary>
    /// Maps progress t in 0..1 to eased progress.
    /// </summary>
    public delegate float Easer(float t);

    public static class Ease
    {
        public static readonly Easer CubeInOut = (t) =>
        {
            if (t < 0.5f)
                return 4f * t * t * t;
            float u = 2f - 2f * t;
            return 1f - u * u * u / 2f;
        };
    }

    public static class Easing
    {
        /// <summary>
        /// Calls onValue each frame with a value going from `from` to `to` over `duration` seconds
        /// along `ease`, ends with exactly `to`, then calls onDone if given.
        /// </summary>
        public static IEnumerator EaseFromTo(float from, float to, float duration, Easer ease, Action<float> onValue, Action onDone)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                onValue(from + (to - from) * ease(elapsed / duration));
                yield return null;
                elapsed += Time.deltaTime;
            }
            onValue(to);
            if (onDone != null)
                onDone();
        }
    }
}
