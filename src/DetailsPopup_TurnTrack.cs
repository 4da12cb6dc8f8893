/*
 * Shows the turn track: which turn is current, the cards each side played in a chosen turn, and
 * the draw, discard and removed pile counts. Setup must run first, storing the TwilightStruggle
 * reference and creating the two nine-slot arrays of temporary card objects that DisplayTurn fills
 * and ClearCards destroys. ActivatePopup runs UpdateDisplay, which highlights the current turn,
 * shows its cards and reads the deck counts. SetActive(true) then reads both player names through
 * a pinned buffer. ChangeTurnDisplay switches to another turn. m_currentTurn caches the turn on
 * screen, so a repeat request does nothing until closing or refreshing resets it to -1.
 */
using System;

public class DetailsPopup_TurnTrack : Popup_Base
{
	public const int k_maxDataSize = 256;

	/// <summary>
	/// Placement slots matching the nine played-card entries per side; a null slot skips placement.
	/// </summary>
	public AnimationLocator[] m_cardLocatorListUSSR;
	public AnimationLocator[] m_cardLocatorListUSA;
	/// <summary>
	/// Round 7 and 8 markers for each side, dimmed to m_actionAlpha when that side had fewer rounds
	/// that turn and opaque otherwise.
	/// </summary>
	public UnityEngine.CanvasGroup m_USAAction7;
	public UnityEngine.CanvasGroup m_USAAction8;
	public UnityEngine.CanvasGroup m_USSRAction7;
	public UnityEngine.CanvasGroup m_USSRAction8;
	public float m_actionAlpha;
	/// <summary>
	/// Element i stands for turn i+1; the first set marks the current turn and the second the turn
	/// being viewed.
	/// </summary>
	public UnityEngine.GameObject[] m_currentTurnHighlights;
	public UnityEngine.GameObject[] m_selectedTurnHighlights;
	public UnityEngine.UI.Text m_playerNameUSSR;
	public UnityEngine.UI.Text m_playerNameUSA;
	public UnityEngine.UI.Text m_currentTurnText;
	public UnityEngine.UI.Text m_viewingTurnText;
	public UnityEngine.UI.Text m_drawPileCountText;
	public UnityEngine.UI.Text m_discardPileCountText;
	public UnityEngine.UI.Text m_removedPileCountText;

	[UnityEngine.SerializeField] private UnityEngine.GameObject m_ActionButton_Check;

	/// <summary>
	/// Temporary card objects created for the viewed turn; each non-null entry is owned here and
	/// destroyed by ClearCards.
	/// </summary>
	private UnityEngine.GameObject[] m_playedCardsUSA;
	private UnityEngine.GameObject[] m_playedCardsUSSR;
	private TwilightStruggle m_TS;
	/// <summary>
	/// Turn on screen, or -1, which forces the next DisplayTurn to rebuild.
	/// </summary>
	private int m_currentTurn = -1;

	public override void ActivatePopup()
	{
		UpdateDisplay();
		ShowPopupButtons();

		SetActive(true);
	}

	public override void DismissPopup()
	{
		HidePopupButtons();

		SetActive(false);
	}

