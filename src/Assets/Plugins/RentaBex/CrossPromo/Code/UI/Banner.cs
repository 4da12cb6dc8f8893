/*
 * Shows a clickable cross-promo banner pinned to the top or bottom centre of the screen and
 * resizes it when the device orientation changes. Init starts an async image load and records when
 * the banner became visible. Hide reports the visible time to analytics. A click opens the game
 * details popup through the owning view, so Init must run before the banner can be clicked.
 */
using System;
using UnityEngine;
using TorsaNix.RestApi;
using TorsaNix.Foundation;
using RentaBex.CrossPromo.Plugin.View;
using RentaBex.CrossPromo.Plugin.Manager;
using RentaBex.CrossPromo.Plugin.Domain;
using UnityEngine.UI;
using RentaBex.CrossPromo.Plugin.Utils;

namespace Assets.Plugins.RentaBex.CrossPromo.Code.UI
{
    public class Banner : MonoBehaviour
    {
        [Serializable]
        public class UI
        {
            public RectTransform RectTransform;
            public RawImage Image;
        }

        public UI ui;
        public BannerPosition Position;

        private ShowcaseProduct _product;
        private CrossPromoView _crossPromoView;
        /// <summary>
        /// Stays at float.MinValue until a banner image loads successfully.
        /// </summary>
        private float _displayTime = float.MinValue;
        private DeviceScaler _deviceScaler;

        private void Start()
        {
            RefreshBanner();
            // Requires a DeviceScaler on a parent object, because the subscription below assumes
            // one is found.
            DeviceScaler deviceScaler = GetComponentInParent<DeviceScaler>();
            deviceScaler.DeviceOrientationChangedEvent += RefreshBanner;
            _deviceScaler = deviceScaler;
        }

        private void OnDestroy()
        {
            if (_deviceScaler != null)
            {
                _deviceScaler.DeviceOrientationChangedEvent -= RefreshBanner;
            }
        }

        public void Init(ShowcaseProduct product, CrossPromoView view)
        {
            _crossPromoView = view;
            _product = product;
            // The image stays hidden while the load is still running.
            ui.Image.gameObject.SetActive(false);
            StartCoroutine(CrossPromoCacheManager.LoadBannerImage(product, ui.Image, (bool success) =>
            {
                if (success)
                {
                    // Uses the unscaled clock, so time spent paused with Time.timeScale at zero
                    // still counts as display time.
                    _displayTime = Time.unscaledTime;
                }
                else
                {
                    // If the download fails, a bundled default banner from Resources is used
                    // instead.
                    ui.Image.texture = Resources.Load("DefaultTextures/DefaultBanner") as Texture2D;
                }
            }));
        }

        public void RefreshBanner()
        {
            // The factor converts screen pixels into canvas reference units, and it is 1 while no
            // view is assigned, as when Start runs before Init.
            float factor = (_crossPromoView == null) ? 1 : _crossPromoView.ui.CanvasScaler.referenceResolution.y / Screen.height;
            float unit = Mathf.Max(Screen.width, Screen.height) / 8f;
            float x = 5f * unit;
            // The banner is kept at 5:1, one eighth of the longer screen side high; for example,
            // 1920x1080 gives a unit of 240 and 1200x240, which becomes 800x160 with a reference
            // height of 720.
            ui.Image.rectTransform.sizeDelta = new Vector2(x, unit) * factor;
            if (Position == BannerPosition.Top)
            {
                ui.RectTransform.anchorMin = new Vector2(0.5f, 1f);
                ui.RectTransform.anchorMax = new Vector2(0.5f, 1f);
                ui.RectTransform.pivot = new Vector2(0.5f, 1f);
            }
            else
            {
                ui.RectTransform.anchorMin = new Vector2(0.5f, 0f);
                ui.RectTransform.anchorMax = new Vector2(0.5f, 0f);
                ui.RectTransform.pivot = new Vector2(0.5f, 0f);
            }
            // The image copies the root's anchors and pivot so it hugs the same edge.
            ui.Image.rectTransform.anchorMin = ui.RectTransform.anchorMin;
            ui.Image.rectTransform.anchorMax = ui.RectTransform.anchorMax;
            ui.Image.rectTransform.pivot = ui.RectTransform.pivot;
        }

        public void Hide()
        {
            ui.Image.gameObject.SetActive(false);
            // Rounded to milliseconds; for example, shown at 10.0 and hidden at 14.2567 reports
            // 4.257.
            float displayTime = (_displayTime == float.MinValue) ? 0f : (float)Math.Round(Time.unscaledTime - _displayTime, 3);
            CoreApplication.Instance.AnalyticsManager.TrackAdDisplay(AnalyticsAdDisplayItem.AdTypes.Banner, false, false, displayTime);
        }

        public bool IsVisible()
        {
            // Returns false if any parent is inactive, not only the image itself.
            return ui.Image.gameObject.activeInHierarchy;
        }

        public void Banner_Clicked()
        {
            // The label "click_banner" tells the details popup where the user came from.
            _crossPromoView.ShowGameDetailsPopup(_product, "click_banner");
        }
    }
}
