/*
 * Stands in for the RentaBex cross-promotion game details popup
 * (RentaBex.CrossPromo.Plugin.UI.GameDetailsPopup), opened by CrossPromoView for a banner or tile
 * product. It shows the product's name and description; its image containers ask it to zoom.
 * Back returns to the popup it was opened from (or closes when there is none); Close ends the
 * cross-promotion session like the other popups.
 */
using System;
using TMPro;
using TorsaNix.RestApi;

namespace RentaBex.CrossPromo.Plugin.UI
{
    public class GameDetailsPopup : CrossPromoPopup
    {
        [Serializable]
        public class UIGameDetails
        {
            public TextMeshProUGUI Name;
            public TextMeshProUGUI Description;
        }

        public UIGameDetails uiGameDetails;

        private ShowcaseProduct _product;
        private ImageContainer _zoomedContainer;

        public void Show(ShowcaseProduct product)
        {
            _product = product;
            _zoomedContainer = null;
            Show();
            uiGameDetails.Name.text = product.Name;
            uiGameDetails.Description.text = product.Description;
        }

        /// <summary>
        /// Zooms the clicked container, unzooming the one zoomed before; clicking the zoomed one
        /// again unzooms it.
        /// </summary>
        public void Zoom(ImageContainer container)
        {
            if (_zoomedContainer == container)
            {
                container.Zoom(false);
                _zoomedContainer = null;
                return;
            }
            if (_zoomedContainer != null)
                _zoomedContainer.Zoom(false);
            container.Zoom(true);
            _zoomedContainer = container;
        }

        public void OnBackButtonClicked()
        {
            if (_crossPromoView.ExistPreviousPopup())
            {
                Hide();
                _crossPromoView.ShowPreviousPopup(_product);
            }
            else
            {
                Close("click_close");
            }
        }

        public void OnCloseButtonClicked()
        {
            Close("click_close");
        }
    }
}
