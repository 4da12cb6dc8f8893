using UnityEngine;

// Base of the in-game popups; PopupManager shows and hides them through ActivatePopup/DismissPopup
public abstract class Popup_Base : MonoBehaviour
{
    public PopupManager m_PopupManager;

    public virtual void ActivatePopup()
    {
        gameObject.SetActive(true);
    }

    public virtual void DismissPopup()
    {
        gameObject.SetActive(false);
    }

    public virtual void RebuildPopup()
    {
    }

    // a popup pauses the game while it is the active one
    public virtual bool BlockGameUpdate()
    {
        return true;
    }

    public virtual bool GetIsHidden()
    {
        return false;
    }

    public virtual void HandleTutorialFlags(uint tutorialFlags)
    {
    }

    public virtual void StartTimer()
    {
    }

    public virtual void EndAnnounce()
    {
    }

    public virtual void OnActionButtonCheck()
    {
    }

    public virtual void OnActionButtonCancel()
    {
    }

    public virtual void OnActionButtonRoll()
    {
    }

    public virtual void OnActionButtonCommit()
    {
    }

    public virtual void OnActionButtonGeneric()
    {
    }

    // recolors every ColorBySuperPower of the popup for the side shown
    public void Colorize(bool bUSA)
    {
        foreach (ColorBySuperPower colorizer in GetComponentsInChildren<ColorBySuperPower>(true))
        {
            colorizer.Colorize(bUSA);
        }
    }
}
