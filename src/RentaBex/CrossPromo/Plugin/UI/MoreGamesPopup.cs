/*
 * Fetches the products for the selected tag filter and lays them out as a grid of tiles inside a
 * scrolling content rect. Refresh is the single entry point: Show, the filter toggle handlers and
 * the parent DeviceScaler's orientation event all call it. Refresh asks CrossPromoCacheManager for
 * products, then ShowGroupOfProducts destroys the old tiles and packs the new ones onto an
 * occupancy board. The board's column count comes from the view's NbColumns, which DeviceScaler
 * sets before raising its event. _currentFilter persists across shows, so the last chosen tab is
 * reloaded on the next opening.
 */
using RentaBex.CrossPromo.Plugin.Manager;
using RentaBex.CrossPromo.Plugin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaBex.CrossPromo.Plugin.Domain.Data;
using TorsaNix.Foundation;
using UnityEngine;
using UnityEngine.UI;
using TorsaNix.RestApi;

namespace RentaBex.CrossPromo.Plugin.UI
{
    public class MoreGamesPopup : CrossPromoPopup
    {
        [Serializable]
        public class UIMoreGamesPopup
        {
            public TMPro.TextMeshProUGUI HeaderText;
            public RectTransform Content;
            public TabToggleTMP TabToggleNew;
            public RectTransform RectTransform;
            public GameObject spinner;
        }
        [Header("User Interface (\"MoreGamesPopup\")")]
        public UIMoreGamesPopup uiMoreGamesPopup;
        public TileContainer TilePrefab; 

        public bool ActiveTabletMode = true;


        public int SpacingX = 10;
        public int SpacingY = 10;

        public int TileWidth = 200;
        public int TileHeight = 200;

        private List<TileContainer> _tilesUI = new List<TileContainer>();

        /// <summary>
        /// Null until a filter handler runs; Show uses null to detect an opening with no filter
        /// chosen.
        /// </summary>
        private GameProductTag? _currentFilter;


        protected virtual void OnEnable()
        {
            // Needs a DeviceScaler in a parent; without one, GetComponentInParent returns null and
            // the subscription throws.
            var scaler = GetComponentInParent<DeviceScaler>();
            scaler.DeviceOrientationChangedEvent += Refresh;
        }


        protected virtual void OnDisable()
        {
            // During application shutdown the parent may already be gone, so the failure is
            // swallowed only while quitting and rethrown otherwise.
            try
            {
                var scaler = GetComponentInParent<DeviceScaler>();
                scaler.DeviceOrientationChangedEvent -= Refresh;
            }
            catch (Exception e)
            {
                if (!CoreApplication.IsQuitting) //OnDisable raised/triggered during shutdown if instanciated on another object than CrossPromoCanvas
                    throw e;
            }
        }


        public override void Show()
        {
            base.Show();
            // When no filter has been chosen yet, the New tab is marked as selected.
            if (_currentFilter == null && uiMoreGamesPopup.TabToggleNew != null)
                uiMoreGamesPopup.TabToggleNew.isOn = true;

            Refresh();
        }

        protected virtual void Refresh()
        {
            // An inactive popup skips the load; the next Show or orientation change reloads it.
            if (gameObject.activeInHierarchy)
            {
                uiMoreGamesPopup.spinner.SetActive(true);
                CrossPromoCacheManager.LoadMoreGame(_currentFilter, 
                    (products) =>
                    {
                        uiMoreGamesPopup.spinner.SetActive(false);
                        _OnReceiveGroupProduct(products);
                    }, 
                    () =>
                    {
                        // The failure callback can arrive after the popup was closed, so the
                        // message and the close happen only if it is still active.
                        if (gameObject.activeInHierarchy)
                        {
                            _crossPromoView.ShowMessagePopup(
                                "Unable to show more Games... Please check your internet connection or try again later");
                            Close("Error Happened");
                        }
                    });
            }
        }

        public void RefreshSkin(CrossPromoSkin skin)
        {
            uiMoreGamesPopup.HeaderText.fontSize = skin.PopupHeaderText.FontSize;
        }

        protected void _OnReceiveGroupProduct(ShowcaseProduct[] products)
        {
            if (gameObject.activeInHierarchy)
                ShowGroupOfProducts(products);
        }

