/*
 * Holds the list of choices that the native game library offers the local player, and lets the UI
 * query, filter and pick one of them. The library pushes each new batch through
 * OnGameOptionsEndList after Initialize has registered it. The callback fills the static option
 * buffer, prompt and count, and raises a flag that Update consumes once per frame. Lookups scan
 * only the first m_OptionCount entries and match on selection ID, hint or both; most of them skip
 * hidden entries. Selecting an option sends the index back to the library, zeroes the count so
 * every lookup finds nothing until the next batch, and refreshes the prompt bar, selection status
 * and tutorial.
 */
using System;
using System.Runtime.InteropServices;

public struct GameOptions
{
	[MonoPInvokeCallback(typeof(TwilightLib.GameOptionsListenerDelegate))]
	public static void OnGameOptionsEndList(int playerID, IntPtr pOptionPrompt, int numOptions, IntPtr pGameOptions) {
		int size = Marshal.SizeOf(typeof(GameOption));
		// An empty batch still replaces the prompt and count but does not raise the new-options
		// flag.
		if (numOptions > 0) {
			s_bNewGameOptions = true;
		}
		for (int i = 0; i < numOptions; i++) {
			IntPtr ptr = new IntPtr(pGameOptions.ToInt64() + (size * i));
			m_GameOption[i] = (GameOption)Marshal.PtrToStructure(ptr, typeof(GameOption));
		}
		m_OptionPrompt = Marshal.PtrToStringAnsi(pOptionPrompt);
		m_OptionCount = numOptions;
	}
	
