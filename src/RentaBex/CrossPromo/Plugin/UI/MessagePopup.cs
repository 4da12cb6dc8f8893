/*
 * Cross-promo popup that shows a single text message over the shared background.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaBex.CrossPromo.Plugin.UI
{
    public class MessagePopup : CrossPromoPopup
    {
        [System.Serializable]
        public class UIMessage
        {
            public Image BackgroundZoomContainer;
            public TextMeshProUGUI Message;
        }

        public UIMessage uiMessage;

        public void Show(string message)
        {
            // The base Show runs first, so the background is visible before the message text is
            // set.
            Show();
            uiMessage.Message.text = message;
        }
    }
}
