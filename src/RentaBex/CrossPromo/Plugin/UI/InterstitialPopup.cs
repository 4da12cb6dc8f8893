/*
 * Full-screen interstitial built on the more-games popup. On enable it starts a countdown, and
 * each frame it updates the skip button label and keeps the button locked until the countdown
 * reaches zero. Refresh loads interstitial products with a spinner, passes them to the base
 * handler, or closes the popup on failure. TrackAdDisplayTime reports how long the popup was
 * shown, using the same start time as the countdown.
 */
using RentaBex.CrossPromo.Plugin.Domain;
using RentaBex.CrossPromo.Plugin.Manager;
using TorsaNix.RestApi;
using TorsaNix.Foundation;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using RentaBex.CrossPromo.Plugin.View;

namespace RentaBex.CrossPromo.Plugin.UI
{
    public class InterstitialPopup : MoreGamesPopup
    {
        [Serializable]
        public class UIInterstitial
        {
             public Button SkipButton;
             public TextMeshProUGUI TextSkipButton;
             public GameObject spinner;
        }


        [Header("User Interface (\"InterstitialPopup\")")]
        public UIInterstitial uiInterstitial;

        /// <summary>
        /// This is scaled game time, unlike the banner's unscaled clock.
        /// </summary>
        private float _startTime;

        public int DelayBeforeSkip = 3;

        // <inheritdoc/>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Coming back to this popup as the previous one keeps the original start time, so the
            // countdown and the tracked time continue instead of restarting.
            if (!_crossPromoView.IsPreviousPopup(this))
            {
                _startTime = Time.time;
            }
        }

        // Every frame we compute the time motionless to display in the skip button
        // When it is finished, we can unlcok it to close the popup
        private void Update()
        {
            // The value is rounded up; with 1.3 s elapsed, CeilToInt(3 - 1.3) = 2 shows
            // "Close (2)", and the button unlocks once the remaining time reaches 0 or less.
            int displayTime = Mathf.CeilToInt(DelayBeforeSkip - (Time.time - _startTime));
            if (displayTime > 0)
            {
                uiInterstitial.SkipButton.interactable = false;
                uiInterstitial.TextSkipButton.text = string.Format("Close ({0})", displayTime);
            }
            else
            {
                uiInterstitial.SkipButton.interactable = true;
                uiInterstitial.TextSkipButton.text = "Close";
            }
        }

        /// <summary>
        /// Use to track the time of displaying an interstital popup
        /// </summary>
        public void TrackAdDisplayTime()
        {
            // Rounded to milliseconds, measured from the same start as the countdown.
            float displayTime = (float)Math.Round(Time.time - _startTime, 3);
            CoreApplication.Instance.AnalyticsManager.TrackAdDisplay(AnalyticsAdDisplayItem.AdTypes.Interstitial, false, false, displayTime);
        }

        /// <summary>
        /// Callback triggered when the skip button is clicked
        /// </summary>
        public void OnSkipButtonClicked()
        {
            // It goes through the normal close path, so the close analytics and cleanup still run.
            OnCloseButtonClicked();
        }

        // <inheritdoc/>
        protected override void Refresh()
        {
            // Inactive popups skip loading, so Refresh must be called again once the popup is
            // active.
            if (gameObject.activeInHierarchy)
            {
                uiInterstitial.spinner.SetActive(true);
                CrossPromoCacheManager.LoadInterstitial((ShowcaseProduct[] products) =>
                {
                    uiInterstitial.spinner.SetActive(false);
                    // The product list is handed to the base popup to build its content.
                    _OnReceiveGroupProduct(products);
                }, () =>
                {
                    // On a failed load the popup closes and reports "Error Happened" as the
                    // navigation action.
                    if (this != null && gameObject.activeInHierarchy)
                    {
                        Close("Error Happened");
                    }
                });
            }
        }
    }
}
