/*
 * Stands in for the RentaBex tab toggle with a TextMesh Pro label
 * (RentaBex.CrossPromo.Plugin.UI.TabToggleTMP), the more-games filter tab. It mirrors the project's
 * TabToggle: each value change recolours the background and the label.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaBex.CrossPromo.Plugin.UI
{
    [Serializable]
    public class TabToggleTMP : Toggle
    {
        public Color ColorOn;
        public Color ColorOff;
        public Color ColorCheckMarkOn;
        public TextMeshProUGUI Text;

        protected override void Start()
        {
            base.Start();

            this.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool value)
        {
            base.targetGraphic.color = isOn ? ColorOn : ColorOff;
            Text.color = isOn ? ColorCheckMarkOn : Color.white;
        }
    }
}
