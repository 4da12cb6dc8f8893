/*
 * Defines the shared base for media items shown inside the game details popup. It holds the root
 * transform, a loading spinner and a layout element. Init stores the parent popup, so subclasses
 * overriding Init must call the base first to keep _popup set. Zoom does nothing here and only
 * acts when a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace RentaBex.CrossPromo.Plugin.UI
{
    /// <summary>
    /// A Container is used to display an image or a video inside the GameDetailsPopup
    /// </summary>
    public abstract class Container : UIBehaviour
    {
        [System.Serializable]
        public class UIContainer
        {
            /// <summary>
            /// The UI root transform of the Container
            /// </summary>
            public RectTransform RectTransform;

            /// <summary>
            /// A "spinner" transform to display when Container is created. It is destroyed once the image/video is loaded
            /// </summary>
            public Transform Loading;

            /// <summary>
            /// The layout of the container. It is used to centered the ScrollView content when there is only one image/video in the content
            /// </summary>
            public UnityEngine.UI.LayoutElement Layout;
        }

        /// <summary>
        /// These are assigned in the Inspector, and subclasses toggle Loading while their content
        /// downloads.
        /// </summary>
        public UIContainer uiContainer;

        /// <summary>
        /// This is null until Init runs, so code that reaches the popup must wait for
        /// initialisation.
        /// </summary>
        protected GameDetailsPopup _popup;

        /// <summary>
        /// This method is called when the container is clicked on the popup GameDetails
        /// It it used to zoom/unzoom the container (image/video)
        /// </summary>
        /// <param name="zoomed">The container is going to be zoomed or unzoomed</param>
        public virtual void Zoom(bool zoomed)
        {
        }

        /// <summary>
        /// Initialize the Container with its parent popup GameDetails
        /// </summary>
        /// <param name="popup">The parent popup GameDetails</param>
        public virtual void Init(GameDetailsPopup popup)
        {
            // Subclasses may do their own reset after this.
            _popup = popup;
        }
    }
}
