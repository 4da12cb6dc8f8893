/*
 * Names the screen edge, top or bottom, that a banner is pinned to.
 */
using UnityEngine;

namespace Assets.Plugins.RentaBex.CrossPromo.Code.UI
{
    public enum BannerPosition
    {
        Top, Bottom
    }
}
