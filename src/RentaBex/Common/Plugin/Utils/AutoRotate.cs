/*
 * Spins its transform about its Z axis by Speed degrees every fixed physics step.
 */
using UnityEngine;

namespace RentaBex.Common.Plugin.Utils
{

  public class AutoRotate : MonoBehaviour
  {

    public float Speed = 1.0f;

    private void FixedUpdate()
    {

      transform.Rotate(0.0f, 0.0f, Speed);
    }
  }
}
