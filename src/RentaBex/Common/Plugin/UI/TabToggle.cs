/*
 * Toggle that recolours its background and label each time its value changes, through the listener
 * that Start adds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RentaBex.Common.Plugin.UI
{

  #region Class: TabToggle
  [Serializable]
  public class TabToggle : Toggle
  {

    public Color ColorOn;
    public Color ColorOff;
    public Color ColorCheckMarkOn;
    public Text Text;
    public Image CheckMark;

    protected override void Start()
    {

      base.Start();

      this.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(bool value)
    {

      RefreshShadowLine();
    }

    /// <summary>
    /// Background takes ColorOn or ColorOff and the label takes ColorCheckMarkOn or white; the
    /// check mark always takes ColorCheckMarkOn. These colours apply only after the first change,
    /// not at Start.
    /// </summary>
    private void RefreshShadowLine()
    {

      base.targetGraphic.color = isOn ? ColorOn : ColorOff;
      Text.color = isOn ? ColorCheckMarkOn : Color.white;
      CheckMark.color = ColorCheckMarkOn;
    }
  }
  #endregion
}
