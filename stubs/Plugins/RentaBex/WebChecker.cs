/*
 * Stands in for the RentaBex reachability check (RentaBex.Common.Plugin.Utils.WebChecker) that
 * CrossPromoView runs before showing the interstitial. Nothing leaves the process: the "web" of the
 * stand-in is the local cross-promotion catalogue, so after one frame the check succeeds when the
 * catalogue can be read and fails otherwise. The url is not contacted.
 */
using System;
using System.Collections;
using RentaBex.CrossPromo.Plugin.Manager;

namespace RentaBex.Common.Plugin.Utils
{
    public static class WebChecker
    {
        public static IEnumerator WebRequest(Action onSuccess, Action onFailure, string url)
        {
            yield return null;

            if (ProductCatalogue.Load() != null)
            {
                if (onSuccess != null)
                    onSuccess();
            }
            else if (onFailure != null)
            {
                onFailure();
            }
        }
    }
}
