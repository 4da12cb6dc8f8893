/*
 * Base for cross-promo popups, which must sit under a CrossPromoView found once in Awake. Showing
 * one also shows the shared background. Closing reports the navigation to analytics and clears the
 * view's record of the previous popup before hiding.
 */
using UnityEngine;
using TorsaNix.Foundation;
using RentaBex.Common.Plugin.UI;
using RentaBex.CrossPromo.Plugin.View;

namespace RentaBex.CrossPromo.Plugin.UI
{
    public class CrossPromoPopup : Popup
    {
        [Header("Analytics")]
        public string PopupName;

        protected CrossPromoView _crossPromoView;

        private void Awake()
        {
            _crossPromoView = GetComponentInParent<CrossPromoView>();
        }

        public override void Show()
        {
            base.Show();
            // Both Show and Close need the view found in Awake.
            _crossPromoView.ShowBackground();
        }

        public virtual void Close(string navigationActionName)
        {
            // The screen name is reported back to the view's own screen, labelled with the action
            // that caused the close.
            CoreApplication.Instance.AnalyticsManager.SetCurrentScreen(_crossPromoView.ScreenNameForAnalytics, navigationActionName, null);
            _crossPromoView.EmptyPreviousPopup();
            _crossPromoView.HideBackground();
            base.Hide();
        }
    }
}
