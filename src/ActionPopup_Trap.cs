/*
 * Displays a trap popup for one player. UpdateDisplay gets the trap state in one of two ways: it
 * queries the native library when the roll is zero (a preview), or it reuses data saved by
 * StoreResult when the roll is nonzero. It then titles the popup with the spaced card name, spawns
 * temporary cards and shows either the die result or the skip options. SetActive drives the open
 * and close animation, and LateUpdate switches the object off once the closing animation has run
 * out. The temporary cards belong to this popup and are destroyed by ReturnCard, which Reset and
 * DismissPopup reach.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

public class ActionPopup_Trap : Popup_Base {
	/// <summary>
	/// Size of the pinned byte buffer handed to the native trap-state query; the same value is
	/// passed as the buffer length.
	/// </summary>
	public const int k_maxDataSize = 256;

	public AnimationLocator m_cardLocator;
	public AnimationLocator m_discardCardLocator;
	public GameObject m_USSR_Display;
	public GameObject m_USA_Display;
	public GameObject m_buttonSpacer;
	public GameObject m_ShowButton;
	public GameObject m_ShowButtonBase;
	public GameObject m_ShowButtonBaseShadow;

	public Animator m_animator;

	public Text m_titleText;

	public GameObject m_rightSideResult;
	public GameObject m_blueDie;
	public GameObject m_redDie;
	public GameObject m_centerDie;
	public Color m_colorBlue;
	public Color m_colorRed;
	public Sprite[] m_dieSprites;
	public GameObject m_dieMessageObj;
	public Text m_dieMessage;

	public GameObject m_skipButton;
	public GameObject m_skipDisplay;

	[SerializeField]
	GameObject m_ActionButton_Check = null;

	private GameObject m_playedCard;
	private GameObject m_discardCard;

	private bool m_bIsHidden;
	private bool m_bShowingSkipDisplay;
	/// <summary>
	/// Read by HidePopup, so UpdateDisplay must set it before hiding or restoring for the skip
	/// button and button base to match.
	/// </summary>
	private bool m_bShowingSkipButton;

	private int m_storedPlayerID;
	private int m_storedRoll;
	/// <summary>
	/// Used instead of a native query when UpdateDisplay gets a nonzero roll; DisplayStoredResults
	/// clears the stored roll and player but keeps this.
	/// </summary>
	private GameData.PlayerTrapState m_storedTrapData;
	
	public override void ActivatePopup()
	{
		SetActive(true);
	}

	public override void OnActionButtonCheck()
	{
		// Hide the popup
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public override void DismissPopup()
	{
		// Returns early when already inactive, so dismissing an inactive popup does not reactivate
		// it to play the closing transition.
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		
		// Hide the popup buttons
		HidePopupButtons();

		ReturnCard(false);

		// Reset the popup
		Reset();

		// Hide the popup
		SetActive(false);
	}

	public void HidePopupButtons()
	{
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}
	}

	public void ShowPopupButtons(bool bIsResult)
	{
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(bIsResult);
		}
	}

	public override bool GetIsHidden()
	{
		return m_bIsHidden;
	}

	public void LateUpdate()
	{
		// Finishes a close: once IsOpen and InTrans are both false and the current state's
		// normalized time passes 1, the closing animation has played through and the object is
		// switched off.
		if (!m_animator.GetBool("IsOpen") && !m_animator.GetBool("InTrans"))
		{
			if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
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

		// Activated even when closing, so the animator can play the closing transition; LateUpdate
		// turns the object off afterwards.
		this.gameObject.SetActive(true);

		m_animator.SetBool("IsOpen", bActive);
		m_animator.SetTrigger("InTrans");

		// INACTIVE THE BUTTON SPACER
		if (m_buttonSpacer != null && !bActive)
		{
			m_buttonSpacer.SetActive(false);
		}
	}
	
	public void Reset()
	{
		ReturnCard(false);
	}

	private void HidePopup(bool bIsHidden)
	{
		m_animator.SetBool("IsHidden", bIsHidden);
		m_bIsHidden = bIsHidden;
		
		if (m_buttonSpacer != null)
		{
			m_buttonSpacer.SetActive(bIsHidden);
		}
		
		m_ShowButton.SetActive(bIsHidden);

		// The base and its shadow show either while hidden, for the show button, or while a skip
		// button is on offer; the skip button itself only appears while not hidden.
		m_ShowButtonBase.SetActive(bIsHidden || m_bShowingSkipButton);
		m_ShowButtonBaseShadow.SetActive(bIsHidden || m_bShowingSkipButton);

		m_skipButton.SetActive(!bIsHidden && m_bShowingSkipButton);
	}

	public void SetHideValue(bool bIsHidden)
	{
		if (bIsHidden)
		{
			// Hiding or restoring only goes ahead if the popup manager accepts the change;
			// otherwise the animator and buttons are left as they are.
			if (!m_PopupManager.HideActivePopup(this))
			{
				return;
			}
		}
		else
		{
			if (!m_PopupManager.RestoreHiddenPopup(this))
			{
				return;
			}
		}
		
		HidePopup(bIsHidden);
	}

	public void DisplaySingle(int dieResult, bool bIsUSA, string message)
	{
		m_blueDie.SetActive(false);
		m_redDie.SetActive(false);
		m_centerDie.SetActive(true);

		// Only results 1 to 6 pick a sprite, at index dieResult - 1 (a 4 uses m_dieSprites[3]);
		// any other value leaves the previous sprite and colour.
		if (dieResult > 0 && dieResult < 7)
		{
			Image img = m_centerDie.GetComponent<Image>();
			img.color = bIsUSA == true ? m_colorBlue : m_colorRed;
			img.sprite = m_dieSprites[dieResult - 1];
		}

		// An empty message hides the message object rather than showing blank text.
		if (message.Length > 0)
		{
			m_dieMessageObj.SetActive(true);
			m_dieMessage.text = message;
		}
		else
		{
			m_dieMessageObj.SetActive(false);
		}
	}

	public void StoreResult(int playerID, int roll, GameData.PlayerTrapState trapData)
	{
		m_storedPlayerID = playerID;
		m_storedRoll = roll;
		m_storedTrapData = trapData;
	}

	public void DisplayStoredResults()
	{
		// Afterwards roll and player are reset to 0, so a later call takes the preview path for
		// player 0 unless StoreResult runs again.
		UpdateDisplay(m_storedPlayerID, m_storedRoll);

		m_storedRoll = 0;
		m_storedPlayerID = 0;
	}

	public void UpdateDisplay(int currentPlayerID, int rollResult)
	{
		// A nonzero roll means a result is being shown, and only then is the check button visible.
		ShowPopupButtons(rollResult != 0);
		
		m_bShowingSkipDisplay = false;
		m_bShowingSkipButton = false;
		
		TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
		ts.m_musicHandler.PlaySoundEffect(SoundEffects.OpenTray);

		byte[] data = new byte[k_maxDataSize];
		// Pinned so its address can be given to the native call; the handle is freed at the end of
		// this method.
		GCHandle pinnedData = GCHandle.Alloc(data, GCHandleType.Pinned);
		IntPtr p = pinnedData.AddrOfPinnedObject();

		// A player ID of -1 skips all trap content and only clears the skip display and skip
		// button below.
		if (currentPlayerID != -1)
		{
			GameData.PlayerTrapState result;
			if (rollResult == 0)
			{
				TwilightLib.GetGamePlayerTrapState(currentPlayerID, p, k_maxDataSize);
				result = (GameData.PlayerTrapState)Marshal.PtrToStructure(p, typeof(GameData.PlayerTrapState));
			}
			else
			{
				result = m_storedTrapData;
			}
			
			// See if the trap is for the US or the USSR
			bool bIsUSA = (ts.m_GameWorld.GetSuperpowerFromPlayerID(result.trap_player_index) == EPlayer.US);
			Colorize(bIsUSA);
			
			if (m_USSR_Display != null)
			{
				m_USSR_Display.SetActive(!bIsUSA);
			}
			
			if (m_USA_Display != null)
			{
				m_USA_Display.SetActive(bIsUSA);
			}
			
			// Set the title
			int cardID = result.trap_source_id - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
			string titleStr = TwilightCardDefinitions.GetCardName(cardID).ToUpper();

			// Parse name add the extra color stuff string
			string spacer = " ";
			titleStr = titleStr.Replace("*", string.Empty);
			int len = titleStr.Length;
			// Inserts a space after every character: "ABC" becomes "A BC", then "A B C", then "A B
			// C " with a trailing space; asterisks were stripped first so they are not spaced.
			for (int char_Index = 0; char_Index < len; ++char_Index)
			{
				titleStr = titleStr.Insert((2 * char_Index) + 1, spacer);
			}
			m_titleText.text = titleStr;

			// Spawn Event Card
			TwilightCardManager cardManager = ts.gameObject.GetComponent<TwilightCardManager>();
			// Created anew on each call and destroyed by ReturnCard.
			m_playedCard = cardManager.CreateTemporaryCard(result.trap_source_id);
			TwilightCard playedCard = m_playedCard.GetComponent<TwilightCard>();
			playedCard.MakeFacedown(false);
			if (m_cardLocator != null)
			{
				m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);
			}
			m_playedCard.SetActive(true);

			if (rollResult != 0)
			{
				// Display Right Die
				m_rightSideResult.SetActive(true);
				
				// Spawn Discard Card
				if (result.trap_discard_card_id != 0)
				{
					m_discardCard = cardManager.CreateTemporaryCard(result.trap_discard_card_id);
					TwilightCard discardCard = m_discardCard.GetComponent<TwilightCard>();
					discardCard.MakeFacedown(false);
					if (m_discardCardLocator != null)
					{
						m_discardCardLocator.PlaceAnimateObject(m_discardCard.GetComponent<AnimateObject>(), true, false, false);
					}
					m_discardCard.SetActive(true);
				}

				// Show Result
				string resultMessage = (rollResult <= result.trap_escape_roll_target) ? "SUCCESS!" : "FAILURE...";
				DisplaySingle(rollResult, bIsUSA, resultMessage);
			}
			else
			{
				// Hide Right Die
				m_rightSideResult.SetActive(false);

				// Without a roll, the skip button is offered only when skipping the round is
				// selectable, and the skip display appears only when rolling, cancelling and
				// overriding are all unavailable.
				m_bShowingSkipButton = GameOptions.IsSelectableHint((int)EHint.SELECT_EventRoll_SkipRound);
				
				// Display skip dialog if there's no other choice
				m_bShowingSkipDisplay = (!GameOptions.IsSelectableHint((int)EHint.SELECT_EventRoll) &&
					!GameOptions.IsSelectableHint((int)EHint.SELECT_EventCancel) &&
					!GameOptions.IsSelectableHint((int)EHint.SELECT_EventOverride));
			}
		}

		m_skipDisplay.SetActive(m_bShowingSkipDisplay);
		m_skipButton.SetActive(m_bShowingSkipButton);

		pinnedData.Free();
	}

	public void OnSkipActionRoundButtonPressed()
	{
		if (GameOptions.SelectOptionByHint((int)EHint.SELECT_EventRoll_SkipRound))
		{
			m_PopupManager.SetPopup(EPopups.NONE);
		}
	}

	/// <summary>
	/// Destroys any temporary cards immediately and nulls the fields, so calling it again does
	/// nothing.
	/// </summary>
	public void ReturnCard(bool bPlaceInResolve)
	{
		if (m_playedCard != null)
		{
			DestroyImmediate(m_playedCard);
			m_playedCard = null;
		}

		if (m_discardCard != null)
		{
			DestroyImmediate(m_discardCard);
			m_discardCard = null;
		}
	}
}