	/// <summary>
	/// Reports a new batch at most once: the first call after the callback returns true and clears
	/// the flag, and later calls return false until the next non-empty batch.
	/// </summary>
	public static bool Update() {
		if (s_bNewGameOptions) {
			s_bNewGameOptions = false;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Must run before the library delivers options, because the callback writes into the buffer
	/// allocated here.
	/// </summary>
	public static void Initialize() {
		TwilightLib.SetGameOptionsListener(OnGameOptionsEndList);
		m_GameOption = new GameOption[140];
		m_OptionCount = 0;
		s_bNewGameOptions = false;
	}
	
	public static void Reset() {
		// The buffer contents stay in place, but a zero count hides them from every lookup.
		m_OptionCount = 0;
		m_OptionPrompt = string.Empty;
		s_bNewGameOptions = false;
	}

	public static void SetCommitMessage() {
		m_OptionPrompt = "Commit Your Decision";
		TwilightStruggle twilightStruggle = UnityEngine.GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle> ();
		twilightStruggle.m_OptionPromptBar.GetComponent<UnityEngine.UI.Text>().text = GameOptions.m_OptionPrompt;
	}

	public static void SetWaitingMessage() {
		m_OptionPrompt = "Waiting for Opponent to decide...";
		TwilightStruggle twilightStruggle = UnityEngine.GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle> ();
		twilightStruggle.m_OptionPromptBar.GetComponent<UnityEngine.UI.Text>().text = GameOptions.m_OptionPrompt;
	}

	public static void SelectOption(int optionIndex) {
		// The hint is read before the choice is sent back, so the tutorial check below uses the
		// option that was actually picked.
		ushort action = m_GameOption[optionIndex].selectionHint;
		TwilightLib.SelectGameOption(optionIndex);
		// Clearing the count stops a second pick from the same batch until the library sends new
		// options.
		m_OptionCount = 0;
		SetWaitingMessage();
		TwilightStruggle twilightStruggle = UnityEngine.GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle> ();
		twilightStruggle.m_OptionPromptBar.GetComponent<UnityEngine.UI.Text>().text = GameOptions.m_OptionPrompt;
		twilightStruggle.m_GameWorld.UpdateSelectionStatus();

		// Cancelling does not move the tutorial forward; any other choice does.
		if (action != SelectionHint.CANCEL) {
			twilightStruggle.AdvanceTutorial();
		}
	}

	public static void SelectOptionWithData(int optionIndex, uint selectionData) {
		// Same sequence as SelectOption, but the library also receives selectionData alongside the
		// index.
		ushort action = m_GameOption[optionIndex].selectionHint;
		TwilightLib.SelectGameOptionWithData(optionIndex, selectionData);
		m_OptionCount = 0;
		SetWaitingMessage();
		TwilightStruggle twilightStruggle = UnityEngine.GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle> ();
		twilightStruggle.m_OptionPromptBar.GetComponent<UnityEngine.UI.Text>().text = GameOptions.m_OptionPrompt;
		twilightStruggle.m_GameWorld.UpdateSelectionStatus();

		if (action != SelectionHint.CANCEL) {
			twilightStruggle.AdvanceTutorial();
		}
	}

	/// <summary>
	/// These SelectOptionBy methods pick the first match in buffer order and ignore the hidden
	/// flag. They return false, sending nothing, when no option matches.
	/// </summary>
	public static bool SelectOptionByInstanceID(ushort instanceID) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionID == instanceID) {
				SelectOption(i);
				return true;
			}
		}
		return false;
	}

	public static bool SelectOptionByHint(ushort selectionHint) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionHint == selectionHint) {
				SelectOption(i);
				return true;
			}
		}
		return false;
	}

	public static bool SelectOptionByInstanceIDAndHint(ushort selectionID, ushort selectionHint) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionID == selectionID && m_GameOption[i].selectionHint == selectionHint) {
				SelectOption(i);
				return true;
			}
		}
		return false;
	}

	public static bool SelectOptionByHintWithData(ushort selectionHint, uint selectionData) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionHint == selectionHint) {
				SelectOptionWithData(i, selectionData);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns 0 when no visible option carries the hint, so callers cannot tell this apart from a
	/// real ID of 0.
	/// </summary>
	public static ushort GetInstanceIDFromHint(ushort hint) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionHint == hint && m_GameOption[i].isHidden == 0) {
				return m_GameOption[i].selectionID;
			}
		}
		return 0;
	}

	/// <summary>
	/// Falls back to the literal "NONE" rather than null when no visible option matches.
	/// </summary>
	public static string GetOptionPromptFromHint(ushort selectionHint) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionHint == selectionHint && m_GameOption[i].isHidden == 0) {
				return m_GameOption[i].optionText;
			}
		}
		return "NONE";
	}

	public static string GetOptionPromptFromIDAndHint(ushort selectionID, ushort selectionHint) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionID == selectionID && m_GameOption[i].selectionHint == selectionHint && m_GameOption[i].isHidden == 0) {
				return m_GameOption[i].optionText;
			}
		}
		return "NONE";
	}

	public static bool IsSelectableHint(ushort hint) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionHint == hint && m_GameOption[i].isHidden == 0) {
				return true;
			}
		}
		return false;
	}

	public static bool IsSelectableInstanceID(ushort instanceID) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionID == instanceID && m_GameOption[i].isHidden == 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With bAllowHidden set, a hidden option with this ID and hint still counts as selectable; by
	/// default hidden options are skipped like in the other checks.
	/// </summary>
	public static bool IsSelectableInstanceIDWithHint(ushort instanceID, ushort hint, bool bAllowHidden = false) {
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionID == instanceID && m_GameOption[i].selectionHint == hint) {
				if (bAllowHidden || m_GameOption[i].isHidden == 0) {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Collects the hints of every visible option for one ID in buffer order, so duplicates stay in
	/// the list. It returns an empty list, never null, when none match.
	/// </summary>
	public static System.Collections.Generic.List<ushort> GetSelectionHints(ushort instanceID) {
		System.Collections.Generic.List<ushort> returnHints = new System.Collections.Generic.List<ushort>();
		for (int i = 0; i < m_OptionCount; i++) {
			if (m_GameOption[i].selectionID == instanceID && m_GameOption[i].isHidden == 0) {
				returnHints.Add(m_GameOption[i].selectionHint);
			}
		}
		return returnHints;
	}

	public static void UnhideAllOptions() {
		for (int i = 0; i < m_OptionCount; i++) {
			m_GameOption[i].isHidden = 0;
		}
	}

	public static void HideAllOptions() {
		for (int i = 0; i < m_OptionCount; i++) {
			m_GameOption[i].isHidden = 1;
		}
	}

	/// <summary>
	/// Parameters come hint first, then ID. With options (hint 5, ID 3) and (hint 5, ID 4), calling
	/// with (5, 3) leaves the first visible and hides the second.
	/// </summary>
	public static void HideAllOtherOptions(ushort selectionHint, ushort selectionID) {
		for (int i = 0; i < m_OptionCount; i++) {
			m_GameOption[i].isHidden = (byte)((m_GameOption[i].selectionHint == selectionHint && m_GameOption[i].selectionID == selectionID) ? 0 : 1);
		}
	}


	/// <summary>
	/// Fixed buffer of 140 entries from Initialize; only indices below m_OptionCount hold the
	/// current batch.
	/// </summary>
	public static	GameOption[]	m_GameOption;
	public static	int				m_OptionCount;
	public static	string			m_OptionPrompt;
	/// <summary>
	/// Set by the native callback and cleared by Update or Reset.
	/// </summary>
	public static	bool			s_bNewGameOptions;

	public delegate void GameOptionsNotifierDelegate(GameOption option, bool bEnable);

	// Selection hints of the options (values from SelectionHint); EHint, EHints, EGHint, eHintID and EActionOptions name the same hints
	public enum OptionHint : ushort
	{
		BUTTON_ACTION_NONE = SelectionHint.NONE,
		BUTTON_ACTION_CANCEL = SelectionHint.CANCEL,
		CHECKBUTTON_PLAY_AS_OPERATIONS = SelectionHint.PLAY_EVENT_CARD,
		BUTTON_PLAY_EVENT = SelectionHint.PLAY_SCORING_CARD,
		BUTTON_SPACE_EVENT = SelectionHint.PLAY_EVENT_CARD_OPPONENT,
		BUTTON_SPACE_OPERATIONS = SelectionHint.PLAY_EVENT_CARD_REVEALED,
		BUTTON_SPACE_BOTH = SelectionHint.PLAY_EVENT_CARD_INTERVENTION,
		BUTTON_PLAY_OPPONENT_EVENT = SelectionHint.SELECT_RESOLVE_OPPONENT_EVENT,
		BUTTON_PLAY_OPERATIONS = SelectionHint.SELECT_OPERATIONS_INFLUENCE,
		BUTTON_PLAY_OPERATIONS_WAIVE_EVENT = SelectionHint.SELECT_OPERATIONS_REALIGNMENT,
		PER_REALIGNMENT = SelectionHint.SELECT_REALIGNMENT_COUNTRY,
		BUTTON_PLAY_OPERATIONS_COUP = SelectionHint.SELECT_OPERATIONS_COUP,
		PER_COUP = SelectionHint.SELECT_COUP_COUNTRY,
		BUTTON_PLAY_SPACE = SelectionHint.SELECT_SPACE_RACE,
		BUTTON_DEFCON_1 = SelectionHint.SELECT_DEFCON_1,
		BUTTON_DEFCON_2 = SelectionHint.SELECT_DEFCON_2,
		BUTTON_DEFCON_3 = SelectionHint.SELECT_DEFCON_3,
		BUTTON_DEFCON_4 = SelectionHint.SELECT_DEFCON_4,
		BUTTON_DEFCON_5 = SelectionHint.SELECT_DEFCON_5,
		BUTTON_DISCARD_CARD = SelectionHint.DISCARD_CARD_FROM_HAND,
		BUTTON_DISCARD_CARD_RESOLVE_EVENT = SelectionHint.DISCARD_CARD_FROM_OPP_HAND,
		BUTTON_PLAY_EVENT_AS_REALIGN = SelectionHint.PLAY_SCORING_CARD_FOR_TRAP,
		CHECKBUTTON_LATE_WAR = SelectionHint.TRAP_INTERFACE,
		BUTTON_CARD_USE_EVENT = SelectionHint.COPY_EFFECT,
		BUTTON_CARD_USE = SelectionHint.USE_ABILITY,
		BID_VALUE = SelectionHint.SELECT_BIDFORSIDES,
		BUTTON_CHINACARD_DECISION = SelectionHint.SPECIAL_CARD_INTERFACE,

		/// <summary>
		/// Negotiation aliases reuse the realignment and coup hints, so they share those numeric
		/// values.
		/// </summary>
		NEGOTIATION_REALIGNMENT = PER_REALIGNMENT,
		NEGOTIATION_COUP = PER_COUP,
		NEGOTIATION_WAR = SelectionHint.SELECT_WAR_COUNTRY,

		/// <summary>
		/// Several popup cancel members alias BUTTON_ACTION_CANCEL; SelectOption treats all of them
		/// as cancel and skips the tutorial step.
		/// </summary>
		SELECT_POPUP_COUP_CANCEL = BUTTON_ACTION_CANCEL,
		SELECT_POPUP_COUP_COMMIT = SelectionHint.SELECT_COUP_ACCEPT,
		SELECT_POPUP_COUP_REROLL = SelectionHint.SELECT_COUP_REROLL,
		Realign_CancelHint = BUTTON_ACTION_CANCEL,
		SELECT_CancelWarRoll = BUTTON_ACTION_CANCEL,
		Select_Action_SpaceRaceCancel = BUTTON_ACTION_CANCEL,
		Select_Action_SpaceRace = BUTTON_PLAY_SPACE,

		/// <summary>
		/// Event-roll popup choices map onto the trap-related selection hints.
		/// </summary>
		SELECT_EventRoll = SelectionHint.DISCARD_CARD_FOR_TRAP,
		SELECT_EventOverride = BUTTON_PLAY_EVENT_AS_REALIGN,
		SELECT_EventCancel = BUTTON_ACTION_CANCEL,
		SELECT_EventRoll_SkipRound = SelectionHint.SKIP_ACTION_ROUND_FOR_TRAP,
	}
}
