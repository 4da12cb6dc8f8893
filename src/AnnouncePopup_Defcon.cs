/*
 * Shows a DEFCON change announcement that marks the new level and closes in one of two ways. In
 * automatic mode, StartTimer waits m_PauseTime and then fades the popup out, and a double click
 * triggers the Exit animation. Otherwise a Continue button appears, and the generic action button
 * fades the popup out. EndAnnounce closes the popup through the manager only while it is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Collections;


public class AnnouncePopup_Defcon : Popup_Base
{
  // GUI text for display
  public  float      m_PauseTime;
  public  Animator   m_animator;
  public  GameObject m_animatorButton;
  public  Text       m_animatorButtonText;
  public  GameObject m_announceBase;

  public  GameObject [] m_defconActiveObjects;

  /// <summary>
  /// Set by ActivatePopup and cleared by DismissPopup. EndAnnounce and the Continue path ignore
  /// calls outside that window.
  /// </summary>
  private bool       m_bActive;
  private bool       m_bUseAnimator;

  // Use this for initialization
  void Start () 
  {
  }
  
  // Update is called once per frame
  void Update () 
  {
  }

  //< Set the auto flag
  public void SetDisplayAutomatic(bool bAutomatic)
  {
    // Automatic display means timer-driven, so the manual-button flag is its inverse.
    m_bUseAnimator = !bAutomatic;
    m_animator.enabled = true;
  }

  //< Interface for enabling/disabling the popup
  public override void ActivatePopup()
  {
    m_announceBase.SetActive(true);
    gameObject.SetActive(true);

    m_bActive = true;

    //do the animation
    m_animator.SetTrigger("FadeIn");

    if(m_bUseAnimator)
    {
      m_animatorButton.SetActive(true);
      m_animatorButtonText.text = "Continue";
    }
  }
  
  public override void DismissPopup()
  {
    m_bActive = false;
    m_announceBase.SetActive(false);
    gameObject.SetActive(false);
    m_animatorButton.SetActive(false);
  }
  
  // for when the user clicks the announcement
  public void OnDoubleClick(BaseEventData baseData)
  {
    // Double clicks are ignored in manual mode, and a single click does nothing either way.
    PointerEventData thePointerData = (PointerEventData)baseData;

    if (m_bUseAnimator || thePointerData.clickCount != 2)
      return;

    if(!m_bUseAnimator)
    {
      m_animator.SetTrigger("Exit");
    }
  }

  public override void StartTimer()
  {
    if(!m_bUseAnimator)
    {
      StartCoroutine(Timer());
    }
  }
  private IEnumerator Timer()
  {
    yield return new WaitForSeconds(m_PauseTime);

    // finish the announcement
    m_animator.SetTrigger("FadeOut");
  }

  public override void OnActionButtonGeneric()
  {
    if (m_bUseAnimator && m_bActive)
    {
      m_animator.SetTrigger("FadeOut");
      m_animatorButton.SetActive(false);
    }
  }
  
  public override void EndAnnounce()
  {
    if(m_bActive)
      m_PopupManager.SetPopup(EPopups.NONE);
  }

  /// <summary>
  /// Turns on only the marker for the new level. For example, newDefcon 3 activates element 2 and
  /// turns off the others. Five markers are expected.
  /// </summary>
  public void SetDefconValues(int oldDefcon, int newDefcon)
  {
    for (int i=0; i<5; i++)
    {
      m_defconActiveObjects[i].SetActive((i+1 == newDefcon));
    }
  }
}
