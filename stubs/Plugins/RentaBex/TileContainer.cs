/*
 * Stands in for the RentaBex more-games tile (RentaBex.CrossPromo.Plugin.UI.TileContainer). Init
 * places the tile for grid cell (x, y), sized by the product's tile size in cells, shows the
 * product name, and returns the tile's rectangle in content coordinates (y grows downwards), which
 * MoreGamesPopup uses to size its scroll content. A click opens the product's details.
 */
using System;
using TMPro;
using TorsaNix.RestApi;
using UnityEngine;
using RentaBex.CrossPromo.Plugin.View;

namespace RentaBex.CrossPromo.Plugin.UI
{
    public class TileContainer : MonoBehaviour
    {
        [Serializable]
        public class UI
        {
            public RectTransform RectTransform;
            public TextMeshProUGUI Name;
        }

        public UI ui;

        private ShowcaseProduct _product;

        public Rect Init(ShowcaseProduct product, int x, int y, int tileWidth, int tileHeight, int spacingX, int spacingY)
        {
            _product = product;
            gameObject.SetActive(true);

            float left = x * (tileWidth + spacingX);
            float top = y * (tileHeight + spacingY);
            float width = product.Tile.Width * tileWidth + (product.Tile.Width - 1) * spacingX;
            float height = product.Tile.Height * tileHeight + (product.Tile.Height - 1) * spacingY;

            ui.RectTransform.anchoredPosition = new Vector2(left, -top);
            ui.RectTransform.sizeDelta = new Vector2(width, height);
            ui.Name.text = product.Name;

            return new Rect(left, top, width, height);
        }

        public void TileContainer_Clicked()
        {
            GetComponentInParent<CrossPromoView>().ShowGameDetailsPopup(_product, "click_tile");
        }
    }
}
