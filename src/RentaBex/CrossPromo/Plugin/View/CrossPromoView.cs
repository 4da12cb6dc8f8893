/*
 * Coordinates the promotion popups, the banner and the modal backgrounds, and holds the state they
 * share. That state is the column count, set by DeviceScaler and read by MoreGamesPopup, and
 * _previousPopup, the more-games or interstitial popup to return to after a details view. Showing
 * either main popup records it as previous and sets the analytics context; EmptyPreviousPopup
 * clears both. The message overlay and the modal background fade in and out using coroutines and
 * Invoke.
 */
using System;
using RentaBex.CrossPromo.Plugin.Domain.Data;
using RentaBex.CrossPromo.Plugin.Manager;
using RentaBex.CrossPromo.Plugin.UI;
using RentaBex.Common.Plugin.Utils;
using Assets.Plugins.RentaBex.CrossPromo.Code.UI;
using TorsaNix.Foundation;
using TorsaNix.Utils;
using UnityEngine;
using UnityEngine.UI;


namespace RentaBex.CrossPromo.Plugin.View
{
    public class CrossPromoView : MonoBehaviour
    {
        [Serializable]
        public class UI
        {
            public Banner BannerImage;
            public MoreGamesPopup MoreGamesPopup;
            public GameDetailsPopup GameDetailsPopup;
            public InterstitialPopup InterstitialPopup;
            public MessagePopup MessagePopup;
            public Canvas Canvas;
            public CanvasScaler CanvasScaler;
            public Image Background;
            public Image BackgroundContainer;

        }

        public UI ui;
        public CrossPromoSkin Skin;

        public string ScreenNameForAnalytics = "home_screen";
 
        [HideInInspector]
        public int NbColumns = 3;


        [Header("Background")]
        public float ModalBackgroundAlpha = .6f; 
        public float ModalBackgroundAnimationDuration = .2f;

        private float _animSpeed = .25f;
        private Easer _ease = Ease.CubeInOut;

        private const string ContextCrossPromoInterstitial = "crosspromo_interstitial";
        private const string ContextCrossPromoMoreGames = "crosspromo_more_games";

        private CrossPromoPopup _previousPopup;

        public void RefreshSkin()
        {
            ui.MoreGamesPopup.RefreshSkin(Skin);
        }

        // Show or hide UI banner
        public void ToggleHorizontalBanner()
        {
            // When the banner is hidden, a banner product is loaded and the banner is initialised
            // with it; a load failure keeps it hidden.
            if (ui.BannerImage.IsVisible())
                ui.BannerImage.Hide();
            else
            {
                CrossPromoCacheManager.LoadBanner( (product) =>
                    {
                        ui.BannerImage.Init(product, this);
                    },
                    () =>
                    {
                        ui.BannerImage.Hide();
                    }
                );
            }
        }

        public void ShowMoreGamesPopup()
        {
            ui.MoreGamesPopup.Show();
            // Recorded as previous so that a details popup opened from it can return here.
            _previousPopup = ui.MoreGamesPopup;
            CoreApplication.Instance.AnalyticsManager.Context =  ContextCrossPromoMoreGames;
            CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(ui.MoreGamesPopup.PopupName, "click_show_more_games", null);
        }

        public void ShowInterstitialPopup()
        {
            // The interstitial is shown only from WebChecker.WebRequest's first callback; the
            // second callback is null, so nothing happens in that case.
            StartCoroutine(WebChecker.WebRequest(()=> {
                ui.InterstitialPopup.Show();
                _previousPopup = ui.InterstitialPopup;
                CoreApplication.Instance.AnalyticsManager.Context = ContextCrossPromoInterstitial;
                CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(ui.InterstitialPopup.PopupName, "click_show_interstitial", null);
                }, null, "https://www.boardgamestudio.example"));
        }

        public void ShowGameDetailsPopup(TorsaNix.RestApi.ShowcaseProduct product, string navigationAction)
        {
            CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(ui.GameDetailsPopup.PopupName, navigationAction, product);
            // The previous popup is hidden but not forgotten, so ShowPreviousPopup can show it
            // again with a click_back event.
            if (_previousPopup != null)
                _previousPopup.Hide();
            ui.GameDetailsPopup.Show(product);
        }

        public void ShowMessagePopup(String message)
        {
            ui.MessagePopup.Show(message);
            // The dark overlay becomes a raycast target, which blocks input behind the message
            // while it fades from 0 to 0.75 alpha over _animSpeed seconds.
            ui.BackgroundContainer.raycastTarget = true;
            StartCoroutine(Easing.EaseFromTo(0, .75f, _animSpeed, _ease, (value) => { ui.BackgroundContainer.color = new Color(0, 0, 0, value); }, null));
        }

        public void HideMessagePopup()
        {
            ui.MessagePopup.Close(string.Empty);
            // Raycast blocking is turned off at every step of the fade-out, so input passes
            // through again as soon as the fade begins.
            StartCoroutine(Easing.EaseFromTo(.75f, 0,  _animSpeed, _ease, (value) => { ui.BackgroundContainer.color = new Color(0, 0, 0, value); ui.BackgroundContainer.raycastTarget = false; }, null));
        }

        public void ShowPreviousPopup(TorsaNix.RestApi.ShowcaseProduct fromProduct)
        {
            if (_previousPopup != null)
            {
                CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(_previousPopup.PopupName, "click_back", fromProduct);
                _previousPopup.Show();
            }
        }

        public void EmptyPreviousPopup()
        {
            // An interstitial being dropped first reports how long it was displayed.
            var interstitial = _previousPopup as InterstitialPopup;
            if (interstitial != null)
                interstitial.TrackAdDisplayTime();
            _previousPopup = null;
            // Clearing the context ends the session started by ShowMoreGamesPopup or
            // ShowInterstitialPopup.
            CoreApplication.Instance.AnalyticsManager.Context = null;
        }


        public bool ExistPreviousPopup()
        {
            return _previousPopup != null;
        }

        public bool IsPreviousPopup(CrossPromoPopup popup)
        {
            return _previousPopup == popup;
        }

        public void ShowBackground()
        {
            if (IsInvoking("DeactivateBackground"))
            {
                CancelInvoke("DeactivateBackground");
                ui.Background.CrossFadeAlpha(ModalBackgroundAlpha, ModalBackgroundAnimationDuration, true);
            }
            else if (!ui.Background.gameObject.activeInHierarchy)
            {
                // Alpha is set to zero before activation so the fade starts from transparent;
                // ignoreTimeScale is true, so the fade also runs while time is scaled to zero.
                ui.Background.canvasRenderer.SetAlpha (0.0f);
                ui.Background.gameObject.SetActive(true);
                ui.Background.CrossFadeAlpha(ModalBackgroundAlpha, ModalBackgroundAnimationDuration, true);
            }
        }

        public void HideBackground()
        {
            if (ui.Background.gameObject.activeInHierarchy)
            {
                ui.Background.CrossFadeAlpha(0.0f, ModalBackgroundAnimationDuration, true);
                // Deactivation waits for the fade duration. Invoke finds the method by name, so
                // renaming DeactivateBackground breaks it.
                Invoke("DeactivateBackground", ModalBackgroundAnimationDuration);
            }
        }

        void DeactivateBackground()
        {
            ui.Background.gameObject.SetActive(false);
        }
    }
}
