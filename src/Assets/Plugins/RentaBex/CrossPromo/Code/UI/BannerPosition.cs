/*
 * Lists the two screen edges, top or bottom, where a banner can be placed.
 */
namespace Assets.Plugins.RentaBex.CrossPromo.Code.UI
{
    public enum BannerPosition
    {
        Top,
        Bottom
    }
}