	public void HidePopupButtons()
	{
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}
	}

	public void ShowPopupButtons()
	{
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(true);
		}
	}

	public override void OnActionButtonCheck()
	{
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	/// <summary>
	/// Must run before any other method, since m_TS and the card arrays are only assigned here; the
	/// closing SetActive(false) finds no cards to destroy and leaves the object inactive.
	/// </summary>
	public void Setup(TwilightStruggle ts)
	{
		m_TS = ts;
		m_playedCardsUSA = new UnityEngine.GameObject[9];
		m_playedCardsUSSR = new UnityEngine.GameObject[9];
		for (int i = 0; i < 9; ++i)
		{
			m_playedCardsUSA[i] = null;
			m_playedCardsUSSR[i] = null;
		}
		SetActive(false);
	}

	public void SetActive(bool bActive)
	{
		// Closing forgets the viewed turn and destroys its cards, so reopening always rebuilds the
		// display.
		if (bActive == false)
		{
			m_currentTurn = -1;
			ClearCards();
		}
		else
		{
			byte[] bytes = new byte[512];

			// Use GCHandle to pin down the array we have
			System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);

			// Get the pinned array address
			System.IntPtr ptrPlayerInfoCalling = gch.AddrOfPinnedObject();

			// A player ID of -1 skips the lookup and leaves that side's name text as it was.
			if (m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.RU] != -1)
			{
				TwilightLib.GetGamePlayerInfo(m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.RU], ptrPlayerInfoCalling, k_maxDataSize);
				GamePlayerInfo playerInfoSR = (GamePlayerInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrPlayerInfoCalling, typeof(GamePlayerInfo));
				m_playerNameUSSR.text = playerInfoSR.displayName;
			}

			if (m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.US] != -1)
			{
				TwilightLib.GetGamePlayerInfo(m_TS.m_GameWorld.m_PlayerID[(int)EPlayer.US], ptrPlayerInfoCalling, k_maxDataSize);
				GamePlayerInfo playerInfoUS = (GamePlayerInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrPlayerInfoCalling, typeof(GamePlayerInfo));
				m_playerNameUSA.text = playerInfoUS.displayName;
			}

			gch.Free();
		}

		gameObject.SetActive(bActive);
	}

	public void UpdateDisplay()
	{
		// Reset first so the DisplayTurn call below rebuilds even if this turn was already on
		// screen.
		m_currentTurn = -1;

		m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.TurnMenu);
		int currentTurn = m_TS.m_GameWorld.m_Turn;
		// Turn 0 is shown as turn 1, so it lights the first highlight and the text reads "01".
		if (currentTurn == 0)
		{
			currentTurn = 1;
		}

		for (int i = 0; i < m_currentTurnHighlights.Length; i++)
		{
			m_currentTurnHighlights[i].SetActive(i + 1 == currentTurn);
		}

		if (m_currentTurnText != null)
		{
			// Two digits: 7 becomes "07" and 10 stays "10".
			m_currentTurnText.text = currentTurn.ToString().PadLeft(2, '0');
		}

		DisplayTurn(currentTurn, true);

		byte[] bytes = new byte[k_maxDataSize];

		// Use GCHandle to pin down the array we have
		System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);

		// Get the pinned array address
		System.IntPtr ptrGameDeckCounts = gch.AddrOfPinnedObject();

		TwilightLib.GetGameDeckCounts(ptrGameDeckCounts, k_maxDataSize);

		// Call our function with that address and cast the result back to a struct
		GameData.GameDeckCounts deckCounts = (GameData.GameDeckCounts)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrGameDeckCounts, typeof(GameData.GameDeckCounts));

		if (m_drawPileCountText != null)
		{
			m_drawPileCountText.text = deckCounts.draw_pile_count.ToString();
		}
		if (m_discardPileCountText != null)
		{
			m_discardPileCountText.text = deckCounts.discard_pile_count.ToString();
		}
		if (m_removedPileCountText != null)
		{
			m_removedPileCountText.text = deckCounts.removed_pile_count.ToString();
		}

		gch.Free();
	}

	public void ChangeTurnDisplay(int turnNumber)
	{
		bool currentTurn = m_TS.m_GameWorld.m_Turn == turnNumber;
		DisplayTurn(turnNumber, currentTurn);
	}

	/// <summary>
	/// Skips all work when the turn is already shown. Otherwise it destroys the old cards, moves
	/// the selected highlight, reads the turn's played cards from TwilightLib and creates a face-up
	/// temporary card for each. m_currentTurn is set only at the end.
	/// </summary>
	private void DisplayTurn(int turnNumber, bool isCurrentTurn)
	{
		if (m_currentTurn == turnNumber)
		{
			return;
		}

		ClearCards();

		for (int i = 0; i < m_selectedTurnHighlights.Length; i++)
		{
			m_selectedTurnHighlights[i].SetActive(i + 1 == turnNumber);
		}

		if (m_viewingTurnText != null)
		{
			m_viewingTurnText.text = turnNumber.ToString().PadLeft(2, '0');
		}

		byte[] bytes = new byte[k_maxDataSize];

		// Use GCHandle to pin down the array we have
		System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);

		// Get the pinned array address
		System.IntPtr ptrTurnPlayed = gch.AddrOfPinnedObject();

		TwilightLib.GetGameTurnPlayedCards(turnNumber, ptrTurnPlayed, k_maxDataSize);

		// Call our function with that address and cast the result back to a struct
		GameData.GameTurnPlayedCards playedCards = (GameData.GameTurnPlayedCards)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrTurnPlayed, typeof(GameData.GameTurnPlayedCards));


		// With action_round_count_usa 7, USA round 7 stays opaque and round 8 is dimmed to
		// m_actionAlpha.
		m_USAAction7.alpha = (playedCards.action_round_count_usa < 7 ? m_actionAlpha : 1f);
		m_USAAction8.alpha = (playedCards.action_round_count_usa < 8 ? m_actionAlpha : 1f);
		m_USSRAction7.alpha = (playedCards.action_round_count_ussr < 7 ? m_actionAlpha : 1f);
		m_USSRAction8.alpha = (playedCards.action_round_count_ussr < 8 ? m_actionAlpha : 1f);

		TwilightCardManager manager = m_TS.gameObject.GetComponent<TwilightCardManager>();
		// A card value of 0 means an empty slot, which leaves that array entry null after
		// ClearCards.
		for (int i = 0; i < 9; i++)
		{
			if (playedCards.played_cards_ussr[i] != 0)
			{
				m_playedCardsUSSR[i] = manager.CreateTemporaryCard(playedCards.played_cards_ussr[i]);

				TwilightCard card = m_playedCardsUSSR[i].GetComponent<TwilightCard>();
				card.MakeFacedown(false);

				if (m_cardLocatorListUSSR[i] != null)
				{
					m_cardLocatorListUSSR[i].PlaceAnimateObject(m_playedCardsUSSR[i].GetComponent<AnimateObject>(), true, true, false);
				}
				
				m_playedCardsUSSR[i].SetActive(true);
			}
			if (playedCards.played_cards_usa[i] != 0)
			{
				m_playedCardsUSA[i] = manager.CreateTemporaryCard(playedCards.played_cards_usa[i]);

				TwilightCard card = m_playedCardsUSA[i].GetComponent<TwilightCard>();
				card.MakeFacedown(false);

				if (m_cardLocatorListUSA[i] != null)
				{
					m_cardLocatorListUSA[i].PlaceAnimateObject(m_playedCardsUSA[i].GetComponent<AnimateObject>(), true, true, false);
				}

				m_playedCardsUSA[i].SetActive(true);
			}
		}

		gch.Free();

		m_currentTurn = turnNumber;
	}

	/// <summary>
	/// DestroyImmediate removes the old cards before DisplayTurn creates new ones in the same
	/// frame; nulling each entry makes repeat calls skip it.
	/// </summary>
	private void ClearCards()
	{
		for (int i = 0; i < 9; i++)
		{
			if (m_playedCardsUSA[i] != null)
			{
				UnityEngine.Object.DestroyImmediate(m_playedCardsUSA[i]);
				m_playedCardsUSA[i] = null;
			}
			if (m_playedCardsUSSR[i] != null)
			{
				UnityEngine.Object.DestroyImmediate(m_playedCardsUSSR[i]);
				m_playedCardsUSSR[i] = null;
			}
		}
	}
}
