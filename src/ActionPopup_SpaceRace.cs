/*
 * Drives the space race action popup. UpdateDisplay reads the acting player's space race state
 * from the native library through a pinned buffer, then uses it to set the buttons, the side
 * panels, the card shown, the roll outcome, the victory point banner and the track markers. A roll
 * result of zero gives the pre-roll view with Cancel and Roll; any other value gives a result view
 * with Check. Roll and Cancel send a caller-supplied card onward, and Check plays the stored
 * victory point animation and refreshes the HUD track. A card that the popup creates itself is
 * destroyed by ReturnCard, which runs through Reset and DismissPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

public class ActionPopup_SpaceRace : Popup_Base
{
	/// <summary>
	/// Markers for one track space: a piece for each superpower or for both sharing the space, plus
	/// per-side active-ability and ability-used markers. Any of these may be left unassigned and is
	/// then skipped.
	/// </summary>
	[System.Serializable]
	public struct SpaceRaceSpace
	{
		public GameObject USSR;
		public GameObject USA;
		public GameObject Both;
		public GameObject ActiveAbilityUSSR;
		public GameObject ActiveAbilityUSA;
		public GameObject AbilityUsedUSSR;
		public GameObject AbilityUsedUSA;
	}
	
	/// <summary>
	/// Byte size of the buffer that the native state query writes into and that the state struct is
	/// marshalled back from.
	/// </summary>
	public const int k_maxDataSize = 256;
	
	// Card locator.
	[SerializeField]
	private AnimationLocator m_cardLocator;

	// Standard space race track
	[SerializeField]
	private GameObject m_StandardTrack;
	/// <summary>
	/// Element i stands for track level i, because UpdateDisplay compares each index with the US
	/// and USSR levels.
	/// </summary>
	[SerializeField]
	private SpaceRaceSpace[] m_spaceRaceSpaces;
	
	// Alternate space race track
	[SerializeField]
	private GameObject m_AlternateTrack;
	/// <summary>
	/// Uses the same indexing as the standard track and is drawn only under the alternate space
	/// race flag. The history step writes index 4, so this array needs at least five entries
	/// whenever that flag can be set.
	/// </summary>
	[SerializeField]
	private SpaceRaceSpace[] m_AlternateSpaceRaceSpaces;

	// Victory Points display
	[SerializeField]
	private GameObject m_Result_VP_Display;
	[SerializeField]
	private GameObject m_Result_VP_Display_USSR;
	[SerializeField]
	private Text m_Result_VP_Text_USSR;
	[SerializeField]
	private GameObject m_Result_VP_Display_USA;
	[SerializeField]
	private Text m_Result_VP_Text_USA;

	// Die roll display
	[SerializeField]
	private GameObject m_Results_DieRoll;
	[SerializeField]
	private GameObject m_Results_DieRoll_Message;
	[SerializeField]
	private Text m_Results_DieRoll_MessageText;
	[SerializeField]
	private GameObject m_Results_DieRoll_DieDisplay;
	/// <summary>
	/// Indexed by die face minus one, so a roll of 1 uses element 0. Only faces 1 to 6 are ever
	/// looked up.
	/// </summary>
	[SerializeField]
	private Sprite[] m_dieSprites;
	/// <summary>
	/// Die tint when the US rolled; m_colorRed is used when the USSR rolled.
	/// </summary>
	[SerializeField]
	private Color m_colorBlue;
	[SerializeField]
	private Color m_colorRed;

	/// <summary>
	/// Shown in place of the die whenever the roll result is 7 or more.
	/// </summary>
	[SerializeField]
	private GameObject m_Results_AutoSuccess;
	
	// USSR and USA displays
	[SerializeField]
	private GameObject m_USSR_Display;
	
	[SerializeField]
	private GameObject m_USA_Display;

	// Cancel button
	[SerializeField]
	private GameObject m_ActionButton_Cancel;
	
	// Check button
	[SerializeField]
	private GameObject m_ActionButton_Check;

	// Roll button
	[SerializeField]
	private GameObject m_ActionButton_Roll;

	// Defcon warning button
	[SerializeField]
	private GameObject m_ActionButton_DefconWarning;

	/// <summary>
	/// Temporary card that UpdateDisplay creates when the caller passes none. The popup owns it,
	/// and ReturnCard destroys it.
	/// </summary>
	private TwilightCard m_ownedCard;
	/// <summary>
	/// Card supplied by the caller and animated into the popup. Roll or Cancel moves it onward once
	/// and then clears it.
	/// </summary>
	private TwilightCard m_animateCard;
	
	/// <summary>
	/// Points that Check will animate, where zero means none. The value is stored positive and only
	/// negated for the USSR when Check is pressed.
	/// </summary>
	private int m_ResultVictoryPoints;
	private bool m_bResultVPForUSA;
	

	public override void ActivatePopup()
	{
		this.gameObject.SetActive(true);
	}

	public override void DismissPopup()
	{
		// Buttons are hidden and any temporary card and pending points are dropped before
		// deactivating, so nothing stale remains for the next UpdateDisplay.
		HidePopupButtons();
		Reset();

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Flags are tested in a fixed order and each one only hides or shows buttons. A force flag set
	/// together with a hiding flag therefore wins: NoRoll with ForceContinue hides Roll and then
	/// shows it again. NoButtons hides only Cancel here, and every other branch also hides the
	/// Defcon warning.
	/// </summary>
	public override void HandleTutorialFlags(uint tutorialFlags)
	{
		// No buttons;
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoButtons) != 0)
		{
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(false);
			}
		}

		// No roll;
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoRoll) != 0)
		{
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(false);
			}

			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}
		}

		// No check;
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoContinue) != 0)
		{
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(false);
			}

			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}
		}

		// Continue;
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_ForceContinue) != 0)
		{
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(true);
			}

			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}
		}

		// Continue;
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_ForceOK) != 0)
		{
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(true);
			}

			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each button is optional, so unassigned ones are skipped.
	/// </summary>
	public void HidePopupButtons()
	{
		// Cancel button
		if (m_ActionButton_Cancel != null)
		{
			m_ActionButton_Cancel.SetActive(false);
		}
		
		// Check button
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}

		// Roll button
		if (m_ActionButton_Roll != null)
		{
			m_ActionButton_Roll.SetActive(false);
		}
			
		// Defcon warning button
		if (m_ActionButton_DefconWarning != null)
		{
			m_ActionButton_DefconWarning.SetActive(false);
		}
	}
	
	/// <summary>
	/// When true (result view), only Check is shown. When false (pending attempt), Cancel and Roll
	/// are shown. The Defcon warning is hidden in both cases.
	/// </summary>
	public void ShowPopupButtons(bool bIsResult)
	{
		if (bIsResult)
		{
			// Check button
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(true);
			}
			
			// Cancel button
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(false);
			}

			// Roll button
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(false);
			}
			
			// Defcon warning button
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}			
		}
		else
		{
			// Cancel button
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(true);
			}

			// Roll button
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(true);
			}

			// Defcon warning button
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}

			// Check button
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Undoes the play: the card's definition index is popped from the game world's resolving list
	/// before the card animates back to the local hand tray. The Cancel hint is then selected and
	/// the popup closed.
	/// </summary>
	public override void OnActionButtonCancel()
	{
		if (m_animateCard != null)
		{
			// Remove card from resolving list
			TwilightCard _card = m_animateCard.GetComponent<TwilightCard>();
			// The definition index is cast straight to ECard for PopResolveCard.
			int _ecard = _card.DefinitionIndex;
			
			GameObject _gameObject = GameObject.Find("/TwilightStruggle");
			TwilightStruggle _tsScript = _gameObject.GetComponent<TwilightStruggle>();
			_tsScript.m_GameWorld.PopResolveCard((ECard)_ecard);
			
			// Move card back to player hand
			AnimationLocator _handTray = _tsScript.m_LocalPlayerHandTray;
			if (_handTray != null)
			{
				AnimateObject _animateObject = m_animateCard.GetComponent<AnimateObject>();
				if (_animateObject != null)
				{
					AnimationManager _animationManager = _animateObject.GetAnimationManager();
					if (_animationManager != null)
					{
						_animationManager.StartAnimationToLocator(_animateObject, _handTray);
					}
				}
			}
			
			// Cleared so that a second press finds no card and does not pop or move it again.
			m_animateCard = null;
		}
		
		// The hint option is selected only while it is currently selectable.
		if (GameOptions.IsSelectableHint((ushort)eHintID.Select_Action_SpaceRaceCancel))
		{
			GameOptions.SelectOptionByHint((ushort)eHintID.Select_Action_SpaceRaceCancel);
		}			

		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public override void OnActionButtonCheck()
	{
		// Start the victory point anim if there was a winner
		if (m_ResultVictoryPoints != 0)
		{
			TwilightStruggle _twilightScript = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
			if (_twilightScript != null)
			{
				if (m_bResultVPForUSA)
				{
					_twilightScript.StartAnimationVictoryPoints(m_ResultVictoryPoints, m_Result_VP_Display_USA);
				}
				else
				{
					// Points are passed positive for the US and negated for the USSR. For example,
					// 2 USSR points become -2, with the USSR display as the source.
					_twilightScript.StartAnimationVictoryPoints(-m_ResultVictoryPoints, m_Result_VP_Display_USSR);
				}
			}
			// Cleared so a repeated Check cannot replay the animation.
			m_ResultVictoryPoints = 0;
			m_bResultVPForUSA = false;
		}

		m_PopupManager.SetPopup(EPopups.NONE);

		// Ensure that the space race track on the HUD is updated
		GameObject _HUDObject = GameObject.Find("/uGui_HUD/HUD_Upper/SpaceRace");
		HUD_SpaceRaceTrack _spaceRaceScript = _HUDObject.GetComponent<HUD_SpaceRaceTrack>();
		_spaceRaceScript.SetNeedsUpdate();
	}

	/// <summary>
	/// Moves the caller's card to the resolving cards tray, selects the space race hint option and
	/// closes the popup. Unlike Cancel, it leaves the card in the resolving list.
	/// </summary>
	public override void OnActionButtonRoll()
	{
		if (m_animateCard != null)
		{
			GameObject _gameObject = GameObject.Find("/TwilightStruggle");
			TwilightStruggle _tsScript = _gameObject.GetComponent<TwilightStruggle>();
			AnimationLocator _handTray = _tsScript.m_ResolvingCardsTray;
			if (_handTray != null)
			{
				AnimateObject _animateObject = m_animateCard.GetComponent<AnimateObject>();
				if (_animateObject != null)
				{
					AnimationManager _animationManager = _animateObject.GetAnimationManager();
					if (_animationManager != null)
					{
						_animationManager.StartAnimationToLocator(_animateObject, _handTray);
					}
				}
			}
			
			m_animateCard = null;
		}
		
		if (GameOptions.IsSelectableHint((ushort)eHintID.Select_Action_SpaceRace))
		{
			GameOptions.SelectOptionByHint((ushort)eHintID.Select_Action_SpaceRace);
		}	

		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public void Reset()
	{
		// Only the popup's own temporary card is destroyed here; a caller-supplied card is just
		// forgotten.
		ReturnCard();
		
		m_animateCard = null;
		
		m_ResultVictoryPoints = 0;
		m_bResultVPForUSA = false;
	}
	
	/// <summary>
	/// For a roll of 1 to 6, the die takes the acting side's tint and sprite: a US roll of 3 turns
	/// blue and uses sprite index 2. Other values leave the previous sprite and colour visible. The
	/// message panel appears only for non-empty text, and message must not be null because its
	/// Length is read.
	/// </summary>
	public void DisplaySingle(int dieResult, bool bIsUSA, string message)
	{
		// Die display
		if (m_Results_DieRoll_DieDisplay != null)
		{
			m_Results_DieRoll_DieDisplay.SetActive(true);

			if ((dieResult > 0) && (dieResult < 7))
			{
				// update the color of the die
				Image _image = m_Results_DieRoll_DieDisplay.GetComponent<Image>();
				_image.color = (bIsUSA ? m_colorBlue : m_colorRed);
				_image.sprite = m_dieSprites[dieResult - 1];
			}
		}
		if (m_Results_DieRoll_Message != null)
		{
			m_Results_DieRoll_Message.SetActive(message.Length > 0);
		}
		if (m_Results_DieRoll_MessageText != null)
		{
			m_Results_DieRoll_MessageText.text = message;
		}
	}

	/// <summary>
	/// Run this before showing the popup; it also refills the state that Check and Roll rely on.
	/// The steps in order are: reset points, set buttons, read state, play sound, pick side, place
	/// card, resolve outcome, draw track, free the handle.
	/// </summary>
	public void UpdateDisplay(int currentPlayerID, int playedCardNumber, TwilightCard animateCard, int rollResult)
	{
		// Cleared first so that a pending or failed view leaves nothing for Check to animate.
		m_ResultVictoryPoints = 0;
		m_bResultVPForUSA = false;

		TwilightStruggle _twilightScript = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
		if (rollResult == 0)
		{
			ShowPopupButtons(false);
		}
		else
		{
			ShowPopupButtons(true);
		}
		
		// get the game state
		byte[] byteData_0    = new byte[k_maxDataSize];
		// Pinned so the native call can write into the managed array at a fixed address. The
		// handle is freed at the end of this method, after the last read.
		GCHandle pinnedArray = GCHandle.Alloc(byteData_0, GCHandleType.Pinned);
		System.IntPtr pointer = pinnedArray.AddrOfPinnedObject();
		TwilightLib.GetGamePlayerSpaceRaceState(currentPlayerID, pointer, k_maxDataSize);		
		// The struct is copied out of the buffer here, so later code reads _spaceRaceState and not
		// the pointer.
		GamePlayerSpaceRaceState _spaceRaceState = (GamePlayerSpaceRaceState)Marshal.PtrToStructure(pointer, typeof(GamePlayerSpaceRaceState));

		// The sound plays for every pending view, but for a result only when the acting player is
		// not the local superpower.
		if ((rollResult == 0) || (_twilightScript.m_GameWorld.GetSuperpowerFromPlayerID(_spaceRaceState.space_race_player_index) != GameWorld.m_LocalPlayerSuperpower))
		{
			_twilightScript.m_musicHandler.PlaySoundEffect(SoundEffects.SpaceRace);
		}

		// The side comes from the acting player index in the state, not from currentPlayerID.
		bool bIsUSAPlaying = (_twilightScript.m_GameWorld.GetSuperpowerFromPlayerID(_spaceRaceState.space_race_player_index) == EPlayer.US);
		// colorize buttons
		Colorize(bIsUSAPlaying);

		// USSR and USA displays
		// show correct panel
		if (m_USSR_Display != null)
		{
			m_USSR_Display.SetActive(!bIsUSAPlaying);
		}
		
		if (m_USA_Display != null)
		{
			m_USA_Display.SetActive(bIsUSAPlaying);
		}
		
		
		// A caller-supplied card is animated to the locator. Otherwise a temporary card is created
		// and placed directly.
		if (animateCard != null)
		{
			m_animateCard = animateCard;
			if (m_cardLocator != null)
			{
				AnimateObject _animObj = m_animateCard.GetComponent<AnimateObject>();
				if (_animObj != null)
				{
					AnimationManager _animationManager = _animObj.GetAnimationManager();
					if (_animationManager != null)
					{
						// The locator is given the card's animation manager before the animation
						// toward it starts.
						m_cardLocator.SetAnimationManager(_animationManager);
						_animationManager.StartAnimationToLocator(_animObj, m_cardLocator);
					}
				}
			}
		}
		else
		{
			TwilightCardManager _cardManager = _twilightScript.gameObject.GetComponent<TwilightCardManager>();
			// The temporary card id is the played card number offset by DOCUMENT_CARD_ID_RANGE.
			GameObject _tempCard = _cardManager.CreateTemporaryCard(TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE + playedCardNumber);
			m_ownedCard = _tempCard.GetComponent<TwilightCard>();
			if (m_ownedCard != null)
			{
				m_ownedCard.MakeFacedown(false);
			}
			if (m_cardLocator != null)
			{
				m_cardLocator.PlaceAnimateObject(_tempCard.GetComponent<AnimateObject>(), true, false, false);
			}
			_tempCard.SetActive(true);
		}


		// Get the USA and USSR levels
		int _US_level, _USSR_level;
		// The state reports the acting side's level as current and the other side's as opponent;
		// this block maps them onto US and USSR.
		if (bIsUSAPlaying)
		{
			_US_level = _spaceRaceState.space_race_current_level;
			_USSR_level = _spaceRaceState.space_race_opponent_level;
		}
		else
		{
			_USSR_level = _spaceRaceState.space_race_current_level;
			_US_level = _spaceRaceState.space_race_opponent_level;
		}

		// if the board is to be updated
		if (rollResult != 0)
		{
			// The attempt was successful if the rollresult is less or equal to the roll required, or if the roll required
			// is 7
			bool bSuccesful = (rollResult <= _spaceRaceState.space_race_required_roll) || (rollResult >= 7);
			
			// Victory points earned on success
			if (bSuccesful && (_spaceRaceState.space_race_advance_victory_points != 0))
			{
				// Points are recorded only on success with a nonzero award. For example, with a
				// required roll of 3, a roll of 2 and 2 points, the acting side gets 2 points and
				// its banner shows "2". A roll of 4 fails and hides the banner.
				m_ResultVictoryPoints = _spaceRaceState.space_race_advance_victory_points;
				m_bResultVPForUSA = bIsUSAPlaying;
				
				if (m_Result_VP_Display != null)
				{
					m_Result_VP_Display.SetActive(true);
				}
				if (bIsUSAPlaying)
				{
					// hide ussr
					if (m_Result_VP_Display_USSR != null)
					{
						m_Result_VP_Display_USSR.SetActive(false);
					}
					
					// show USA
					if (m_Result_VP_Display_USA != null)
					{
						m_Result_VP_Display_USA.SetActive(true);
					}
					if (m_Result_VP_Text_USA != null)
					{
						m_Result_VP_Text_USA.text = _spaceRaceState.space_race_advance_victory_points.ToString();
					}
				}
				else
				{
					// hide usa
					if (m_Result_VP_Display_USA != null)
					{
						m_Result_VP_Display_USA.SetActive(false);
					}
					
					// show ussr
					if (m_Result_VP_Display_USSR != null)
					{
						m_Result_VP_Display_USSR.SetActive(true);
					}
					if (m_Result_VP_Text_USSR != null)
					{
						m_Result_VP_Text_USSR.text = _spaceRaceState.space_race_advance_victory_points.ToString();
					}
				}
			}
			else
			{
				if (m_Result_VP_Display != null)
				{
					m_Result_VP_Display.SetActive(false);
				}
			}

			// Die result
			if (rollResult >= 7) // Can no longer fail.
			{
				// Advance level on automatic success
				if (bIsUSAPlaying)
				{
					// On an automatic success (7 or more), the acting side moves to the next level
					// and the auto-success panel replaces the die. No success or failure sound
					// plays here.
					_US_level = _spaceRaceState.space_race_next_level;
				}
				else
				{
					_USSR_level = _spaceRaceState.space_race_next_level;
				}
				if (m_Results_DieRoll != null)
				{
					m_Results_DieRoll.SetActive(false);
				}
				if (m_Results_AutoSuccess != null)
				{
					m_Results_AutoSuccess.SetActive(true);
				}
			}
			else
			{
				if (m_Results_AutoSuccess != null)
				{
					m_Results_AutoSuccess.SetActive(false);
				}
				if (m_Results_DieRoll != null)
				{
					m_Results_DieRoll.SetActive(true);
				}

				string _szCaption;
				if (bSuccesful)
				{
					_twilightScript.m_musicHandler.PlaySoundEffect(SoundEffects.DieRollSuccess);
					_szCaption = "SUCCESS!";
					
					// Advance level on successful space race attempt
					if (bIsUSAPlaying)
					{
						// Raising the local level here makes the track drawn below show the new
						// position rather than the old one.
						_US_level = _spaceRaceState.space_race_next_level;
					}
					else
					{
						_USSR_level = _spaceRaceState.space_race_next_level;
					}
				}
				else
				{
					_twilightScript.m_musicHandler.PlaySoundEffect(SoundEffects.DieRollFailure);
					_szCaption = "FAILURE...";
				}
				
				// Automatic successes never reach this call, so the die only ever sees values
				// below 7.
				DisplaySingle(rollResult, bIsUSAPlaying, _szCaption);
			}
		}
		else
		{
			// The pending view hides all three result panels.
			if (m_Result_VP_Display != null)
			{
				m_Result_VP_Display.SetActive(false);
			}
			if (m_Results_DieRoll != null)
			{
				m_Results_DieRoll.SetActive(false);
			}
			if (m_Results_AutoSuccess != null)
			{
				m_Results_AutoSuccess.SetActive(false);
			}
		}


		// Update the tracking display
		// which track to show
		bool bShowAlternate = ((_twilightScript.m_GameWorld.m_GameParameters.additionalCardFlags & (uint)EAdditionalCardFlags.CardFlag_AlternateSpaceRace) != 0);
		// The alternate track is chosen by a game parameter flag, and only one of the two tracks
		// is active at a time.
		if (bShowAlternate)
		{
			if (m_StandardTrack != null)
			{
				m_StandardTrack.SetActive(false);
			}
			if (m_AlternateTrack != null)
			{
				m_AlternateTrack.SetActive(true);
			}
			
			// history
			bool[] USSR_AbilityUsedHistory = new bool[m_AlternateSpaceRaceSpaces.Length];
			bool[] USA_AbilityUsedHistory = new bool[m_AlternateSpaceRaceSpaces.Length];
			// history list of which level did what
			for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; ++i)
			{
				USSR_AbilityUsedHistory[i] = false;
				USA_AbilityUsedHistory[i] = false;
			}

			// reroll specifically targets level 4
			if (bIsUSAPlaying)
			{
				// Only the leader's level-4 used-ability marker can light, and only when the
				// leader is at 4 or above while the other side is below 4. Player fields belong to
				// the acting side and opponent fields to the other. For example, if the US is
				// acting with USSR at 5 and US at 3, the USSR marker at index 4 follows
				// opponent_used_coup_reroll.
				if (_USSR_level > _US_level)
				{
					if ((_USSR_level >= 4) && (_US_level < 4))
					{
						USSR_AbilityUsedHistory[4] = (_spaceRaceState.opponent_used_coup_reroll != 0);
					}
				}
				else if (_US_level > _USSR_level)
				{
					if ((_US_level >= 4) && (_USSR_level < 4))
					{
						USA_AbilityUsedHistory[4] = (_spaceRaceState.player_used_coup_reroll != 0);
					}
				}
			}
			else
			{
				if (_USSR_level > _US_level)
				{
					if ((_USSR_level >= 4) && (_US_level < 4))
					{
						USSR_AbilityUsedHistory[4] = (_spaceRaceState.player_used_coup_reroll != 0);
					}
				}
				else if (_US_level > _USSR_level)
				{
					if ((_US_level >= 4) && (_USSR_level < 4))
					{
						USA_AbilityUsedHistory[4] = (_spaceRaceState.opponent_used_coup_reroll != 0);
					}
				}
			}

			for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; ++i)
			{
				if (m_AlternateSpaceRaceSpaces[i].Both != null)
				{
					// Both lights where the levels are equal, and each single-side piece lights
					// only when that side is alone there. With both sides at level 2, only Both at
					// index 2 is lit.
					m_AlternateSpaceRaceSpaces[i].Both.SetActive((i == _USSR_level) && (i == _US_level));
				}
				if (m_AlternateSpaceRaceSpaces[i].USA != null)
				{
					m_AlternateSpaceRaceSpaces[i].USA.SetActive((i == _US_level) && (i != _USSR_level));
				}
				if (m_AlternateSpaceRaceSpaces[i].USSR != null)
				{
					m_AlternateSpaceRaceSpaces[i].USSR.SetActive((i == _USSR_level) && (i != _US_level));
				}
				
				// active ability;
				if (m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR != null)
				{
					// Ability markers span from just above the trailing side's level up to the
					// leader's level. With USSR at 4 and US at 1, the USSR markers at indices 2, 3
					// and 4 light, and none light for the US.
					m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR.SetActive((i <= _USSR_level) && (i > _US_level));
				}
				if (m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA != null)
				{
					m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA.SetActive((i <= _US_level) && (i > _USSR_level));
				}
				
				// history;
				if (m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR != null)
				{
					m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR.SetActive(USSR_AbilityUsedHistory[i]);
				}
				if (m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA != null)
				{
					m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA.SetActive(USA_AbilityUsedHistory[i]);
				}
			}
		}
		else
		{
			if (m_AlternateTrack != null)
			{
				m_AlternateTrack.SetActive(false);
			}
			if (m_StandardTrack != null)
			{
				m_StandardTrack.SetActive(true);
			}
			
			for (int i = 0; i < m_spaceRaceSpaces.Length; ++i)
			{
				if (m_spaceRaceSpaces[i].Both != null)
				{
					m_spaceRaceSpaces[i].Both.SetActive((i == _USSR_level) && (i == _US_level));
				}
				if (m_spaceRaceSpaces[i].USA != null)
				{
					m_spaceRaceSpaces[i].USA.SetActive((i == _US_level) && (i != _USSR_level));
				}
				if (m_spaceRaceSpaces[i].USSR != null)
				{
					m_spaceRaceSpaces[i].USSR.SetActive((i == _USSR_level) && (i != _US_level));
				}

				// ability;
				if (m_spaceRaceSpaces[i].ActiveAbilityUSSR != null)
				{
					m_spaceRaceSpaces[i].ActiveAbilityUSSR.SetActive((i <= _USSR_level) && (i > _US_level));
				}
				if (m_spaceRaceSpaces[i].ActiveAbilityUSA != null)
				{
					m_spaceRaceSpaces[i].ActiveAbilityUSA.SetActive((i <= _US_level) && (i > _USSR_level));
				}
				
				// history
				if (m_spaceRaceSpaces[i].AbilityUsedUSSR != null)
				{
					// The standard track always hides the ability-used markers.
					m_spaceRaceSpaces[i].AbilityUsedUSSR.SetActive(false);
				}
				if (m_spaceRaceSpaces[i].AbilityUsedUSA != null)
				{
					m_spaceRaceSpaces[i].AbilityUsedUSA.SetActive(false);
				}
			}
		}
		// Released after the last use of the pointer; _spaceRaceState is a managed copy and does
		// not depend on the buffer.
		pinnedArray.Free();
	}
	
	public void ReturnCard()
	{
		if (m_ownedCard != null)
		{
			// DestroyImmediate removes the card at once instead of at the end of the frame. The
			// field is then cleared so that a repeated call does nothing.
			DestroyImmediate(m_ownedCard.gameObject);
			m_ownedCard = null;
		}
	}
}
