/*
 * Empty MonoBehaviour that adds no behaviour to its GameObject.
 */
using UnityEngine;

namespace TorsaNix.Foundation
{
  public class CoreApplicationDelegate : MonoBehaviour
  {
  }
}