        private void ShowGroupOfProducts(ShowcaseProduct[] products)
        {
            //Reset scroll content
            uiMoreGamesPopup.Content.localPosition = Vector3.zero;
            // The height is rebuilt from the placed tiles further down.
            uiMoreGamesPopup.Content.sizeDelta = new Vector2(0, 0);
            _tilesUI.ForEach(t => Destroy(t.gameObject));
            _tilesUI.Clear();

            // Column count comes from the view in tablet mode and is otherwise fixed at 3.
            var w = ActiveTabletMode ? _crossPromoView.NbColumns : 3;
            // Square tile side, so that w tiles and w-1 gaps fill the content width. For example,
            // width 620 with 3 columns and spacing 10 gives (620 - 2*10)/3 = 200.
            TileWidth = (int) ((uiMoreGamesPopup.Content.rect.width - (w - 1) * SpacingX)/w);
            TileHeight = TileWidth;

            //Plate UI
            var resW = w;
            // The board height of 100 rows caps the layout; a product that finds no free spot is
            // skipped and gets no tile.
            var resH = 100;
            var board = new bool[resW, resH];
            foreach (var product in products)
            {
                var found = false;
                var x = 0;
                var y = 0;
                // First-fit scan, row by row and left to right. It takes the first (x, y) where
                // every cell of the product's Tile.Width by Tile.Height footprint lies inside the
                // board and is unoccupied. Smaller tiles can later fill gaps left beside larger
                // ones.
                for (y = 0; y < resH && !found; ++y)
                for (x = 0; x < resW && !found; ++x)
                {
                    var valid = true;
                    for (var xx = 0; xx < product.Tile.Width && valid; ++xx)
                    for (var yy = 0; yy < product.Tile.Height && valid; ++yy)
                        if (x + xx > resW - 1 || y + yy > resH - 1 || board[x + xx, y + yy])
                            valid = false;

                    if (valid) found = true;
                }

                if (found)
                {
                    // Both loop counters are incremented once more after the match, before the
                    // !found conditions stop them, so each is stepped back to the matched cell.
                    x--;
                    y--;
                    for (var xx = 0; xx < product.Tile.Width; ++xx)
                    for (var yy = 0; yy < product.Tile.Height; ++yy)
                        board[x + xx, y + yy] = true;

                    // Reuses an inactive container from the list if there is one. The list was
                    // cleared above, so only containers made in this call are candidates.
                    var tileContainer = _tilesUI.Find(t => !t.gameObject.activeSelf);
                    if (tileContainer == null)
                    {
                        tileContainer = Instantiate(TilePrefab);
                        tileContainer.transform.SetParent(uiMoreGamesPopup.Content);
                        _tilesUI.Add(tileContainer);
                    }

                    var tileRect = tileContainer.Init(product, x, y, TileWidth, TileHeight, SpacingX, SpacingY);
                    // Content height grows to the bottom of the lowest tile plus 10, so the scroll
                    // view can reach every tile.
                    uiMoreGamesPopup.Content.sizeDelta = new Vector2(0, Math.Max(tileRect.y + tileRect.height + 10, uiMoreGamesPopup.Content.sizeDelta.y));
                }
            }
        }

        #region UI Listener

        /// <summary>
        /// A toggle's off event is ignored, so only the newly selected tab triggers a reload.
        /// </summary>
        public void ShowFeatured (bool isOn)
        {
            if (!isOn)
                return;

            // Analytics are logged only when the filter actually changes; reselecting the same tab
            // just reloads.
            if (_currentFilter != GameProductTag.featured)
            {
                CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(PopupName, "click_filter_featured", null);
                _currentFilter= GameProductTag.featured;
            }
            Refresh();
        }

        public void ShowGamer(bool isOn)
        {
            if (!isOn)
                return;

            if (_currentFilter != GameProductTag.gamer)
            {
                CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(PopupName, "click_filter_gamer", null);
                _currentFilter= GameProductTag.gamer;
            }
            Refresh();
        }

        public void ShowFamily(bool isOn)
        {
            if (!isOn)
                return;

            if (_currentFilter != GameProductTag.family)
            {
                CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(PopupName, "click_filter_family", null);
                _currentFilter = GameProductTag.family;
            }
            Refresh();
        }

        public void ShowBoard(bool isOn)
        {
            if (!isOn)
                return;

            if (_currentFilter != GameProductTag.board)
            {
                CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(PopupName, "click_filter_board", null);
                _currentFilter= GameProductTag.board;
            }
            Refresh();
        }

        public void OnCloseButtonClicked()
        {
            // Tiles are destroyed before closing, so the next Show starts from an empty list.
            foreach (var tile in _tilesUI)
                Destroy(tile.gameObject);
            _tilesUI.Clear();
            Close("click_close");
        }

        #endregion
    }
}
