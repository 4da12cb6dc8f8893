/*
 * Shows the end-of-turn summary for both sides: military ops, DEFCON, points lost and who holds
 * the space race. It also shows a combined victory-point change. SetEndTurnData fills the display
 * and stores that change. Whichever comes first, the timer or the Continue action, starts the VP
 * track animation through the main game object and then zeroes the stored value. This keeps the
 * animation from running twice. Closing follows the same timer or button flow as the other
 * announcements.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Collections;

public class AnnouncePopup_EndTurn : Popup_Base
{
  // GUI text for display
  public Image  m_USA_DEFCON_Icon;
  public Image  m_USSR_DEFCON_Icon;
  /// <summary>
  /// Indexed by DEFCON minus one, so this array needs one sprite per DEFCON level used.
  /// </summary>
  public Sprite[] m_DEFCON_Sprites;

  public Text   m_USA_MilOps;
  public Text   m_USA_DEFCON;
  public Text   m_USA_PointsLost;
  public GameObject m_USASpaceRace;
  
  public Text   m_USSR_MilOps;
  public Text   m_USSR_DEFCON;
  public Text   m_USSR_PointsLost;
  public GameObject m_USSRSpaceRace;

  public MarkerVictoryPoints m_CombinedVictoryPoints;

  public  GameObject m_announceBase;
  public  float      m_PauseTime;
  public  Animator   m_animator;
  public  GameObject m_animatorButton;
  public  Text       m_animatorButtonText;

  private bool       m_bActive;
  private bool       m_bUseAnimator;
  /// <summary>
  /// Pending combined VP change. Zero means there is nothing left to animate.
  /// </summary>
  private int        m_VictoryPoints;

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
    m_bUseAnimator = !bAutomatic;
    m_animator.enabled = true;
  }

  //< Interface for enabling/disabling the popup
  public override void ActivatePopup()
  {
    m_announceBase.SetActive(true);
    gameObject.SetActive(true);

    m_bActive = true;

     GameObject objMain = GameObject.Find("/TwilightStruggle");
    TwilightStruggle gameMain = objMain.GetComponent<TwilightStruggle>();
    gameMain.m_musicHandler.PlaySoundEffect(SoundEffects.EndTurn);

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

  /// <summary>
  /// Does nothing when no change is pending. Otherwise it passes the change and the marker to the
  /// game's VP animation, hides the marker on this screen, and clears the pending value.
  /// </summary>
  void StartAnimationVictoryPoints()
  {
    if(m_VictoryPoints != 0)
    {
      if(m_CombinedVictoryPoints != null)
      {
	GameObject objMain = GameObject.Find("/TwilightStruggle");
	TwilightStruggle gameMain = objMain.GetComponent<TwilightStruggle>();

	// start the animation of changing the VP track
	if(gameMain != null)
	  gameMain.StartAnimationVictoryPoints(m_VictoryPoints, m_CombinedVictoryPoints.gameObject);

	// clear the VP display (MARKER) on the EndTurn screen
	m_CombinedVictoryPoints.gameObject.SetActive(false);
      }
      m_VictoryPoints = 0;
    }
  }
  
  // for when the user clicks the announcement
  public void OnDoubleClick(BaseEventData baseData)
  {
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
    StartAnimationVictoryPoints();

    // finish the announcement
    m_animator.SetTrigger("FadeOut");
  }
  
  public override void OnActionButtonGeneric()
  {
    // Runs in both modes. The stored value is zero after the first run, so a repeat call does not
    // restart the animation.
    StartAnimationVictoryPoints();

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
  /// Each side loses DEFCON minus its ops, floored at 0. For example, DEFCON 3 with USSR ops 1 and
  /// US ops 4 gives losses of 2 and 0, so the combined change is 2 - 0 = 2. A positive result means
  /// the USSR lost more.
  /// </summary>
  public void SetEndTurnData(int defcon, int USSROps, int USAOps, int spaceRace)
  {
   
    int USSRlost = defcon - USSROps;
    int USAlost = defcon - USAOps;
    
    int USSRVal = USSRlost < 0 ? 0 : USSRlost;
    int USAVal = USAlost < 0 ? 0 : USAlost;
    
    m_USA_MilOps.text = USAOps.ToString();
    m_USA_DEFCON.text = defcon.ToString();
    m_USA_PointsLost.text = USAVal.ToString();
    // Only values 1 and 2 show a space-race holder; any other value shows neither.
    m_USASpaceRace.SetActive(spaceRace == 2);//SR_USA_HOLDS
    
    m_USSR_MilOps.text = USSROps.ToString();
    m_USSR_DEFCON.text = defcon.ToString();
    m_USSR_PointsLost.text = USSRVal.ToString();
    m_USSRSpaceRace.SetActive(spaceRace == 1);//SR_USSR_HOLDS
    
    m_USA_DEFCON_Icon.sprite = m_DEFCON_Sprites[defcon-1];
    m_USSR_DEFCON_Icon.sprite = m_DEFCON_Sprites[defcon-1];
    
    
    m_VictoryPoints = USSRVal - USAVal;
    if(m_CombinedVictoryPoints != null)
    {
      m_CombinedVictoryPoints.gameObject.SetActive(true);
      m_CombinedVictoryPoints.SetVictoryPoints(m_VictoryPoints);
    }
  }
}
