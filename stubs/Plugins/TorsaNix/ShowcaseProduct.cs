/*
 * Stands in for the TorsaNix REST API's promoted-product record (TorsaNix.RestApi.ShowcaseProduct)
 * and its grid tile size. The scripts read Name and Tile.Width/Height; the cross-promotion
 * stand-ins fill them, and Description, from the local product catalogue.
 */
namespace TorsaNix.RestApi
{
    public class ShowcaseProduct
    {
        public string Name;
        public string Description;
        public ShowcaseTile Tile;
    }

    /// <summary>
    /// Size of a product's tile in the more-games grid, in grid cells.
    /// </summary>
    public class ShowcaseTile
    {
        public int Width = 1;
        public int Height = 1;
    }
}
