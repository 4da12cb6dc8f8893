/*
 * Displays one image in the game details popup. Init resets the item to an empty, spinner-showing
 * state, HideLoading removes the spinner once the image arrives, and a click asks the popup to
 * zoom this item. When CanDestroyAfterClosing is true, the item destroys itself as soon as it is
 * disabled, so a closed popup leaves no stale images behind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RentaBex.CrossPromo.Plugin.Domain;
using RentaBex.CrossPromo.Plugin.Manager;

namespace RentaBex.CrossPromo.Plugin.UI
{
    /// <summary>
    /// An ImageContainer is a Container to display an image
    /// </summary>
    public class ImageContainer : Container
    {
        [Serializable]
        public class UI
        {
            public Image Image;
        }

        public UI ui;
        public bool CanDestroyAfterClosing = true;

        // <inheritdoc/>
        public override void Init(GameDetailsPopup popup)
        {
            base.Init(popup);
            _popup = popup;
            // Clearing the sprite stops a reused instance from briefly showing its old image.
            ui.Image.sprite = null;
            ui.Image.gameObject.SetActive(false);
            gameObject.SetActive(true);
            uiContainer.Loading.gameObject.SetActive(true);
        }

        // Use to hide the spinner once the image is download
        public void HideLoading()
        {
            uiContainer.Loading.gameObject.SetActive(false);
        }

        // Callback triggered when the container is clicked
        public void ImageContainer_Clicked()
        {
            // The popup decides whether this zooms in or out.
            _popup.Zoom(this);
        }

        // <inheritdoc/>
        protected override void OnDisable()
        {
            // Any deactivation counts, including a parent popup being hidden, so set this to false
            // to keep a reusable instance.
            if (CanDestroyAfterClosing)
            {
                GameObject.Destroy(gameObject);
            }
        }
    }
}
