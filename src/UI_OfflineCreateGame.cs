/*
 * Drives the offline "create game" screen: it restores the last-used options from PlayerPrefs,
 * keeps the toggles, side icons, player-type icons and influence labels in step as the user edits
 * them, and saves the options again on exit. OnEnterMenu loads the saved settings and applies
 * purchase locks; the On* handlers are UI callbacks that change the shared side and player-type
 * fields and the two player profiles. CreateGame turns that state into a GameParameters object and
 * a two-entry AppPlayerData array, checks them against purchased content, logs an analytics start
 * event, then hands everything to TwilightLib.StartGame before switching to the game screen.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using RentaBex.CrossPromo.Plugin.Manager;

public class UI_OfflineCreateGame : MonoBehaviour
{
	/// <summary>
	/// Holds one side's icon objects: UpdateSidesLabel shows one of the four avatar nodes for each
	/// player and UpdatePlayerTypeIcons shows one of the three type nodes.
	/// </summary>
	[Serializable()]
	public struct PlayerNodes
	{
		public GameObject avatarUS; //The US avatar node
		public GameObject avatarUSSR; //The USSR avatar node
		public GameObject avatarBid; //The Bid avatar node
		public GameObject avatarRandom; //The Random avatar node
		public GameObject playerTypeHuman; //Human node
		public GameObject playerTypeAI_Easy; //Easy AI node
		public GameObject playerTypeAI_Hard; //Hard AI node
	};
	/// <summary>
	/// The card and game-type toggles are null-checked wherever they are read, so a scene can leave
	/// them unassigned; the side toggles, slider, labels and popups are used without checks and
	/// must be set.
	/// </summary>
	public Toggle            m_optionalCards;
	public Toggle            m_debugLateWar;
	public Toggle            m_chineseCivilWar;
	public Toggle            m_turnZero;
	public Toggle            m_StandardGame;
	public Toggle            m_promoPackOne;
	public Toggle            m_promoPackTwo;
	public Toggle            m_alternateSpaceRace;
	public Text              m_GameTypeText;
	public Text              m_GameTypePopupText;
	public GameObject        m_gameTypePopup;
	public Toggle            m_sidesStandard;
	public Toggle            m_sidesRandom;
	public Text              m_SidesLabel;
	public Text              m_SidesLabelPopup;
	public GameObject        m_sidesPopup;
	/// <summary>
	/// Positive slider values count as extra USA influence and negative values as extra USSR
	/// influence; the value is truncated to int wherever it is read.
	/// </summary>
	public Slider            m_AdditionalInfluence;
	public Text              m_AdditionalInfluenceLabelUSA;
	public Text              m_AdditionalInfluenceLabelUSSR;
	public Text              m_Player1Name;
	public Text              m_Player2Name;
	public Avatar_UI         m_Player1Avatar;
	public Avatar_UI         m_Player2Avatar;
	public Button            m_Player1AvatarButton;
	public Button            m_Player2AvatarButton;
    public GameObject        m_Player1AvatarButtonText;
    public GameObject        m_Player2AvatarButtonText;
	public PlayerNodes       m_player1Nodes;
	public PlayerNodes       m_player2Nodes;
	public GameObject        m_additionalInfluenceBaseUSA;
	public GameObject        m_additionalInfluenceBaseUSSR;
	public GameObject        m_additionalInfluenceSliderBase;
	public GameObject        m_promoPackOneLock;
	public GameObject        m_promoPackTwoLock;
	public GameObject        m_alternateSpaceRaceLock;
	public GameObject        m_turnZeroLock;

	public UI_AvatarSelect   m_avatarSelectScreen;

	private ProfileManager   m_offlineProfileManager;
	
	/// <summary>
	/// Starts at 1 so that, before any settings are loaded, the right player is an AI.
	/// </summary>
	private int              m_PlayerRType = 1; //0 is Human, 1 is AI_Easy, 2 is AI_Hard

	private int              m_ChooseSidesMethod; // 0 = choose sides, 1 = random, 2 = bid

	private int              m_PlayerLType; //0 is Human, 1 is AI_Easy, 2 is AI_Hard

	/// <summary>
	/// Set while the avatar select screen is open, so the next OnEnterMenu keeps the in-memory
	/// choices instead of reloading them from PlayerPrefs.
	/// </summary>
	private bool             m_bIgnoreRetrieveSettings;

	/// <summary>
	/// These are compared by reference in OnPlayerLPressed and OnPlayerRPressed, so the placeholder
	/// instances must not be replaced once Start has built them.
	/// </summary>
	private ProfileManager.OfflineProfileEntry m_AIprofile;
	private ProfileManager.OfflineProfileEntry m_GenericProfile;
	/// <summary>
	/// m_profile1 backs the left player (player 1) and m_profile2 the right player (player 2).
	/// </summary>
	private ProfileManager.OfflineProfileEntry m_profile1;
	private ProfileManager.OfflineProfileEntry m_profile2;

	/// <summary>
	/// When this stays null, no toggle is locked and CreateGame skips its purchase checks.
	/// </summary>
	private InAppPurchaseWrapper m_InAppPurchase;

	// Use this for initialization
	void Start ()
	{
		// Looks up the manager by absolute scene path; when that object is absent, purchase gating
		// is switched off for the screen.
		if (m_InAppPurchase == null) {
			GameObject obj = GameObject.Find("/InAppPurchase Manager");
			if (obj != null) {
				m_InAppPurchase = obj.GetComponent<InAppPurchaseWrapper>();
			}
		}

		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

		// Placeholder profiles: the AI profile fills an AI seat, and the generic profile fills a
		// seat that has been switched back to human.
		m_AIprofile = new ProfileManager.OfflineProfileEntry();
		m_AIprofile.name = "AI Player";
		m_AIprofile.avatarIndex_USSR = 1;
		m_AIprofile.avatarIndex_USA = 2;
		
		m_GenericProfile = new ProfileManager.OfflineProfileEntry();
		m_GenericProfile.name = "Player";
		m_GenericProfile.avatarIndex_USSR = 1;
		m_GenericProfile.avatarIndex_USA = 2;
	}
	
	//Menu animation may not have finished.
	public void OnEnterMenu()
	{
		if (m_offlineProfileManager == null)
		{
			// Assumes an object named ScreenManager at the scene root with a ProfileManager
			// component, and throws if it is missing.
			m_offlineProfileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();
		}

		// The avatar screen has only changed a profile's avatar, so after returning only the names
		// and avatars need refreshing.
		if (m_bIgnoreRetrieveSettings == false)
		{
			RetreiveSettings();
		}
		else
		{
			// Just re-set the names from the avatar select screen
			SetNames();
		}
		// Cleared at once so that any later entry, unless it follows another avatar selection,
		// reloads the saved settings.
		m_bIgnoreRetrieveSettings = false;

		// Runs after the settings load, so the side label, avatar nodes and influence labels match
		// the restored toggles.
		OnChooseSide();
		UpdatePlayerTypeIcons();

		m_gameTypePopup.SetActive(false);

		if (m_InAppPurchase != null) {
			uint scenarioFlags = m_InAppPurchase.GetAvailableScenarioFlags();

			if (m_turnZero != null) {
				// Turn Zero is scenario 3 in CreateGame, and 1 << 3 = 0x8 is the bit checked here;
				// the lock overlay is shown exactly when the toggle cannot be used.
				m_turnZero.interactable = ((scenarioFlags & 0x8) != 0);
				m_turnZeroLock.SetActive(!m_turnZero.interactable);
			}

			uint cardFlags = m_InAppPurchase.GetAvailableAdditionalCardFlags();

			if (m_promoPackOne != null) {
				// The card bits match CreateGame: 0x2 promo pack one, 0x4 promo pack two, 0x8
				// alternate space race.
				m_promoPackOne.interactable = ((cardFlags & 0x2) != 0);
				m_promoPackOneLock.SetActive(!m_promoPackOne.interactable);
			}

			if (m_promoPackTwo != null) {
				m_promoPackTwo.interactable = ((cardFlags & 0x4) != 0);
				m_promoPackTwoLock.SetActive(!m_promoPackTwo.interactable);
			}

			if (m_alternateSpaceRace != null) {
				m_alternateSpaceRace.interactable = ((cardFlags & 0x8) != 0);
				m_alternateSpaceRaceLock.SetActive(!m_alternateSpaceRace.interactable);
			}
		}
	}
	
	public void OnExitMenu(bool bUnderPopup)
	{
		// Saves on every exit, whether or not a game was created, so unfinished edits are kept for
		// the next visit.
		StoreSettings();
	}

	private void UpdateSidesLabel()
	{
		// Case 2 is the bid layout, which hides the influence slider; OnChooseSide itself only
		// ever sets 0 or 1.
		switch (m_ChooseSidesMethod)
		{
		case 0:
			m_player1Nodes.avatarUS.SetActive(true);
			m_player1Nodes.avatarUSSR.SetActive(false);
			m_player1Nodes.avatarBid.SetActive(false);
			m_player1Nodes.avatarRandom.SetActive(false);

			m_player2Nodes.avatarUS.SetActive(false);
			m_player2Nodes.avatarUSSR.SetActive(true);
			m_player2Nodes.avatarBid.SetActive(false);
			m_player2Nodes.avatarRandom.SetActive(false);

			m_additionalInfluenceSliderBase.SetActive(true);
			break;

		case 1:
			m_player1Nodes.avatarUS.SetActive(false);
			m_player1Nodes.avatarUSSR.SetActive(false);
			m_player1Nodes.avatarBid.SetActive(false);
			m_player1Nodes.avatarRandom.SetActive(true);

			m_player2Nodes.avatarUS.SetActive(false);
			m_player2Nodes.avatarUSSR.SetActive(false);
			m_player2Nodes.avatarBid.SetActive(false);
			m_player2Nodes.avatarRandom.SetActive(true);

			m_additionalInfluenceSliderBase.SetActive(true);
			break;

		case 2:
			m_player1Nodes.avatarUS.SetActive(false);
			m_player1Nodes.avatarUSSR.SetActive(false);
			m_player1Nodes.avatarBid.SetActive(true);
			m_player1Nodes.avatarRandom.SetActive(false);

			m_player2Nodes.avatarUS.SetActive(false);
			m_player2Nodes.avatarUSSR.SetActive(false);
			m_player2Nodes.avatarBid.SetActive(true);
			m_player2Nodes.avatarRandom.SetActive(false);

			m_additionalInfluenceSliderBase.SetActive(false);
			break;
		}

		// Refreshes the influence labels, because bid mode forces both sides to zero.
		OnAdditionalInfluenceChanged();
	}

	public void OnChooseSide()
	{
		// With both side toggles on, the later one wins (Random, method 1) and the popup stays
		// open; with neither on, the label and method keep their old values and the popup also
		// stays open.
		int enabledCount = 0; // method to catch inconsistencies in the interface

		if (m_sidesStandard.isOn)
		{
			m_SidesLabel.text = "Choose Sides";
			m_ChooseSidesMethod = 0;
			enabledCount++;
		}
		if (m_sidesRandom.isOn)
		{
			m_SidesLabel.text = "Random Sides";
			m_ChooseSidesMethod = 1;
			enabledCount++;
		}
		m_SidesLabelPopup.text = m_SidesLabel.text;

		if (enabledCount == 1)
		{
			m_sidesPopup.SetActive(false);
		}

		UpdateSidesLabel();
	}

	public void OnGameTypeChanged()
	{
		// Each toggle that is on overwrites the label, so the last match in the order Chinese
		// Civil War, Late War, Turn Zero, Standard wins; CreateGame picks the first match in the
		// same order.
		int enabledCount = 0; // method to catch inconsistencies in the interface

		if (m_chineseCivilWar != null && m_chineseCivilWar.isOn)
		{
			m_GameTypeText.text = "Chinese Civil War";
			enabledCount++;
		}

		if (m_debugLateWar != null && m_debugLateWar.isOn)
		{
			m_GameTypeText.text = "Late War";
			enabledCount++;
		}

		if (m_turnZero != null && m_turnZero.isOn)
		{
			m_GameTypeText.text = "Turn Zero";
			enabledCount++;
		}

		if (m_StandardGame != null && m_StandardGame.isOn)
		{
			m_GameTypeText.text = "Standard Game";
			enabledCount++;
		}

		m_GameTypePopupText.text = m_GameTypeText.text;

		// The popup closes only when exactly one game type is selected.
		if (enabledCount == 1)
		{
			m_gameTypePopup.SetActive(false);
		}
	}

	void UpdatePlayerTypeIcons()
	{
		// Each side's types 0, 1 and 2 map to its human, easy and hard icons; any other value
		// hides all three.
		m_player1Nodes.playerTypeHuman.SetActive(m_PlayerLType == 0);
		m_player1Nodes.playerTypeAI_Easy.SetActive(m_PlayerLType == 1);
		m_player1Nodes.playerTypeAI_Hard.SetActive(m_PlayerLType == 2);

		m_player2Nodes.playerTypeHuman.SetActive(m_PlayerRType == 0);
		m_player2Nodes.playerTypeAI_Easy.SetActive(m_PlayerRType == 1);
		m_player2Nodes.playerTypeAI_Hard.SetActive(m_PlayerRType == 2);
	}

	public void OnAvatarSelectPressed(bool bIsRightPlayer)
	{
		// Passes the shared profile object itself, so edits made on the avatar screen show up
		// through SetNames on return.
		m_avatarSelectScreen.SetProfile(bIsRightPlayer == true ? m_profile2 : m_profile1);
		m_bIgnoreRetrieveSettings = true;
	}

	public void OnPlayerLPressed()
	{
		// Cycles only between human (0) and easy AI (1); the hard value 2 can come only from saved
		// settings.
		m_PlayerLType = (m_PlayerLType + 1) % 2;
		// When both sides would be AI, the right side turns human and the profiles swap. For
		// example, L=0 and R=1 pressed becomes L=1 and R=0, and the AI profile moves to the left.
		if (m_PlayerLType != 0 && m_PlayerRType != 0)
		{
			//We want only one AI per game.
			m_PlayerRType = 0;
			SwapNames();
		}
		else
		{
			if (m_PlayerLType != 0)
			{
				// The human profile moves to the right seat only if that seat holds the generic
				// placeholder, so a real profile already there is kept.
				if (m_profile2 == m_GenericProfile)
				{
					m_profile2 = m_profile1;
				}
				m_profile1 = m_AIprofile;
			}
			else
			{
				// Turning the left seat human gives it the generic profile, not the current
				// offline profile.
				m_profile1 = m_GenericProfile;
			}
			SetNames();
			//we want the name of the human player to appear first.
		}
		UpdatePlayerTypeIcons();
	}

	public void OnPlayerRPressed()
	{
		// Same cycle and one-AI rule as OnPlayerLPressed, with the sides mirrored.
		m_PlayerRType = (m_PlayerRType + 1) % 2;
		
		if (m_PlayerLType != 0 && m_PlayerRType != 0)
		{
			//We want only one AI per game.
			m_PlayerLType = 0;
			SwapNames();
		}
		else
		{
			if (m_PlayerRType != 0)
			{
				if (m_profile1 == m_GenericProfile)
				{
					m_profile1 = m_profile2;
				}
				m_profile2 = m_AIprofile;
			}
			else
			{
				m_profile2 = m_GenericProfile;
			}
			SetNames();
			//we want the name of the human player to appear first.
		}
		UpdatePlayerTypeIcons();
	}

	/// <summary>
	/// Swaps only the profile references and redraws; the player-type fields are left to the
	/// caller.
	/// </summary>
	void SwapNames()
	{
		ProfileManager.OfflineProfileEntry temp = m_profile1;
		m_profile1 = m_profile2;
		m_profile2 = temp;
		SetNames();
	}

	void SetNames()
	{
		m_Player1Name.text = m_profile1.name;
		m_Player2Name.text = m_profile2.name;
		// Player 1 always shows its USA avatar and player 2 its USSR avatar, whatever side method
		// is chosen.
		m_Player1Avatar.SetAvatar((int)m_profile1.avatarIndex_USA);
		m_Player2Avatar.SetAvatar((int)m_profile2.avatarIndex_USSR);
	}

	public void OnAdditionalInfluenceChanged()
	{
		// Example: slider at -2 gives USA -2 and USSR +2, so the labels read "+0" and "+2" and
		// only the USSR base is shown; at 0 both bases are hidden.
		int additionalInfluenceUSA = (int)m_AdditionalInfluence.value;
		int additionalInfluenceUSSR = -1 * additionalInfluenceUSA;

		if (m_ChooseSidesMethod == 2)
		{
			additionalInfluenceUSA = 0;
			additionalInfluenceUSSR = 0;
		}

		m_AdditionalInfluenceLabelUSA.text = "+" + Math.Max(additionalInfluenceUSA, 0).ToString();
		m_AdditionalInfluenceLabelUSSR.text = "+" + Math.Max(additionalInfluenceUSSR, 0).ToString();

		m_additionalInfluenceBaseUSA.SetActive(additionalInfluenceUSA > 0);
		m_additionalInfluenceBaseUSSR.SetActive(additionalInfluenceUSSR > 0);
	}

	public void CreateGame()
	{
		// A negative slot means no free save slot, and the method returns before anything is
		// built.
		int slot = UIC_OfflineGameList.GetEmptySlot();
		if (slot < 0)
		{
			return; //In theory this shouldn't happen.
		}

		//Create the game parameters
		GameParameters game = new GameParameters();
		// Card options are OR-ed into a bitmask, so optional cards plus promo pack two gives 1 | 4
		// = 5.
		game.additionalCardFlags = 0;
		
		if ((m_optionalCards != null) && (m_optionalCards.isOn))
		{
			//optional cards = 1
			game.additionalCardFlags = game.additionalCardFlags | 0x00000001;
		}
		if ((m_promoPackOne != null) && (m_promoPackOne.isOn))
		{
			//Promo pack one == 2
			game.additionalCardFlags = game.additionalCardFlags | 0x00000002;
		}
		if ((m_promoPackTwo != null) && (m_promoPackTwo.isOn))
		{
			//promo pack two == 4
			game.additionalCardFlags = game.additionalCardFlags | 0x00000004;
		}
		if ((m_alternateSpaceRace != null) && (m_alternateSpaceRace.isOn))
		{
			//alternate space race == 8
			game.additionalCardFlags = game.additionalCardFlags | 0x00000008;
		}

		// gameType is kept only for the analytics event; the scenario number is what goes into the
		// game.
		String gameType = String.Empty;
		if ((m_chineseCivilWar != null) && (m_chineseCivilWar.isOn))
		{
			game.scenario = 1;
			gameType = "Chinese Civil War";
		}
		else if ((m_debugLateWar != null) && (m_debugLateWar.isOn))
		{
			game.scenario = 2;
			gameType = "Late War";
		}
		else if ((m_turnZero != null) && (m_turnZero.isOn))
		{
			game.scenario = 3;
			gameType = "Turn Zero";
		}
		else
		{
			game.scenario = 0;
			gameType = "Standard Game";
		}
		
		// Shifts the screen's 0-based side method up by one to build the game's side value.
		game.chooseSidesMethod = 1 + m_ChooseSidesMethod; //0 is chosen sides, 1 is random, 2 is bid.
		// In bid mode the slider is ignored and no extra influence is sent.
		game.additionalInfluence = ((game.chooseSidesMethod == (int)EChooseSidesMethod.BID) ? 0 : (int)m_AdditionalInfluence.value);
		
		Debug.Log("Additional Influence set to " + game.additionalInfluence);

		if (m_InAppPurchase != null) {
			// If the scenario is disabled, prevent the game from starting
			UInt32 scenarioBits = (UInt32)1 << (int)game.scenario;
			if ((scenarioBits & m_InAppPurchase.GetAvailableScenarioFlags()) != scenarioBits) {
				return;
			}

			// If any additional card options are disabled, prevent the game from starting.
			if ((game.additionalCardFlags & m_InAppPurchase.GetAvailableAdditionalCardFlags()) != game.additionalCardFlags) {
				return;
			}
		}

		// Slot 0 (USSRIndex) is filled from the left profile and slot 1 (USAIndex) from the right
		// profile.
		AppPlayerData[] appPlayerDataArray = new AppPlayerData[2];
		int USSRIndex = 0;
		int USAIndex = 1;

		appPlayerDataArray[USSRIndex].userAvatars = new ushort[2];
		appPlayerDataArray[USSRIndex].userRatings = new ushort[2];
		appPlayerDataArray[USSRIndex].name = m_profile1.name;
		appPlayerDataArray[USSRIndex].id = 123; //Only created in offline mode.
		appPlayerDataArray[USSRIndex].userAvatars[0] = (ushort)m_profile1.avatarIndex_USSR; //Player 1's USSR avatar in offline
		appPlayerDataArray[USSRIndex].userAvatars[1] = (ushort)m_profile1.avatarIndex_USA; //Player 1's USA avatar in offline.
		appPlayerDataArray[USSRIndex].userRatings[0] = 0;
		appPlayerDataArray[USSRIndex].userRatings[1] = 0;
		// Left types 0, 1 and 2 map to player type 0, or to type 2 with difficulty 0 or 2.
		if (m_PlayerLType == 0)
		{
			appPlayerDataArray[USSRIndex].playerType = 0; //human player
			appPlayerDataArray[USSRIndex].aiDifficultyLevel = 0;
		}
		else if (m_PlayerLType == 1)
		{
			appPlayerDataArray[USSRIndex].playerType = 2; //AI player
			appPlayerDataArray[USSRIndex].aiDifficultyLevel = 0; //Easy
		}
		else
		{
			appPlayerDataArray[USSRIndex].playerType = 2; //AI player
			appPlayerDataArray[USSRIndex].aiDifficultyLevel = 2; //Hard
		}
		// The rest don't much matter, but for completeness we'll fill them in.
		appPlayerDataArray[USSRIndex].networkPlayerState = 0;
		appPlayerDataArray[USSRIndex].networkPlayerTimer = 0;


		appPlayerDataArray[USAIndex].userAvatars = new ushort[2];
		appPlayerDataArray[USAIndex].userRatings = new ushort[2];
		appPlayerDataArray[USAIndex].name = m_profile2.name;
		appPlayerDataArray[USAIndex].id = 456; //Only created in offline mode.
		appPlayerDataArray[USAIndex].userAvatars[0] = (ushort)m_profile2.avatarIndex_USSR; //Player 2's USSR avatar in offline
		appPlayerDataArray[USAIndex].userAvatars[1] = (ushort)m_profile2.avatarIndex_USA; //Player 2's USA avatar in offline
		appPlayerDataArray[USAIndex].userRatings[0] = 0;
		appPlayerDataArray[USAIndex].userRatings[1] = 0;
		if (m_PlayerRType == 0)
		{
			// With two humans, the left entry's type 0 set above is changed to 1, so this must run
			// after the left player is filled in.
			if (m_PlayerLType == 0)
			{
				appPlayerDataArray[USSRIndex].playerType = 1; //pass and play player
			}
			appPlayerDataArray[USAIndex].playerType = 0; //human player
			appPlayerDataArray[USAIndex].aiDifficultyLevel = 0;
		}
		else if (m_PlayerRType == 1)
		{
			appPlayerDataArray[USAIndex].playerType = 2; //AI player
			appPlayerDataArray[USAIndex].aiDifficultyLevel = 0; //Easy
		}
		else
		{
			appPlayerDataArray[USAIndex].playerType = 2; //AI player
			appPlayerDataArray[USAIndex].aiDifficultyLevel = 2; //Hard
		}
		// The rest don't much matter, but for completeness we'll fill them in.
		appPlayerDataArray[USAIndex].networkPlayerState = 0;
		appPlayerDataArray[USAIndex].networkPlayerTimer = 0;

        AnalyticsManager analyticsManager = AnalyticsManager.instance;
        String analyticsMatchID = AnalyticsManager.GenerateOfflineMatchID(slot);

        // Stores the match id per save slot and, after the start, as the active match, under
        // separate PlayerPrefs keys.
        PlayerPrefs.SetString("OfflineMatchID_" + slot.ToString(), analyticsMatchID);

        // Match type 2 means both players are human (reported as "passandplay"); otherwise it is 1
        // ("solo").
        int matchType = (m_PlayerLType == 0 && m_PlayerRType == 0) ? 2 : 1;
        String playerSide = String.Empty;
        if (matchType == 2)
        {
            playerSide = String.Empty;
        }
        else if (m_ChooseSidesMethod == 0)
        {
            // With chosen sides, the reported side is "USA" when the left player is human and
            // "USSR" when the human is on the right.
            playerSide = (m_PlayerLType == 0) ? "USA" : "USSR";
        }
        else if (m_ChooseSidesMethod == 1)
        {
            playerSide = "Random";
        }
        else
        {
            playerSide = "Bid";
        }

        analyticsManager.StartGameEvent(analyticsMatchID, matchType, "create_game", false, (matchType == 2) ? "passandplay" : "solo", gameType, playerSide, game.additionalInfluence);

        System.Random rand = new System.Random();

		// The save file names are published before the native start call, so they are already set
		// when the game runs.
		ScreenTransitions.s_shortFilename = UIC_OfflineGameList.GetShortFileName(slot);
		ScreenTransitions.s_fullFilename = UIC_OfflineGameList.GetFullFileName(slot);

		// Next() never returns a negative value, so the cast to uint keeps the number unchanged; a
		// fresh seed is drawn for each game.
		uint RNGseed = (uint)rand.Next();

		// Pinning keeps the object at a fixed address while native code reads it through the
		// pointer; the handle is freed straight after the call.
		GCHandle gameHandle = GCHandle.Alloc(game, GCHandleType.Pinned);
		TwilightLib.StartGame(gameHandle.AddrOfPinnedObject(), 2, appPlayerDataArray, RNGseed);
		gameHandle.Free();

		// Saving here as well means the options just used become the defaults next time.
		StoreSettings();
        PlayerPrefs.SetString("ActiveOfflineMatchID", analyticsMatchID);

        AnalyticsManager.instance.SetCurrentScreen("InGame", "OfflineCreateGame_InGame", null);

        ScreenManager.instance.LoadIntoGameScreen();
	}

	/// <summary>
	/// The order matters: stored values are applied to the toggles, locked content is switched off,
	/// and only then are the labels and player seats derived.
	/// </summary>
	void RetreiveSettings()
	{
		int prefValue = 0;
		bool boolPrefValue = false;

		prefValue = PlayerPrefs.GetInt("OfflineCreateGame_OptCards", 0);
		boolPrefValue = (prefValue == 0) ? false : true;
		Debug.Log("Value from OfflineCreateGame_OptCards = " + prefValue);

		if (m_optionalCards != null)
		{
			m_optionalCards.isOn = boolPrefValue;
		}

		prefValue = PlayerPrefs.GetInt("OfflineCreateGame_PromoPackOne", 0);
		boolPrefValue = (prefValue == 0) ? false : true;
		Debug.Log("Value from OfflineCreateGame_PromoPackOne = " + prefValue);

		if (m_promoPackOne != null)
		{
			m_promoPackOne.isOn = boolPrefValue;
		}

		prefValue = PlayerPrefs.GetInt("OfflineCreateGame_PromoPackTwo", 0);
		boolPrefValue = (prefValue == 0) ? false : true;
		Debug.Log("Value from OfflineCreateGame_PromoPackTwo = " + prefValue);

		if (m_promoPackTwo != null)
		{
			m_promoPackTwo.isOn = boolPrefValue;
		}

		prefValue = PlayerPrefs.GetInt("OfflineCreateGame_AlternateSpaceRace", 0);
		boolPrefValue = (prefValue == 0) ? false : true;
		Debug.Log("Value from OfflineCreateGame_AlternateSpaceRace = " + prefValue);

		if (m_alternateSpaceRace != null)
		{
			m_alternateSpaceRace.isOn = boolPrefValue;
		}

		if (m_debugLateWar != null)
		{
			prefValue = PlayerPrefs.GetInt("OfflineCreateGame_LateWar", 0);
			boolPrefValue = (prefValue == 0) ? false : true;
			Debug.Log("Value from OfflineCreateGame_LateWar = " + prefValue);

			m_debugLateWar.isOn = boolPrefValue;
		}

		if (m_chineseCivilWar != null)
		{
			prefValue = PlayerPrefs.GetInt("OfflineCreateGame_ChineseCivilWar", 0);
			boolPrefValue = (prefValue == 0) ? false : true;
			Debug.Log("Value from OfflineCreateGame_ChineseCivilWar = " + prefValue);

			m_chineseCivilWar.isOn = boolPrefValue;
		}

		if (m_turnZero != null)
		{
			prefValue = PlayerPrefs.GetInt("OfflineCreateGame_TurnZero", 0);
			boolPrefValue = (prefValue == 0) ? false : true;
			Debug.Log("Value from OfflineCreateGame_TurnZero = " + prefValue);

			m_turnZero.isOn = boolPrefValue;
		}
		
		if (m_StandardGame != null)
		{
			// Standard defaults to on and every other game type to off, so a first run shows a
			// standard game.
			prefValue = PlayerPrefs.GetInt("OfflineCreateGame_Standard", 1);
			boolPrefValue = (prefValue == 0) ? false : true;
			Debug.Log("Value from OfflineCreateGame_Standard = " + prefValue);

			m_StandardGame.isOn = boolPrefValue;
		}

		if (m_InAppPurchase != null) {
			uint scenarioFlags = m_InAppPurchase.GetAvailableScenarioFlags();

			// A saved Turn Zero choice that is no longer available falls back to Standard; locked
			// card packs are simply cleared.
			if (m_turnZero != null && m_turnZero.isOn && (scenarioFlags & 0x8) == 0) {
				if (m_StandardGame != null) {
					m_StandardGame.isOn = true;
				}
				m_turnZero.isOn = false;
			}

			uint cardFlags = m_InAppPurchase.GetAvailableAdditionalCardFlags();

			if (m_promoPackOne != null && m_promoPackOne.isOn && (cardFlags & 0x2) == 0) {
				m_promoPackOne.isOn = false;
			}

			if (m_promoPackTwo != null && m_promoPackTwo.isOn && (cardFlags & 0x4) == 0) {
				m_promoPackTwo.isOn = false;
			}

			if (m_alternateSpaceRace != null && m_alternateSpaceRace.isOn && (cardFlags & 0x8) == 0) {
				m_alternateSpaceRace.isOn = false;
			}
		}

		// Relabels from the toggles once they have been corrected for purchases.
		OnGameTypeChanged();

		prefValue = PlayerPrefs.GetInt("OfflineCreateGame_AdditionalInfluence", 0);
		Debug.Log("Value from OfflineCreateGame_AdditionalInfluence = " + prefValue);
		
		// Setting the slider does not refresh the labels here, so they are updated right after.
		m_AdditionalInfluence.value = prefValue;
		OnAdditionalInfluenceChanged();

		// The side toggles are restored after the influence labels, and OnEnterMenu's OnChooseSide
		// call refreshes the side method.
		prefValue = PlayerPrefs.GetInt("OfflineCreateGame_SidesStandard", 1);
		boolPrefValue = (prefValue == 0) ? false : true;
		Debug.Log("Value from OfflineCreateGame_SidesStandard = " + prefValue);

		m_sidesStandard.isOn = boolPrefValue;

		prefValue = PlayerPrefs.GetInt("OfflineCreateGame_SidesRandom", 0);
		boolPrefValue = (prefValue == 0) ? false : true;
		Debug.Log("Value from OfflineCreateGame_SidesRandom = " + prefValue);

		m_sidesRandom.isOn = boolPrefValue;

		m_PlayerLType = PlayerPrefs.GetInt("OfflineCreateGame_PlayerLType", 0);
		m_PlayerRType = PlayerPrefs.GetInt("OfflineCreateGame_PlayerRType", 0);
		
		// Two saved humans are turned into human versus easy AI on the right; any other saved pair
		// is kept as it is.
		if (m_PlayerLType == 0 && m_PlayerRType == 0)
		{
			m_PlayerRType = 1; //We require an AI for offline.
		}

		// Human seats take the current offline profile and enable their avatar buttons; AI seats
		// take the shared AI profile, and their buttons keep whatever state they already had.
		if (m_PlayerLType == 0)
		{
			m_profile1 = m_offlineProfileManager.GetCurrentProfile();
			m_Player1AvatarButtonText.SetActive(true);
			m_Player1AvatarButton.interactable = true;
		}
		else
		{
			m_profile1 = m_AIprofile;
		}

		if (m_PlayerRType == 0)
		{
			m_profile2 = m_offlineProfileManager.GetCurrentProfile();
			m_Player2AvatarButtonText.SetActive(true);
			m_Player2AvatarButton.interactable = true;
		}
		else
		{
			m_profile2 = m_AIprofile;
		}

		SetNames();
	}

	/// <summary>
	/// Writes the side and player-type fields and the slider value every time; each card or
	/// game-type key is written only when its toggle is assigned.
	/// </summary>
	void StoreSettings()
	{
		if (m_optionalCards != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_OptCards", m_optionalCards.isOn ? 1 : 0);
		}

		if (m_promoPackOne != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_PromoPackOne", m_promoPackOne.isOn ? 1 : 0);
		}

		if (m_promoPackTwo != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_PromoPackTwo", m_promoPackTwo.isOn ? 1 : 0);
		}

		if (m_alternateSpaceRace != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_AlternateSpaceRace", m_alternateSpaceRace.isOn ? 1 : 0);
		}

		if (m_chineseCivilWar != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_ChineseCivilWar", m_chineseCivilWar.isOn ? 1 : 0);
		}

		if (m_debugLateWar != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_LateWar", m_debugLateWar.isOn ? 1 : 0);
		}

		if (m_turnZero != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_TurnZero", m_turnZero.isOn ? 1 : 0);
		}
		
		if (m_StandardGame != null)
		{
			PlayerPrefs.SetInt("OfflineCreateGame_Standard", m_StandardGame.isOn ? 1 : 0);
		}

		PlayerPrefs.SetInt("OfflineCreateGame_SidesStandard", m_sidesStandard.isOn ? 1 : 0);

		PlayerPrefs.SetInt("OfflineCreateGame_SidesRandom", m_sidesRandom.isOn ? 1 : 0);

		PlayerPrefs.SetInt("OfflineCreateGame_PlayerLType", m_PlayerLType);

		PlayerPrefs.SetInt("OfflineCreateGame_PlayerRType", m_PlayerRType);

		PlayerPrefs.SetInt("OfflineCreateGame_AdditionalInfluence", (int)m_AdditionalInfluence.value);
	}
}
