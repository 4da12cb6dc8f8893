/*
 * Stands in for RentaBex cross-promotion domain types that src names: the product status that
 * Product.GetStatus returns (its values are those of the REST layer's TorsaNix.RestApi.ProductStatus,
 * under the names Product.cs uses), the more-games filter kind that GroupProduct stores (no value
 * is named in src), and the skin CrossPromoView hands to MoreGamesPopup.RefreshSkin.
 */
using System;

namespace RentaBex.CrossPromo.Plugin.Domain
{
    public enum ProductStatus
    {
        Published = (int)TorsaNix.RestApi.ProductStatus.published,
        ComingSoon = (int)TorsaNix.RestApi.ProductStatus.soon
    }

    public enum MoreGamesFilters
    {
    }
}

namespace RentaBex.CrossPromo.Plugin.Domain.Data
{
    [Serializable]
    public class CrossPromoSkin
    {
        public TextSkin PopupHeaderText = new TextSkin();
    }
}

namespace RentaBex.CrossPromo.Plugin.Assets
{
    // Imported by AnalyticsManager and AwardContainer; nothing in it is used.
}
