/*
 * Groups the component's UI references, here a single Image, and makes the component's game object
 * active when Init is called.
 */
using RentaBex.CrossPromo.Plugin.Assets;
using RentaBex.CrossPromo.Plugin.Manager;
using TorsaNix.Foundation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaBex.CrossPromo.Plugin.UI
{
    public class AwardContainer : MonoBehaviour
    {
        /// <summary>
        /// Marked serializable so Unity saves the public ui field and its Icon reference and shows
        /// them in the inspector.
        /// </summary>
        [System.Serializable]
        public class UI
        {
            public Image Icon;
        }

        public UI ui;

        public void Init()
        {
            gameObject.SetActive(true);
        }
    }
}
