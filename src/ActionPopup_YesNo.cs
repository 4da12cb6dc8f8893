/*
 * Shows a chosen card beside a set of option buttons, and the player picks one of them. The same
 * popup can also show a two-dice result. Each UpdateDisplay method plays a sound and builds the
 * card with SetUpCard. It then turns the extra buttons on or off and fills either the six small
 * buttons or the large ones. Each button stores either a selection hint or the index of an entry
 * in GameOptions, and the button handlers pass that value back to GameOptions. SetActive drives
 * the animator in both directions, and LateUpdate turns the object off once a closing animation
 * has finished.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System;

//This popup is the popup for making a Yes/No decision
public class ActionPopup_YesNo : Popup_Base
{
  /// <summary>
  /// Per-button data used by OnButtonPressed and OnButtonPressedLarge. When m_bUseIndex is true,
  /// m_hintIndex is a position in GameOptions.m_GameOption. Otherwise m_hint is a SelectionHint
  /// value matched by SelectionHint.
  /// </summary>
  [System.Serializable]
  public struct YesNoButton
  {
    public GameObject m_base;
    public Text m_text;
    public ushort m_hint;
    public int m_hintIndex;
    public bool m_bUseIndex;
  };

  public AnimationLocator m_cardLocator;

  // GUI text for display
  public Text m_titleText;
  public Text m_descText;
  public Text m_rightText;

  /// <summary>
  /// Small option buttons. UpdateDisplayResult and the CHERNOBYL case index the first six directly,
  /// so at least six must be assigned.
  /// </summary>
  public YesNoButton[]        m_buttons;
  /// <summary>
  /// Large option buttons. The two-button layout and UpdateDisplayResult use indices 0 and 1, so at
  /// least two must exist.
  /// </summary>
  public YesNoButton[]        m_buttonsLarge;

  public GameObject           m_scrollbar; //< scrollbar for the extra buttons

  public GameObject           m_USSR_Display;
  public GameObject           m_USA_Display;

  public Animator             m_animator;

  //< Extra buttons
  public GameObject           m_checkButton;
  public GameObject           m_cancelButton;
  public GameObject           m_rollButton;
  public GameObject           m_hideButton;   
  public GameObject           m_buttonSpacer;

  public Image[]              m_buttonImages;
  public Sprite[]             m_buttonThemeSprites;

  //< Dice-roll
  public GameObject m_diceRollGroup;
  public GameObject m_blueDie;
  public GameObject m_redDie;
  public GameObject m_centerDie;
  public Color      m_colorBlue;
  public Color      m_colorRed;
  /// <summary>
  /// Die faces in order: die value n uses element n-1, so six sprites are expected.
  /// </summary>
  public Sprite[]   m_dieSprites;
  public GameObject m_dieMessageObj;
  public Text       m_dieMessage;
  public Text       m_leftDieModifier;
  public Text       m_rightDieModifier;
  public Text       m_leftDieFinal;
  public Text       m_rightDieFinal;

  /// <summary>
  /// Temporary card built by SetUpCard. It is destroyed by ReturnCard when the popup closes.
  /// </summary>
  private GameObject  m_playedCard;
  /// <summary>
  /// Mirrors the animator's IsHidden flag so that GetIsHidden can report it without querying the
  /// animator.
  /// </summary>
  private bool        m_bIsHidden;
  
  public override void ActivatePopup()
  {
    SetActive(true);
  }
   
  public override void DismissPopup()
  {
    SetActive(false);

  }
  
  //< Special things that happens when the cancel or check buttons are pressed
  public override void OnActionButtonCancel()
  {
    m_PopupManager.SetPopup(EPopups.NONE);
  }
  public override void OnActionButtonCheck()
  {
    m_PopupManager.SetPopup(EPopups.NONE);
  }

  //< called during the popup animation.  Used to check if the popup is done
  public void LateUpdate()
  {
    // not playing an animation
    if(!m_animator.GetBool("IsOpen"))
    {
      // The object is only deactivated when it is closed, no transition is flagged and layer 0 has
      // played past its end (normalized time above 1). This lets the closing animation finish
      // before the object disappears.
      if(!m_animator.GetBool("InTrans"))
      {
        // the animation is done
        if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
          gameObject.SetActive(false);
      }
    }
  }

  // necessary for longer options that are displayed in dynamic text
  private string WordWrapOptionText(string option_textA)
  {
    string result = option_textA;
    int sum = result.Length;
    
    if(sum >15)
    {
      // insert "\n" chars in place of the spaces
      int counter = 15;
      while(counter < sum)
      {
        if(result[counter] == ' ')
        {
          result = result.Remove(counter, 1);
          result = result.Insert(counter, "\n");
          counter += 15;
        }
        else 
          counter++;
      }
    }
    return result;
  }


  /// <summary>
  /// Shows the blue (US) and red (USSR) dice and hides the centre die. A value outside 1..6 leaves
  /// that die's previous sprite unchanged. For example, dieResultUS 4 selects m_dieSprites[3]. An
  /// empty message hides the message object.
  /// </summary>
  public void DisplayDouble(int dieResultUS, int dieResultUSSR, string message)
  {
    m_diceRollGroup.SetActive(true);
    m_blueDie.SetActive(true);
    m_redDie.SetActive(true);
    m_centerDie.SetActive(false);

    if(dieResultUS > 0 && dieResultUS < 7)
    {
      Image blueImage = m_blueDie.GetComponent<Image>();
      blueImage.sprite = m_dieSprites[dieResultUS-1];
    }
    if(dieResultUSSR > 0 && dieResultUSSR < 7)
    {
      Image redImage = m_redDie.GetComponent<Image>();
      redImage.sprite = m_dieSprites[dieResultUSSR-1];
    }
    
    if(message.Length > 0)
    {
      m_dieMessageObj.SetActive(true);
      m_dieMessage.text = message;
    }
    else
    {
      m_dieMessageObj.SetActive(false);
    }
  }
  
  //< Interface for enabling/disabling the popup
  public void SetActive(bool bActive)
  {
    // Opening or closing always clears the hidden state first. A popup that was hidden therefore
    // comes back unhidden.
    HidePopup(false);
    if(!bActive)
    {
      // need to do a reset if closing
      Reset();
    }

    // The object is switched on even when closing, because the close animation must play.
    // LateUpdate turns it off afterwards.
    gameObject.SetActive(true);

    //set the popup animation
    m_animator.SetBool("IsOpen", bActive);
    m_animator.SetTrigger("InTrans");

    if (m_buttonSpacer != null && !bActive)
    {
      m_buttonSpacer.SetActive(bActive);
    }
  }

  //< reset card display
  public void Reset()
  {
    ReturnCard(false); 
  }

  /// <summary>
  /// Writes the hidden state to the animator and the local flag together, and shows the spacer only
  /// while hidden.
  /// </summary>
  private void HidePopup(bool bIsHidden)
  {
    m_animator.SetBool("IsHidden", bIsHidden);
    m_bIsHidden = bIsHidden;
    if (m_buttonSpacer != null)
    {
      m_buttonSpacer.SetActive(bIsHidden);
    }
  }
  /// <summary>
  /// The popup manager must accept the hide or restore. If it returns false, the local state and
  /// the animator are left as they were.
  /// </summary>
  public void SetHideValue(bool bIsHidden)
  {
    if(bIsHidden)
    {
      if(!m_PopupManager.HideActivePopup(this))
        return;
    }
    else
    {
      if(!m_PopupManager.RestoreHiddenPopup(this))
        return;
    }

    HidePopup(bIsHidden);
  }
  public override bool GetIsHidden()
  {
    return m_bIsHidden;
  }

  /// <summary>
  /// Shows the outcome of a die-roll card. Only the check and hide buttons stay usable, and every
  /// option button is turned off. Each side's final value is its roll plus its modifier. The higher
  /// final value wins, and equal values are a tie.
  /// </summary>
  public void UpdateDisplayResult(int cardID, int roll_USSR, int modify_USSR, int roll_USA, int modify_USA)
  {
    TwilightStruggle gameMain = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
    gameMain.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);

    // disable check/cancel buttons
    m_rollButton.SetActive(false);
    m_cancelButton.SetActive(false);
    m_checkButton.SetActive(true);
    m_hideButton.SetActive(true);
    if (m_buttonSpacer != null)
    {
      m_buttonSpacer.SetActive(false);
    }
    
    //set card
    SetUpCard(cardID);

    m_buttonsLarge[0].m_base.SetActive(false);
    m_buttonsLarge[1].m_base.SetActive(false);
 
    //set right text to show options
    m_rightText.text = "RESULT";
    
    // disable the other buttons
    for (int i=0;i<6;i++)
    {
      m_buttons[i].m_base.SetActive(false);
    }
    m_scrollbar.SetActive(false);
    
    // A non-negative modifier gets an explicit plus sign. For example, 0 shows "+0", 2 shows "+2"
    // and -1 shows "-1".
    m_leftDieModifier.text = ((modify_USA>=0)?"+":"") + modify_USA.ToString();
    m_rightDieModifier.text = ((modify_USSR>=0)?"+":"") + modify_USSR.ToString();
    // Final values are shown unclamped. For example, USA roll 5 with modifier -1 displays 4.
    m_leftDieFinal.text = (roll_USA + modify_USA).ToString();
    m_rightDieFinal.text = (roll_USSR + modify_USSR).ToString();
    
    // risk case
    switch ((ECard)cardID)
    {
    //< OLYMPIC GAMES
    case ECard.OLYMPICGAMES:
      if(roll_USSR+modify_USSR > roll_USA + modify_USA)
      {
        DisplayDouble(roll_USA, roll_USSR, "USSR Wins!");
        m_descText.text = "USSR Gains 2 VP";
      }
      else if(roll_USSR+modify_USSR < roll_USA + modify_USA)
      { 
        DisplayDouble(roll_USA, roll_USSR, "USA Wins!");
        m_descText.text = "USA Gains 2 VP";
      }
      else
      {
        DisplayDouble(roll_USA, roll_USSR, "Tie");
        m_descText.text = "Olympics end in a Draw";
      }
      break;
 
    //< SUMMIT
    case ECard.SUMMIT:
      if(roll_USSR+modify_USSR > roll_USA + modify_USA)
      {
        //show funky dice
        DisplayDouble(roll_USA, roll_USSR, "USSR Wins!");
        m_descText.text = "USSR Gains 2 VP";
      }
      else if(roll_USSR+modify_USSR < roll_USA + modify_USA)
      {
        DisplayDouble(roll_USA, roll_USSR, "USA Wins!");
        m_descText.text = "USA Gains 2 VP";
      }
      else
      {
        DisplayDouble(roll_USA, roll_USSR, "Tie");
        m_descText.text = "Summit ends without incident";
      }
      break;
    }
  }
  /// <summary>
  /// Builds the choice screen for a card ID by switching on that card's buttons. IDs not handled by
  /// the switch still show the card and the OPTIONS label but change no buttons.
  /// </summary>
  public void UpdateDisplayDecision(int cardID)
  {
    // disable check/cancel buttons
    m_rollButton.SetActive(false);
    m_cancelButton.SetActive(false);
    m_checkButton.SetActive(false);
    m_hideButton.SetActive(true);

    if (m_buttonSpacer != null)
    {
      m_buttonSpacer.SetActive(false);
    }
    TwilightStruggle gameMain = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
    gameMain.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);
    
    //set card
    SetUpCard(cardID);
    
    //set right text to show options
    m_rightText.text = "OPTIONS";
    
    switch ((ECard)cardID)
    {
      //< OLYMPIC GAMES
    case ECard.OLYMPICGAMES:
    {
      SetTwoButtonInterface(SelectionHint.YES, "Participate", SelectionHint.NO, "Boycott");
      m_descText.text = "Participate in Olympic Games?";
    }
      break;
      
      //< WARGAMES
    case ECard.WARGAMES:
    {
      SetTwoButtonInterface(SelectionHint.YES, "End the Game", SelectionHint.NO, "Keep Playing");
      
      m_descText.text = "Give your opponent 6 VP & end the game?";
    }
      break;
      
      //< CHERNOBYL
    case ECard.CHERNOBYL:
    {
      // CHERNOBYL uses the small, scrollable buttons with fixed region hints instead of the large
      // buttons. m_bUseIndex is cleared so that presses select by hint.
      for (int i=0;i<m_buttonsLarge.Length;i++)
        m_buttonsLarge[i].m_base.SetActive(false);
      
      for (int i=0;i<m_buttons.Length;i++)
      {
        m_buttons[i].m_base.SetActive(true);
        m_buttons[i].m_bUseIndex = false;
      }
      
      
      m_diceRollGroup.SetActive(false);
      
      m_buttons[0].m_text.text = "Africa";
      m_buttons[0].m_hint = SelectionHint.SELECT_REGION_AFRICA;
      
      m_buttons[1].m_text.text = "Asia";
      m_buttons[1].m_hint = SelectionHint.SELECT_REGION_ASIA;
      
      m_buttons[2].m_text.text = "Central America";
      m_buttons[2].m_hint = SelectionHint.SELECT_REGION_CENTRAL_AMERICA;
      
      m_buttons[3].m_text.text = "Europe";
      m_buttons[3].m_hint = SelectionHint.SELECT_REGION_EUROPE;
      
      m_buttons[4].m_text.text = "Middle East";
      m_buttons[4].m_hint = SelectionHint.SELECT_REGION_MIDDLE_EAST;
      
      m_buttons[5].m_text.text = "South America";
      m_buttons[5].m_hint = SelectionHint.SELECT_REGION_SOUTH_AMERICA;
      
      m_descText.text = "Select a Region";
      m_scrollbar.SetActive(true);
    }
      break;
      
      //< WARSAW PACT
    case ECard.WARSAWPACTFORMED:
    {
      SetChooseEffectInterface();
      m_descText.text = "Choose Effect:";
    }
      break;
      
      //< SOUTH AFRICAN UNREST
    case ECard.SOUTHAFRICANUNREST:
    {
      SetChooseEffectInterface();
      m_descText.text = "Choose Effect:";
    }
      break;
    }
  }
  
  public void UpdateDisplayUseAbility(TwilightCardInPlay cardInPlay)
  {
    // The instance ID is converted to the card ID used by UpdateDisplayDecision, because SetUpCard
    // adds DOCUMENT_CARD_ID_RANGE back when creating the card.
    int cardID = cardInPlay.GetSourceCard().GetCardInstanceID() - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;

    // disable check/cancel buttons
    m_rollButton.SetActive(false);
    // Here the cancel button is the only extra button, so the player can back out of using the
    // ability.
    m_cancelButton.SetActive(true);
    m_checkButton.SetActive(false);
    m_hideButton.SetActive(false);

    // set the spacer
    if (m_buttonSpacer != null)
    {
      m_buttonSpacer.SetActive(false);
    }

    TwilightStruggle gameMain = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
    gameMain.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);
    
    //set card
    SetUpCard(cardID);
    m_rightText.text = "OPTIONS";

    SetUseAbilityInterface(cardInPlay);   

    m_descText.text = "Use Ability:";
  }

  
  // button press delegates
  public void OnButtonPressed(int index)
  {
    // since combined with EPlay Playcard, reuse selection
    if (m_buttons[index].m_bUseIndex)
      GameOptions.SelectOption(m_buttons[index].m_hintIndex);
    else
      GameOptions.SelectOptionByHint(m_buttons[index].m_hint);
    
    m_PopupManager.SetPopup(EPopups.NONE);
  }
  
   public void OnButtonPressedLarge(int index)
  {
    // since combined with EPlay Playcard, reuse selection
    if (m_buttonsLarge[index].m_bUseIndex)
      GameOptions.SelectOption(m_buttonsLarge[index].m_hintIndex);
    else
      GameOptions.SelectOptionByHint(m_buttonsLarge[index].m_hint);
    
    m_PopupManager.SetPopup(EPopups.NONE);
  }
  
  
  /// <summary>
  /// Shows the display matching the local player's side (US or USSR). It creates a face-up
  /// temporary card and places it at the locator when one is set. The card name becomes the title,
  /// upper-cased, with stars removed and spacing added.
  /// </summary>
  private void SetUpCard(int cardID)
  {
    TwilightStruggle gameMain = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
    bool bIsUS = (gameMain.m_GameWorld.GetSuperpowerFromPlayerID(gameMain.GetLocalPlayerIndex()) == EPlayer.US);

    if (m_USSR_Display != null)
    {
      m_USSR_Display.SetActive(!bIsUS);
    }
    if (m_USA_Display != null)
    {
      m_USA_Display.SetActive(bIsUS);
    }
    
    //create the card
    TwilightCardManager cardManager = gameMain.gameObject.GetComponent<TwilightCardManager>();
    m_playedCard = cardManager.CreateTemporaryCard(TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE + cardID);
    
    TwilightCard card = m_playedCard.GetComponent<TwilightCard>();
    card.MakeFacedown(false);

    if (m_cardLocator != null)
    {
      m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);
    }
    
    m_playedCard.SetActive(true);
    
    
    string title = TwilightCardDefinitions.GetCardName(card.DefinitionIndex).ToUpper();
    string addedChar = " ";
    title = title.Replace("*", "");

    int titleLength = title.Length;
    // Each insertion goes after the next original letter. For example, "SUMMIT" becomes "S U M M I
    // T " with a trailing space: the last insert lands at the string's end.
    for(int i=0; i < titleLength; ++i)
    {
      title = title.Insert( i*2+1, addedChar);
    }

    m_titleText.text = title;
  }

  /// <summary>
  /// Fills large buttons in order with the options whose hint is CHOOSE_EFFECT, storing each
  /// option's position. If there are more matches than buttons, the extra matches are dropped. For
  /// example, matches at positions 2, 5 and 7 with two buttons give buttons for 2 and 5 only. Any
  /// remaining large buttons are hidden.
  /// </summary>
  private void SetChooseEffectInterface()
  {
    m_diceRollGroup.SetActive(false);
    int j = 0;
    for (int i=0; i<GameOptions.m_OptionCount && j<m_buttonsLarge.Length; i++)
    {
      ushort hint = GameOptions.m_GameOption[i].selectionHint;
      if (hint != SelectionHint.CHOOSE_EFFECT) 
        continue;
      
      string message = GameOptions.m_GameOption[i].optionText;
      
      m_buttonsLarge[j].m_base.SetActive(true);
      m_buttonsLarge[j].m_text.text = message;
      m_buttonsLarge[j].m_hintIndex = i;
      m_buttonsLarge[j++].m_bUseIndex = true;
    }
    for(;j<m_buttonsLarge.Length;j++)
    {
      m_buttonsLarge[j].m_base.SetActive(false);
       
    }

    for (int i=0;i<m_buttons.Length;i++)
      m_buttons[i].m_base.SetActive(false);
    
    m_scrollbar.SetActive(false);
  }
    
  /// <summary>
  /// The yes and no choices go to large buttons 0 and 1 and select by hint. All other large buttons
  /// and all small buttons are hidden.
  /// </summary>
  private void SetTwoButtonInterface(ushort yesHint, string yesString, ushort noHint, string noString)
  {
    m_diceRollGroup.SetActive(false);
    int index = 0;
        
    //set body
    m_buttonsLarge[index].m_base.SetActive(true);
    m_buttonsLarge[index].m_text.text = yesString;
    m_buttonsLarge[index].m_hint = yesHint;
    m_buttonsLarge[index++].m_bUseIndex = false;

    
    m_buttonsLarge[index].m_base.SetActive(true);
    m_buttonsLarge[index].m_text.text = noString;
    m_buttonsLarge[index].m_hint = noHint;
    m_buttonsLarge[index++].m_bUseIndex = false;

    for(;index<m_buttonsLarge.Length;index++)
    {
      m_buttonsLarge[index].m_base.SetActive(false);
    }
    
    for (int i=0;i<m_buttons.Length;i++)
      m_buttons[i].m_base.SetActive(false);
    
    m_scrollbar.SetActive(false);
  }
  
   
  /// <summary>
  /// Like SetChooseEffectInterface, but an option also has to be a USE_ABILITY option whose
  /// selection ID cardInPlay reports as one of its ability instances.
  /// </summary>
  private void SetUseAbilityInterface(TwilightCardInPlay cardInPlay)
  {
    m_diceRollGroup.SetActive(false);
    string message = " ";

    int index = 0;
    for (int i=0; i<GameOptions.m_OptionCount && index<m_buttonsLarge.Length; i++)
    {
      ushort selection = GameOptions.m_GameOption[i].selectionID;
      ushort hint = GameOptions.m_GameOption[i].selectionHint;
      if( hint != SelectionHint.USE_ABILITY)
        continue;
      
      if(!cardInPlay.IsAbilityInstance(selection))
        continue;
      
      message = GameOptions.m_GameOption[i].optionText;
      
      //set button
      m_buttonsLarge[index].m_base.SetActive(true);
      m_buttonsLarge[index].m_text.text = message;
      m_buttonsLarge[index].m_hintIndex = i;
      m_buttonsLarge[index++].m_bUseIndex = true;
    }

    for (;index<m_buttonsLarge.Length;index++)
    {
      m_buttonsLarge[index].m_base.SetActive(false);
    }
   
    for (int i=0;i<m_buttons.Length;i++)
    {
      m_buttons[i].m_base.SetActive(false);
    }
    
    m_scrollbar.SetActive(false);
  }
  
  /// <summary>
  /// Destroys the temporary card at once and clears the reference, so a later SetUpCard never sees
  /// a stale object. Calling it with no card has no effect.
  /// </summary>
  public void ReturnCard(bool bPlaceInResolve)
  {
    if (m_playedCard != null)
    {
      DestroyImmediate(m_playedCard);
    }
    
    m_playedCard = null;
    
  }
}
