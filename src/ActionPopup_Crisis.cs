using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

// This class handles the major functionality of the
// Crisis popup

// The crisis card result display involves the following:
// 1. Keep track of the current crisis card being resolved, and
//    display it.
// 2. Keep track of any statecraft cards that are used, and display
//    them.
// 3. Display the statecraft rolls
// 4. Display the result value

public class ActionPopup_Crisis : Popup_Base
{
  public const int            k_maxDataSize = 256; 

  /// ****************  USSR screen layout ********************
  [SerializeField] DragTargetZone m_StatecraftTargetUSSR;       // DragTarget for USSR statecraft
  [SerializeField] AnimationLocator m_StatecraftLocatorUSSR;    // Animation location for USSR statecraft
  [SerializeField] AnimationLocator m_DiscardLocatorUSSR;       // Animation locator for USSR discard
  /// **********************************************************

  /// ****************  USA screen layout ********************
  [SerializeField] DragTargetZone m_StatecraftTargetUS;         // DragTarget for US statecraft
  [SerializeField] AnimationLocator m_StatecraftLocatorUS;      // Animation location for US statecraft
  [SerializeField] AnimationLocator m_DiscardLocatorUS;         // Animation locator for US discard
  /// **********************************************************
  
  // This animation locator is used for both players
  [SerializeField] AnimationLocator m_CrisisCardLocator;        // Animation locator for crisis card
  [SerializeField] GameObject       m_ModifierDisplayUSSR;      // Parent object for USSR statecraft modifier
  [SerializeField] Text             m_ModifierTextUSSR;         // Display for USSR statecraft modifier
  [SerializeField] GameObject       m_ModifierDisplayUS;        // Parent object for US statecraft modifier
  [SerializeField] Text             m_ModifierTextUS;           // Display for US statecraft modifier
  [SerializeField] GameObject       m_ResultDisplay;            // Parent object for final result display
  [SerializeField] Image            m_ResultDie;                // Sprite display showing the final die result
  [SerializeField] Text             m_ResultValue;              // Display for final result value
  public Text                       m_titleText = null;
  public Sprite[]                   m_dieSprites;
  [SerializeField] GameObject       m_ActionButton_Check;
  [SerializeField] GameObject       m_buttonSpacer;
  public Animator                   m_animator;

  private TwilightCard              m_CurrentCrisisCard;        // Used during display of a crisis card result
  private bool                      m_bIsHidden;

  // This function is called when the crisis popup is initialized to set the appropriate screen
  // layout values. The layout values are set based on which superpower the local player
  // is playing.
  private void UpdateAnimationLocators()
  {
    TwilightStruggle TheScene = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
    Colorize(GameWorld.m_LocalPlayerSuperpower == EPlayer.US);

    // First, let the animation manager know that these animation locator objects
    // can be used for crisis cards and statecraft cards.
    AnimationManager TheAnimationManager = TheScene.GetAnimationManager();

    DragManager targetManager = TheScene.GetDragManager();

    if((m_CrisisCardLocator != null))
    {
      TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_CrisisCard, 0, m_CrisisCardLocator);
    }

