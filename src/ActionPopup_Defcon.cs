/*
 * Shows a played card and a row of DEFCON buttons, either as a choice the local player makes or as
 * a finished result. UpdateDisplay places a temporary face-up copy of the card and uses a result
 * of -1 to mean a choice is pending. Each button's hint decides whether it can be picked. Pressing
 * an available button records its index and shows the check button. OnActionButtonCheck submits
 * that button's hint only while choosing, then closes the popup. Reset clears hints and selection
 * and destroys the temporary card, and LateUpdate deactivates the object once the closing
 * animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

// This class handles the major functionality of the
// DEFCON popup

public class ActionPopup_Defcon : Popup_Base
{
  [System.Serializable]
  public struct DefconButton
  {
    public Image    Base;
    public GameObject Selected;
    /// <summary>
    /// Zero marks the button unavailable and inactive-colored; a nonzero value is what gets
    /// submitted through GameOptions.SelectOptionByHint.
    /// </summary>
    public ushort   hint;
  }

  public AnimationLocator         m_cardLocator;
  public GameObject               m_USSR_Display;
  public GameObject               m_USA_Display;
  public Animator                 m_animator;
  public DefconButton[]           m_defconButtons;
  public Color                    m_colorActive;
  public Color                    m_colorInactive;
  [SerializeField] GameObject     m_ActionButton_Check;
  [SerializeField] GameObject     m_ActionButton_Hide;
  [SerializeField] GameObject     m_ButtonSpacer;

  /// <summary>
  /// -1 means nothing is selected, so OnActionButtonCheck submits no option.
  /// </summary>
  int m_selectedIndex = -1;
  /// <summary>
  /// Owned by this popup: created in UpdateDisplay, destroyed in ReturnCard.
  /// </summary>
  GameObject m_playedCard;  
  /// <summary>
  /// True when UpdateDisplay got a result other than -1, so the check button only confirms and
  /// closes.
  /// </summary>
  private bool  m_bDisplayingResult;
  private bool m_bIsHidden;

  public override void ActivatePopup()
  {
    SetActive(true);
  }

  public override void DismissPopup()
  {
    HidePopupButtons();
    Reset();
    SetActive( false );
  }

  public void HidePopupButtons()
  {
    if(m_ActionButton_Check != null)
    {
      m_ActionButton_Check.SetActive(false);
    }
    if(m_ActionButton_Hide != null)
    {
      m_ActionButton_Hide.SetActive(false);
    }
  }

  // bIsResult = false mean this is a card choice, true means it's a card result
  public void ShowPopupButtons(bool bIsResult)
  {
    if(m_ActionButton_Check != null)
    {
      m_ActionButton_Check.SetActive(bIsResult);
    }
    if(m_ActionButton_Hide != null)
    {
      m_ActionButton_Hide.SetActive(true);
    }
  }
  
  public override void OnActionButtonCheck()
  {
    // Both conditions are needed: a result needs no answer, and with no pick, indexing
    // m_defconButtons at -1 would throw.
    if (!m_bDisplayingResult && m_selectedIndex != -1)
    {
      GameOptions.SelectOptionByHint(m_defconButtons[m_selectedIndex].hint);
    }
    
    m_PopupManager.SetPopup( EPopups.NONE );
  }

  public void LateUpdate()
  {
    // if we are opening or closing, we want to update the alpha a different way
    bool bIsOpen = m_animator.GetBool("IsOpen");
    bool bInTrans = m_animator.GetBool("InTrans");    
    // With IsOpen false and no pending InTrans trigger, the closing animation is running; a
    // normalizedTime above 1.0, such as 1.2, means it has played through once.
    if (!bIsOpen && !bInTrans)
    {
      float fNormalizedTime = m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
      if (fNormalizedTime > 1.0f)
      {
        this.gameObject.SetActive(false);
      }
    }
  }

  public void SetActive(bool bActive)
  {
    HidePopup(false);

    if (!bActive)
    {
      Reset();
    }

    // The object stays active even when closing so the close animation can run; LateUpdate turns
    // it off afterwards.
    this.gameObject.SetActive(true);
    m_animator.SetBool("IsOpen", bActive);
    m_animator.SetTrigger("InTrans");

    if (m_ButtonSpacer != null && !bActive)
    {
      m_ButtonSpacer.SetActive(false);
    }
  }

  public void Reset()
  {
    m_selectedIndex = -1;
    // Expects m_defconButtons to hold at least five entries.
    for (int i = 0; i < 5; ++i)
    {
      SetDefconButtonHint(i, 0);
      m_defconButtons[i].Selected.SetActive(false);
    }

    ReturnCard();
  }

  void HidePopup(bool bIsHidden)
  {
    m_animator.SetBool("IsHidden", bIsHidden);
    m_bIsHidden = bIsHidden;
    if (m_ButtonSpacer != null)
    {
      m_ButtonSpacer.SetActive(bIsHidden);
    }
  }

  public void SetHideValue(bool bIsHidden)
  {
    if (bIsHidden && !m_PopupManager.HideActivePopup(this))
    { 
      // if we're trying to hide the popup but someone in the queue wants to hide
      // then return out and let that thing become the active popup to hide.
      return;
    }
    else if (!bIsHidden && !m_PopupManager.RestoreHiddenPopup(this))
    {
      // if we're trying to restore to the popup but someone in the queue wants to hide
      // the popup, we will let that popup become the hidden popup
      return;
    }

    HidePopup(bIsHidden);
  }

  public override bool GetIsHidden()
  {
    return m_bIsHidden;
  }

  public void SetDefconButtonHint(int index, ushort hint)
  {
    m_defconButtons[index].hint = hint;
    m_defconButtons[index].Base.color = hint == 0? m_colorInactive: m_colorActive;
  }

  public void DefconButtonPressed(int index)
  {
    // Presses on buttons with a zero hint are ignored, so the selection can only land on an
    // available option.
    if (m_defconButtons[index].hint != 0)
    {
      m_selectedIndex = index;
      for (int i = 0; i < 5; ++i)
      {
        m_defconButtons[i].Selected.SetActive(i == index);
      }
      if(m_ActionButton_Check != null)
      {
        m_ActionButton_Check.SetActive(true);
      }
    }
  }

  public void UpdateDisplay(int playedCardID, int result, TwilightStruggle ts)
  {
    bool isUSA = ts.m_GameWorld.GetSuperpowerFromPlayerID(ts.GetLocalPlayerIndex()) == EPlayer.US;
    if (m_USSR_Display != null)
    {
      m_USSR_Display.SetActive(!isUSA);
    }
    if (m_USA_Display != null)
    {
      m_USA_Display.SetActive(isUSA);
    }
    ts.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);
    // For example, -1 keeps the check button hidden until a button is pressed, while 3 shows it at
    // once.
    m_bDisplayingResult = result != -1;

    m_selectedIndex = -1;
    ShowPopupButtons(m_bDisplayingResult);
    if (m_ButtonSpacer != null)
    {
      m_ButtonSpacer.SetActive(false);
    }

    TwilightCardManager cardMan = ts.gameObject.GetComponent<TwilightCardManager>();
    // Card IDs are offset by DOCUMENT_CARD_ID_RANGE, so a playedCardID of 5 creates the card with
    // ID DOCUMENT_CARD_ID_RANGE + 5.
    m_playedCard = cardMan.CreateTemporaryCard(TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE + playedCardID);
    TwilightCard tCard = m_playedCard.GetComponent< TwilightCard >();
    tCard.MakeFacedown(false);
    if (m_cardLocator != null)
      m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);
    m_playedCard.SetActive(true);
  }

  public void ReturnCard()
  {
    if (m_playedCard != null)
    {
      Object.DestroyImmediate(m_playedCard);
      // Cleared so later calls from Reset or DismissPopup do nothing.
      m_playedCard = null;
    }
  }
}
