/*
 * Adapts canvas scaling and the grid column count to the device's orientation and size. It polls
 * Screen.orientation every 0.1 s from a coroutine started in Start. On each change to portrait or
 * landscape it updates the CanvasScaler and CrossPromoView.NbColumns, then raises
 * DeviceOrientationChangedEvent, which MoreGamesPopup uses to rebuild its grid.
 */
using RentaBex.Common.Plugin.Utils;
using System;
using System.Collections;
using RentaBex.CrossPromo.Plugin.UI;
using RentaBex.CrossPromo.Plugin.View;
using UnityEngine;
using UnityEngine.UI;

namespace RentaBex.CrossPromo.Plugin.Utils
{
    [RequireComponent(typeof(CanvasScaler))]
    public class DeviceScaler : MonoBehaviour
    {
        public MoreGamesPopup MoreGamesPopup;

        public event Action DeviceOrientationChangedEvent;

        /// <summary>
        /// Screen diagonal in inches; it stays 0 when the DPI is unknown, so IsTablet then returns
        /// false.
        /// </summary>
        private float _screenSize;
        private bool _isAllreadyResized;

        private ScreenOrientation _previousOrientation;
        private Vector2 _initialSize;

        private CrossPromoView _crossPromoView;
        private CanvasScaler _canvasScaler;

        void Start()
        {
            _crossPromoView = GetComponentInParent<CrossPromoView>();
            _canvasScaler = GetComponent<CanvasScaler>();
            // Captured once in Start as the base for the portrait reference width.
            _initialSize = MoreGamesPopup.uiMoreGamesPopup.RectTransform.sizeDelta;

            if (!_isAllreadyResized)
            {
                _isAllreadyResized = true;
                if (Screen.dpi > 0)
                {
                    // For example, 1080 x 1920 px at 400 dpi gives 2.7 x 4.8 in and a diagonal of
                    // about 5.5 in, which is below the tablet threshold.
                    var width = (Screen.width)/Screen.dpi;
                    var height = (Screen.height)/Screen.dpi;
                    _screenSize = Mathf.Sqrt(width*width + height*height);
                    GalterixLogger.Info("devicescaler", "Screen diagonal size : " + _screenSize);
                }
                else
                {
                    GalterixLogger.Warning("devicescaler", "No DPI detected");
                }
            }

            // Applies the current orientation at once. Start does not set _previousOrientation, so
            // the first poll compares against the field's default value.
            UpdateRotation(Screen.orientation);
            StartCoroutine(CheckScreenRotation());
        }

        protected IEnumerator CheckScreenRotation()
        {
            while (true)
            {
                //Get orientation
                ScreenOrientation orientation = Screen.orientation;

                if (orientation != _previousOrientation)
                {
                    _previousOrientation = orientation;

                    // Face-up, face-down and other values are recorded but leave the last portrait
                    // or landscape layout in place.
                    if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown || orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
                        UpdateRotation(orientation);
                }

                yield return new WaitForSeconds(0.1f);
            }
        }

        private void UpdateRotation(ScreenOrientation screenOrientation)
        {
            var needsUpdate = false;
            //DEBUG MODE
            var unitTestLandscape = false;
            var testPortrait = false;

            if (screenOrientation == ScreenOrientation.Portrait || screenOrientation == ScreenOrientation.PortraitUpsideDown || (testPortrait && !unitTestLandscape))
            {
                GalterixLogger.Info("devicescaler.rotation","Set rotation to Portrait");
                needsUpdate = true;
                _crossPromoView.NbColumns = 3;
                // Portrait matches width, using the popup's initial width plus 40 as the reference
                // width.
                _canvasScaler.matchWidthOrHeight = 0;
                _canvasScaler.referenceResolution = new Vector2(_initialSize.x + 40, 600);
            }
            else if(screenOrientation == ScreenOrientation.LandscapeLeft || screenOrientation == ScreenOrientation.LandscapeRight || (testPortrait && unitTestLandscape))
            {
                GalterixLogger.Info("devicescaler.rotation","Set rotation to Landscape");
                needsUpdate = true;
                _crossPromoView.NbColumns = IsTablet() ? 4 : 3;
                // Landscape matches height against an 800 x 600 reference, and tablets get a
                // fourth column.
                _canvasScaler.matchWidthOrHeight = 1;
                _canvasScaler.referenceResolution = new Vector2(800, 600);
            }
            // Subscribers run synchronously after NbColumns is set, so they read the new count.
            if(needsUpdate && DeviceOrientationChangedEvent != null)
                DeviceOrientationChangedEvent();
        }

        private bool IsTablet()
        {
            // A tablet is a handheld device with a diagonal over 6 inches.
            return SystemInfo.deviceType == DeviceType.Handheld && _screenSize > 6.0f;
        }
    }
}