    if(GameWorld.m_LocalPlayerSuperpower == EPlayer.USSR)
    {
      if(targetManager != null)
      {
        targetManager.m_DragTargetZones[(int) DragManager.eDragTargets.DT_StatecraftCard] = m_StatecraftTargetUSSR;
      }

      if(m_StatecraftLocatorUSSR != null)
      {
        TwilightAnimationLocator LocalStatecraftLocation = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
        if(LocalStatecraftLocation != null)
        {
          LocalStatecraftLocation.SetVisibleToLocalPlayer(true);
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftCard, TheScene.GetLocalPlayerInstanceID(), LocalStatecraftLocation);
        }
      }
      if(m_DiscardLocatorUSSR != null)
      {
        TwilightAnimationLocator LocalDiscardLocation = m_DiscardLocatorUSSR.GetComponent<TwilightAnimationLocator>();
        if(LocalDiscardLocation != null)
        {
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftDiscard, TheScene.GetLocalPlayerInstanceID(), LocalDiscardLocation);
        }
      }
      if(m_StatecraftLocatorUS != null)
      {
        TwilightAnimationLocator OpponentStatecraftLocation = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
        if(OpponentStatecraftLocation != null)
        {
          OpponentStatecraftLocation.SetVisibleToLocalPlayer(false);
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftCard, TheScene.GetLocalOpponentInstanceID(), OpponentStatecraftLocation);
        }
      }
      if(m_DiscardLocatorUS != null)
      {
        TwilightAnimationLocator OpponentDiscardLocation = m_DiscardLocatorUS.GetComponent<TwilightAnimationLocator>();
        if(OpponentDiscardLocation != null)
        {
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftDiscard, TheScene.GetLocalOpponentInstanceID(), OpponentDiscardLocation);
        }
      }
    }
    else if(GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
    {
      if(targetManager != null)
      {
        targetManager.m_DragTargetZones[(int) DragManager.eDragTargets.DT_StatecraftCard] = m_StatecraftTargetUS;
      }
      if(m_StatecraftLocatorUS != null)
      {
        TwilightAnimationLocator LocalStatecraftLocation = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
        if(LocalStatecraftLocation != null)
        {
          LocalStatecraftLocation.SetVisibleToLocalPlayer(true);
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftCard, TheScene.GetLocalPlayerInstanceID(), LocalStatecraftLocation);
        }
      }
      if(m_DiscardLocatorUS != null)
      {
        TwilightAnimationLocator LocalDiscardLocation = m_DiscardLocatorUS.GetComponent<TwilightAnimationLocator>();
        if(LocalDiscardLocation != null)
        {
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftDiscard, TheScene.GetLocalPlayerInstanceID(), LocalDiscardLocation);
        }
      }
      if(m_StatecraftLocatorUSSR != null)
      {
        TwilightAnimationLocator OpponentStatecraftLocation = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
        if(OpponentStatecraftLocation != null)
        {
          OpponentStatecraftLocation.SetVisibleToLocalPlayer(false);
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftCard, TheScene.GetLocalOpponentInstanceID(), OpponentStatecraftLocation);
        }
      }
      if(m_DiscardLocatorUSSR != null)
      {
        TwilightAnimationLocator OpponentDiscardLocation = m_DiscardLocatorUSSR.GetComponent<TwilightAnimationLocator>();
        if(OpponentDiscardLocation != null)
        {
          TheAnimationManager.SetAnimationLocator(AnimationManager.AnimationLocators.AL_StatecraftDiscard, TheScene.GetLocalOpponentInstanceID(), OpponentDiscardLocation);
        }
      }
    }
  }

  public override void ActivatePopup()
  {
    // Setup animator
    UpdateAnimationLocators();

    // Hide the statecraft cards
    SetHiddenStatecraftCards(true);

    // Clear the modifier display
    if(m_ModifierDisplayUSSR != null)
    {
      m_ModifierDisplayUSSR.SetActive(false);
    }
    if(m_ModifierDisplayUS != null)
    {
      m_ModifierDisplayUS.SetActive(false);
    }

    // Clear the result display
    if(m_ResultDisplay != null)
    {
      m_ResultDisplay.SetActive(false);
    }

    SetActive(true);
  }

  public override void DismissPopup()
  {
    TwilightStruggle TheScene = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();        
    DragManager targetManager = TheScene.GetDragManager();
    if (targetManager )
    {
      targetManager.m_DragTargetZones[(int) DragManager.eDragTargets.DT_StatecraftCard] = null;
    }
    HidePopupButtons();
    SetActive( false );
  }

  public void SetActive(bool bActive)
  {
    HidePopup(false);
    
    if (!bActive)
    {
      Reset();
    }

    this.gameObject.SetActive(true);
    m_animator.SetBool("IsOpen", bActive);
    m_animator.SetTrigger("InTrans");
    if (m_buttonSpacer != null && !bActive)
    {
      m_buttonSpacer.SetActive(false);
    }
  }

  void HidePopup(bool bIsHidden)
  {
    m_animator.SetBool("IsHidden", bIsHidden);
    m_bIsHidden = bIsHidden;
    if (m_buttonSpacer != null)
    {
      m_buttonSpacer.SetActive(bIsHidden);
    }
  }
  
  public void SetHideValue(bool bIsHidden)
  {
    if (bIsHidden && !m_PopupManager.HideActivePopup(this))
    { 

      return;
    }
    else if (!bIsHidden && !m_PopupManager.RestoreHiddenPopup(this))
    {
      return;
    }

    HidePopup(bIsHidden);
  }

  public override bool GetIsHidden()
  {
    return m_bIsHidden;
  }

  public override void  RebuildPopup()
  {    
    // First, we need to ensure the layout is properly set
    UpdateAnimationLocators();

    // For now, create a temp array to query the info from C++
    byte[] dataArray = new byte[k_maxDataSize];
    System.Runtime.InteropServices.GCHandle pinnedArray = GCHandle.Alloc(dataArray, GCHandleType.Pinned);
    System.IntPtr pointer = pinnedArray.AddrOfPinnedObject ();

    // Query the data and destroy the temp array
    int resultSize = TwilightLib.GetCrisisCardResolutionState(pointer, k_maxDataSize);
    if(resultSize == 0)
    {
      pinnedArray.Free();
      return;
    }
    GameData.CrisisCardResolutionState CCRState = (GameData.CrisisCardResolutionState) 
                                                  Marshal.PtrToStructure(pointer, typeof(GameData.CrisisCardResolutionState));

    // Find the card that is the crisis card
    TwilightStruggle TheScene = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
    TwilightCardManager cardMan = TheScene.GetComponent<TwilightCardManager>();
    TwilightCard crisisCard = null;
    if(CCRState.crisis_card_instance_id != 0)
    {
      GameObject CrisisCardObj = cardMan.GetCardFromInstanceID(CCRState.crisis_card_instance_id, false);
      if(CrisisCardObj != null)
      {
        crisisCard = CrisisCardObj.GetComponent<TwilightCard>();
      }
    }

    SetResolveCrisisCard(crisisCard);

    // Display the USSR statecraft result
    if(CCRState.statecraft_card_ussr != 0)
    {
      GameObject StatecardUSSR = cardMan.GetCardFromInstanceID(CCRState.statecraft_card_ussr, false);

      if((StatecardUSSR != null) && (m_StatecraftLocatorUSSR != null))
      {
        StatecardUSSR.SetActive(true);
        m_StatecraftLocatorUSSR.PlaceAnimateObject(StatecardUSSR.GetComponent<AnimateObject>(), true, false, false);
      }
    }

    // Display the USA statecraft result
    if(CCRState.statecraft_card_usa != 0)
    {
      GameObject StatecardUSA = cardMan.GetCardFromInstanceID(CCRState.statecraft_card_usa, false);

      if((StatecardUSA != null) && (m_StatecraftLocatorUS != null))
      {
        StatecardUSA.SetActive(true);
        m_StatecraftLocatorUS.PlaceAnimateObject(StatecardUSA.GetComponent<AnimateObject>(), true, false, false);
      }
    }

    SetHiddenStatecraftCards(CCRState.statecraft_cards_revealed == 0);

    // Clean up the allocated memory
    pinnedArray.Free();
  }

  public override bool BlockGameUpdate()
  {
    // Block the game update if the ActionButton is visible
    if(m_ActionButton_Check != null && m_ActionButton_Check.activeInHierarchy)
    {
      return true;
    }

    return false;
  }

  public override void HandleTutorialFlags(uint tutorialFlags)
  {
  }

  public void HidePopupButtons()
  {
    if(m_ActionButton_Check != null)
    {
      m_ActionButton_Check.SetActive(false);
    }
  }

  public void ShowPopupButtons()
  {
    if(m_ActionButton_Check != null)
    {
      m_ActionButton_Check.SetActive(true);
    }
  }

  public override void OnActionButtonCheck()
  {
    CleanupCrisisCardResult();
    HidePopupButtons();
  }

  public void LateUpdate()
  {
    // if we are opening or closing, we want to update the alpha a different way
    bool bIsOpen = m_animator.GetBool("IsOpen");
    bool bInTrans = m_animator.GetBool("InTrans");
    if (!bIsOpen && !bInTrans)
    {
      float fNormalizedTime = m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
      if (fNormalizedTime > 1.0f)
      {
        this.gameObject.SetActive(false);
      }
    }
  }

  public void SetResolveCrisisCard(TwilightCard crisis_card)
  {
    if(m_CurrentCrisisCard != null)
    {
      m_CurrentCrisisCard.gameObject.SetActive(false);
      m_CurrentCrisisCard = null;
    }

    if(crisis_card == null)
    {
      return;
    }

    m_CurrentCrisisCard = crisis_card;
    crisis_card.SetActiveCrisisCardResult(0);

    // Display the crisis card
    if((m_CurrentCrisisCard.gameObject.activeInHierarchy == false) && (m_CrisisCardLocator != null))
    {
      m_CurrentCrisisCard.gameObject.SetActive(true);
      m_CrisisCardLocator.PlaceAnimateObject(crisis_card.GetComponent<AnimateObject>(), true, false, false);
    }

    if(m_ResultDisplay != null)
    {
      m_ResultDisplay.SetActive(false);
    }
  }

  // This function is called to hide statecraft cards
  public void SetHiddenStatecraftCards(bool bHideOpponent)
  {
    if(GameWorld.m_LocalPlayerSuperpower == EPlayer.USSR)
    {
      if(m_StatecraftLocatorUSSR != null)
      {
        TwilightAnimationLocator LocalStatecraftLocation = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
        if(LocalStatecraftLocation != null)
        {
          LocalStatecraftLocation.SetVisibleToLocalPlayer(true);
        }
      }
      if(m_StatecraftLocatorUS != null)
      {
        TwilightAnimationLocator OpponentStatecraftLocation = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
        if(OpponentStatecraftLocation != null)
        {
          OpponentStatecraftLocation.SetVisibleToLocalPlayer(!bHideOpponent);
        }
      }
    }
    else if(GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
    {
      if(m_StatecraftLocatorUS != null)
      {
        TwilightAnimationLocator LocalStatecraftLocation = m_StatecraftLocatorUS.GetComponent<TwilightAnimationLocator>();
        if(LocalStatecraftLocation != null)
        {
          LocalStatecraftLocation.SetVisibleToLocalPlayer(true);
        }
      }
      if(m_StatecraftLocatorUSSR != null)
      {
        TwilightAnimationLocator OpponentStatecraftLocation = m_StatecraftLocatorUSSR.GetComponent<TwilightAnimationLocator>();
        if(OpponentStatecraftLocation != null)
        {
          OpponentStatecraftLocation.SetVisibleToLocalPlayer(!bHideOpponent);
        }
      }
    }
  }

  // This function is called to hide display a statecraft modifier for USSR
  public void DisplayModifierUSSR(bool bDisplay, int modifier)
  {
    if(m_ModifierDisplayUSSR != null)
    {
      m_ModifierDisplayUSSR.SetActive(bDisplay);
    }

    if(m_ModifierTextUSSR != null)
    {
      m_ModifierTextUSSR.text = modifier.ToString();
    }
  }

  // This function is called to hide display a statecraft modifier for US
  public void DisplayModifierUS(bool bDisplay, int modifier)
  {
    if(m_ModifierDisplayUS != null)
    {
      m_ModifierDisplayUS.SetActive(bDisplay);
    }

    if(m_ModifierTextUS != null)
    {
      m_ModifierTextUS.text = modifier.ToString();
    }
  }

  // This function is called to display the crisis card result die rolls
  public void DisplayCrisisCardResult(int die_roll, int final_result)
  {
    if(m_ResultDie != null)
    {
      if((die_roll >= 1) && (die_roll <= 6))
      {
        m_ResultDie.sprite = m_dieSprites[die_roll - 1];
        m_ResultDie.gameObject.SetActive(true);
      }
      else
      {
        m_ResultDie.gameObject.SetActive(false);
      }
    }

    if(m_ResultValue != null)
    {
      m_ResultValue.text = final_result.ToString();
      m_ResultValue.gameObject.SetActive(true);
    }

    if(m_ResultDisplay != null)
    {
      m_ResultDisplay.SetActive(true);
    }

    if(m_CurrentCrisisCard != null)
    {
      m_CurrentCrisisCard.SetActiveCrisisCardResult(final_result);
    }

    if(m_ActionButton_Check != null)
    {
      m_ActionButton_Check.SetActive(LoadLevelSplashScreen.instance.IsLoadSequenceComplete());
    }
  }

  // This function is called to cleanup the crisis card result at the end of the crisis
  // popup scene
  public void CleanupCrisisCardResult()
  {
    // Hide the result pop
    if(m_ResultDisplay != null)
    {
      m_ResultDisplay.SetActive(false);
    }
  }

  public void Reset()
  {
    ReturnCard();
  }

  public void DisplaySingle(int dieResult, bool bIsUSA, string message)
  {
  }

  public void DisplayDouble(int dieResultUS, int dieResultUSSR, string message)
  {
  }

  public void UpdateDisplay(int currentPlayerID, 
    int countryDefIndex, 
    int rollResult)
  {
  }

  public void ReturnCard()
  {
  }

}
