/*
 * MonoBehaviour dialog that turns on an optional blocker and itself, fills the title and message
 * texts, and stores a callback for ActionOnClick to run. Each Show overload first calls the
 * simpler one, so the old callback is cleared before a new one is stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RentaBex.Common.Plugin.UI
{

  #region Class: Popup
  public class Popup : MonoBehaviour
  {

    [Header("User Interface (\"Popup\")")]
    public UI ui;
    /// <summary>
    /// Set only by the three-argument Show; every other Show resets it to null, and Hide leaves it
    /// as it is.
    /// </summary>
    private Action _actionOnClick;

    public virtual void Show()
    {

      // Data
      _actionOnClick = null;

      // Blocker
      if (ui.Blocker != null)
        ui.Blocker.gameObject.SetActive(true);

      // UI
      if (gameObject != null)
        gameObject.SetActive(true);
    }

    public virtual void Show(string title, string message)
    {

      Show();

      ui.Title.text = title;
      ui.Message.text = message;
    }

    public virtual void Show(string title, string message, Action actionOnClick)
    {

      Show(title, message);

      _actionOnClick = actionOnClick;
    }

    public virtual void Hide()
    {

      // Blocker
      if (ui.Blocker != null)
        ui.Blocker.gameObject.SetActive(false);

      // UI
      gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing when no callback was given, and it never hides the popup.
    /// </summary>
    public void ActionOnClick()
    {

      if (_actionOnClick != null)
        _actionOnClick();
    }

    #region Class: UI
    [Serializable]
    public class UI
    {

      public Text Title;
      public Text Message;
      public Button[] Buttons;
      public Button CloseButton;
      public Transform Blocker;
    }
    #endregion
  }
  #endregion
}
