using System;
using System.Collections.Generic;
using UnityEngine;

// Shows one popup at a time (the active popup); one popup may step aside as the hidden popup.
// m_Popups holds the scene's popups indexed by EPopups; m_base is the popup layer, active while a popup is up.
public class PopupManager : MonoBehaviour
{
    public GameObject m_base;
    public Popup_Base[] m_Popups;

    private EPopups m_ActivePopup = EPopups.NONE;
    private EPopups m_HiddenPopup = EPopups.NONE;

    private List<Action<EPopups, EPopups>> m_OnCurrentPopupChangedCallbacks = new List<Action<EPopups, EPopups>>();

    // the popups report back to this manager; the popup layer shows only while a popup is up
    void Start()
    {
        UpdateBase();

        if (m_Popups == null)
        {
            return;
        }

        foreach (Popup_Base popup in m_Popups)
        {
            if (popup != null)
            {
                popup.m_PopupManager = this;
            }
        }
    }

    public void AddOnCurrentPopupChangedCallback(Action<EPopups, EPopups> callback)
    {
        m_OnCurrentPopupChangedCallbacks.Add(callback);
    }

    public Popup_Base GetPopup(EPopups popup)
    {
        int index = (int)popup;
        if (popup == EPopups.NONE || m_Popups == null || index < 0 || index >= m_Popups.Length)
        {
            return null;
        }

        return m_Popups[index];
    }

    public EPopups GetActivePopup()
    {
        return m_ActivePopup;
    }

    public EPopups GetHiddenPopup()
    {
        return m_HiddenPopup;
    }

    public bool HasActivePopup()
    {
        return m_ActivePopup != EPopups.NONE;
    }

    public bool HasActiveOrHiddenPopup()
    {
        return m_ActivePopup != EPopups.NONE || m_HiddenPopup != EPopups.NONE;
    }

    // Dismisses the active popup and activates the new one (NONE closes it).
    // A hidden popup stays hidden, unless it is the one asked for.
    public void SetPopup(EPopups popup)
    {
        EPopups oldPopup = m_ActivePopup;

        if (m_ActivePopup != EPopups.NONE)
        {
            Popup_Base active = GetPopup(m_ActivePopup);
            m_ActivePopup = EPopups.NONE;
            if (active != null)
            {
                active.DismissPopup();
            }
        }

        if (popup != EPopups.NONE && popup == m_HiddenPopup)
        {
            m_HiddenPopup = EPopups.NONE;
        }

        Popup_Base newPopup = GetPopup(popup);
        if (newPopup != null)
        {
            m_ActivePopup = popup;
        }

        UpdateBase();

        if (newPopup != null)
        {
            newPopup.ActivatePopup();
        }

        if (oldPopup != m_ActivePopup)
        {
            CurrentPopupChanged(m_ActivePopup, oldPopup);
        }
    }

    // The active popup steps aside (it stays on screen in its hidden state)
    public bool HideActivePopup(Popup_Base popup)
    {
        if (m_ActivePopup == EPopups.NONE || GetPopup(m_ActivePopup) != popup)
        {
            return false;
        }

        EPopups oldPopup = m_ActivePopup;
        m_HiddenPopup = m_ActivePopup;
        m_ActivePopup = EPopups.NONE;

        CurrentPopupChanged(m_ActivePopup, oldPopup);
        return true;
    }

    // The hidden popup becomes the active one again, if no other popup is up
    public bool RestoreHiddenPopup(Popup_Base popup)
    {
        if (m_HiddenPopup == EPopups.NONE || m_ActivePopup != EPopups.NONE || GetPopup(m_HiddenPopup) != popup)
        {
            return false;
        }

        m_ActivePopup = m_HiddenPopup;
        m_HiddenPopup = EPopups.NONE;

        CurrentPopupChanged(m_ActivePopup, EPopups.NONE);
        return true;
    }

    public bool BlockGameUpdate()
    {
        Popup_Base active = GetPopup(m_ActivePopup);
        return active != null && active.BlockGameUpdate();
    }

    public void RebuildPopups()
    {
        if (m_Popups == null)
        {
            return;
        }

        foreach (Popup_Base popup in m_Popups)
        {
            if (popup != null)
            {
                popup.RebuildPopup();
            }
        }
    }

    // the tutorial step's flags hide buttons of the popup that is up
    public void HandleTutorialFlags(uint tutorialFlags)
    {
        Popup_Base active = GetPopup(m_ActivePopup);
        if (active != null)
        {
            active.HandleTutorialFlags(tutorialFlags);
        }
    }

    private void UpdateBase()
    {
        if (m_base != null)
        {
            m_base.SetActive(HasActiveOrHiddenPopup());
        }
    }

    private void CurrentPopupChanged(EPopups newPopup, EPopups oldPopup)
    {
        foreach (Action<EPopups, EPopups> callback in m_OnCurrentPopupChangedCallbacks.ToArray())
        {
            callback(newPopup, oldPopup);
        }
    }
}
