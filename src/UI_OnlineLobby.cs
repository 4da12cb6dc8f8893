using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UI_OnlineLobby : UI_NetworkBase
{
	/// <summary>
	/// Public parameters
	/// </summary>

		//	Handle to the UIC_OnlineGameList object in the scene
		public UIC_OnlineGameList m_onlineGameList = null;


		// Confirmation popup (visible upon confirmation)
		public GameObject m_confirmPopup = null;


		// Confirmation popup handle to text
		public Text m_confirmPopupText = null;

		
		// Username 
		public Text m_userNameLabel = null;


		// User rating 
		public Text m_userRatingLabel = null;

		
		// Toggle: Active game list
		public Toggle m_Toggle_ActiveGameList = null;


		// Toggle: Completed game list
		public Toggle m_Toggle_CompletedGameList = null;


		// Toggle: Chat
		public Toggle m_Toggle_Chat = null;


        //  'New Chat' icon on 'Active Games' toggle, which appears when new game chat to read
        public GameObject m_ActiveListNewChatIcon = null;


        //  Base for notification icon displayed if there are active games
        public GameObject m_ActiveListCountBase = null;


        //  Text description of count of active games
        public Text m_ActiveListCountText = null;


        // 'New Chat' icon on 'Completed Games' toggle, which appears when new game chat to read
        public GameObject m_CompleteListNewChatIcon = null;


        //  Base for the notification icon displayed if there are completed games
		public GameObject m_CompleteListCountBase = null;


		//  Text description of count of completed games
		public Text m_CompleteListCountText = null;


		//	'Game List' heading
		public Text m_GameListHeader = null;


		//	Display of popup chat
		public GameObject m_Popup_Chat = null;


		//	Display of popup game list
		public GameObject m_Popup_GameList = null;


		//	Audio (beep) when selecting game slot
		public AudioSource m_selectSlotAudio = null;


		//	Screen containing copy of game we can join or view
		public UI_OnlineJoinViewGame m_joinGameScreen = null;
		

	/// <summary>
	/// Private members
	/// </summary>

		private UIP_GameSlot.ClickEventType		m_lastGameSlotClickEvent;
		private UIP_GameSlot					m_lastGameSlotSelected = null;


	/// <summary>
	/// Public methods
	/// </summary>

		/// <summary>
		/// Called when this menu screen is furthest active screen
		/// </summary>
		public void OnEnterMenu()
		{
		if( !Network.m_Network.m_bConnectedToServer )
		{
			TryNetworkReconnect();          // Show the network error modal popup if can't connect network
			return;
		}

		m_onlineGameList.Initialize( Network.m_Network, HandleClickOnSlot, this );

        //  In case returning from monitoring game
        Network.ClearMonitorGame();

		// Update display of local username and user rating (could change between browsing these menus)
		DisplayLocalPlayerProfile( (m_localPlayerProfile.userID == m_localUserID) );


		// Assume last active control is correct one - either Chat (displays all) or one of the two lists below
		if( (m_Toggle_Chat != null) && m_Toggle_Chat.isOn )
		{
			EnablePopupChat();
		}
		else
		if( (m_Toggle_ActiveGameList != null) && m_Toggle_ActiveGameList.isOn )
		{
			EnableActiveGameList();
		}
		else
		if( (m_Toggle_CompletedGameList != null) && m_Toggle_CompletedGameList.isOn )
		{
			EnableCompletedGameList();
		}

		
		// Update the number of active and completed games
		List<ShortSaveStruct> gameList = Network.GetActiveGameList();
		int count = gameList.Count;
		m_ActiveListCountBase.SetActive( count != 0 );
		m_ActiveListCountText.text = "" + count;

		gameList = Network.GetCompletedGameList();
		count = gameList.Count;
		m_CompleteListCountBase.SetActive( count != 0 );
		m_CompleteListCountText.text = "" + count;


		StartCoroutine( CheckForNewChat( true ) );
		StartCoroutine( CheckForNewChat( false ) );
		}


		/// <summary>
		/// Called when we close this screen (or CheckNetStatus temporarily closes
		/// </summary>
		/// <param name="bUnderPopup"></param>
		public void OnExitMenu( bool bUnderPopup )
		{
		StopAllCoroutines();
		m_onlineGameList.Destroy();
		}


		/// <summary>
		/// Confirm button has been pressed on confirmation popup
		/// </summary>
		public void OnConfirmButtonPressed()
		{
		// Close the popup
		m_confirmPopup.SetActive( false );


		switch( m_lastGameSlotClickEvent )
			{
			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkLaunchGame:		// Launch game this player's joined, or has an invite to join
				TwilightLib.NetworkLaunchGame( m_lastGameSlotSelected.GetNetworkGameID() );
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkAcceptInvite:		// Accept an invitation to another game
				TwilightLib.NetworkAcceptGameInvite( m_lastGameSlotSelected.GetNetworkGameID() );
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkResumeGame:		// Resume episodic game
				RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager analytics = RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager.instance;
				ShortSaveStruct curGameData = m_lastGameSlotSelected.GetGameSlotData();
                string gameID = "TS_" + m_lastGameSlotSelected.GetNetworkGameID().ToString();
                string playerSide = string.Empty;
                if (curGameData.player1ID == (long)UI_NetworkBase.m_localUserID && curGameData.player1Side != 0)
                    playerSide = curGameData.player1Side == ShortSaveStruct.PLAYER_SIDE_USSR ? "USSR" : "USA";
                else if (curGameData.player2ID == (long)UI_NetworkBase.m_localUserID && curGameData.player2Side != 0)
                    playerSide = curGameData.player2Side == ShortSaveStruct.PLAYER_SIDE_USSR ? "USSR" : "USA";
                else
                    playerSide = curGameData.chooseSidesMethod == (int)EChooseSidesMethod.RANDOM ? "Random" : "Bid";
                var gameType = "Standard Game";
                if (curGameData.scenario == (int)EScenarioType.CHINESECIVILWAR)
                    gameType = "Chinese Civil War";
                else if (curGameData.scenario == (int)EScenarioType.LATEWAR)
                    gameType = "Late War";
                else if (curGameData.scenario == (int)EScenarioType.TURNZERO)
                    gameType = "Turn Zero";
                analytics.StartGameEvent(gameID, 2,
                    "online_resume_game", true, "online", gameType, playerSide, curGameData.additionalInfluence);
				TwilightLib.NetworkResumeGame( (int)m_lastGameSlotSelected.GetNetworkGameID() );
                RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager.instance.SetCurrentScreen("InGame", "OnlineLobby_ResumeGame", null);
                ScreenManager.instance.LoadIntoGameScreen();
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteGame:		// Request to delete game
				TwilightLib.NetworkDeleteGame( m_lastGameSlotSelected.GetNetworkGameID() );
				m_onlineGameList.RemoveGameSlotFromList( m_lastGameSlotSelected );
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkForfeitGame:		// Request to forfeit game
				TwilightLib.NetworkForfeitGame( m_lastGameSlotSelected.GetNetworkGameID(), false );
				m_onlineGameList.RemoveGameSlotFromList( m_lastGameSlotSelected );
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkWithdrawFromGame:		// Withdraw from game you joined
				TwilightLib.NetworkWithdrawFromGame( m_lastGameSlotSelected.GetNetworkGameID() );
				m_onlineGameList.RemoveGameSlotFromList( m_lastGameSlotSelected );
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame:		// Delete Quick Match game request
				TwilightLib.NetworkDeleteMatchmakingGame( m_lastGameSlotSelected.GetNetworkGameID() );
				m_onlineGameList.RemoveGameSlotFromList( m_lastGameSlotSelected );
			break;
			}

		// Update the number of active games
		List<ShortSaveStruct> gameList = Network.GetActiveGameList();
		int count = gameList.Count;
		m_ActiveListCountBase.SetActive( count != 0 );
		m_ActiveListCountText.text = "" + count;
		}


		/// <summary>
		/// Cancel button has been pressed on confirmation popup
		/// </summary>
		public void OnCancelButtonPressed()
		{
		// Close the popup
		m_confirmPopup.SetActive( false );

		m_lastGameSlotSelected.TurnOnDeleteMode( false );
		}


		/// <summary>
		/// A toggle on the button bar at the bottom of this screen has ben pressed -
		/// display either the popup chat list, active game list, or completed game list
		/// </summary>
		/// <param name="pressed">Pressed.</param>
		public void OnToggleButtonPressed( Toggle pressed )
		{
		if( pressed == null )
			return;


		if( pressed.isOn == false )	// PointerUp pops, don't know why
			return;


		if( pressed == m_Toggle_Chat )
		{
			EnablePopupChat();
		}
		else
		if( pressed == m_Toggle_ActiveGameList )
		{
			EnableActiveGameList();
		}
		else
		if( pressed == m_Toggle_CompletedGameList )
		{
			EnableCompletedGameList();
		}
		}


		/// <summary>
		/// Show the popup chat instead of the game list
		/// </summary>
		public void EnablePopupChat()
		{
		if( m_Popup_GameList != null )
			m_Popup_GameList.SetActive( false );


		// Set scroll rect content back to top
		if( m_onlineGameList != null )
			{
			m_onlineGameList.EnableGameList( false, false );
			}


		if( m_Popup_Chat != null )
			{
            m_Popup_Chat.GetComponent<Popup_Chat>().UpdateDisplay(0);   // Game ID ignored, since shows all chat
			m_Popup_Chat.SetActive( true );
			}
		}


		/// <summary>
		/// Show the game list instead of the popup chat
		/// </summary>
		public void EnableActiveGameList()
		{
		if( m_Popup_Chat != null )
			m_Popup_Chat.SetActive( false );


		if( m_Popup_GameList != null )
			m_Popup_GameList.SetActive( true );


		// Set scroll rect content back to top
		if( m_onlineGameList != null )
			{
			m_onlineGameList.EnableGameList( true, false );
			}


		m_GameListHeader.text = "GAME LIST";
		}
		

		/// <summary>
		/// Show the completed game list instead of the popup chat
		/// </summary>
		public void EnableCompletedGameList()
		{
		if( m_Popup_Chat != null )
			m_Popup_Chat.SetActive( false );


		if( m_Popup_GameList != null )
			m_Popup_GameList.SetActive( true );


		// Ensure scroll rect content back back to top
		if( m_onlineGameList != null )
			{
			m_onlineGameList.EnableGameList( true, true );
			}


		m_GameListHeader.text = "COMPLETED GAME LIST";
		}


		/// <summary>
		/// Check if either of the two game lists (completed/incomplete list) has a new chat
		/// message to read
		/// </summary>
		/// <param name="bIsCompleteList">If set to <c>true</c> check completed games</param>
		/// <returns>IEnumerator</returns>
		private IEnumerator CheckForNewChat( bool bIsCompleteList )
		{
		bool bIsFirstLoop = true;

		while( true )
			{
			// Get the game list (active or completed)
			List<ShortSaveStruct> gameList;

			if( bIsCompleteList )
				{
    			gameList = Network.GetCompletedGameList();
				}
			else
				{
    			gameList = Network.GetActiveGameList();
				}


			{
				// Check if any game slot has a new chat message
				bool isActive = false;

				for( int idx=0; idx<gameList.Count; idx++ )
				{
				uint gameID = (uint)gameList[idx].gameID;

				uint chatPosition = TwilightLib.NetworkGetChatPosition( gameID );
				uint lastMessage = TwilightLib.NetworkGetLastChatMessageIndex( gameID );

				if( chatPosition < lastMessage )
					{
					isActive = true;
					break;
					}
				}

				if( bIsCompleteList )
				{
					m_CompleteListNewChatIcon.SetActive( isActive );
				}
				else
				{
					m_ActiveListNewChatIcon.SetActive( isActive );
				}


				// Poll for new chat
				yield return new WaitForSeconds( 60 + ((bIsCompleteList && bIsFirstLoop) ? 30 : 0) );
			}

			bIsFirstLoop = false;
			}
		}


	/// <summary>
	/// Protected methods
	/// </summary>

		/// <summary>
		/// Virtual - Take action on network start
		/// </summary>
		protected override void NetworkStart()
		{
		}
		

		/// <summary>
		/// Virtual - Take action when the network object is destroyed
		/// </summary>
		protected override void NetworkOnDestroy()
		{
		}


		/// <summary>
		/// A game slot has been clicked upon
		/// </summary>
		/// <param name="slot">Game slot that was clicked upon</param>
		/// <param name="evt">Type of click event on the slot</param>
		private void HandleClickOnSlot( UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt )
		{
        if ( evt == UIP_GameSlot.ClickEventType.Evt_Click_NetworkLaunchGame
            || evt == UIP_GameSlot.ClickEventType.Evt_Click_NetworkAcceptInvite
            || evt == UIP_GameSlot.ClickEventType.Evt_Click_NetworkResumeGame )
        {
            GameObject inappManager = GameObject.Find("/InAppPurchase Manager");
            if (inappManager == null)
                return;
            InAppPurchaseWrapper inAppPurchaseWrapper = inappManager.GetComponent<InAppPurchaseWrapper>();
            if (inAppPurchaseWrapper == null)
                return;

            var gameData = slot.GetGameSlotData();
            uint gameScenarioFlags = (uint)1 << (int)gameData.scenario;
            if ((gameScenarioFlags & inAppPurchaseWrapper.GetAvailableScenarioFlags()) != gameScenarioFlags)
                return;
            if ((gameData.useOptionalCards & inAppPurchaseWrapper.GetAvailableAdditionalCardFlags()) != gameData.useOptionalCards)
                return;
        }

		switch( evt )
			{
			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkLaunchGame:	// Launch game this player's joined, or has an invite to join
				{
				// Play slot selection audio
				if( m_selectSlotAudio != null )
					m_selectSlotAudio.Play();


				TwilightLib.NetworkLaunchGame( slot.GetNetworkGameID() );
				}
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkAcceptInvite:	// Accept an invitation to another game
				{
				// Play slot selection audio
				if( m_selectSlotAudio != null )
					m_selectSlotAudio.Play();


				// Accept from Join Game Screen (has details of other player, and continue here)
				if( m_joinGameScreen != null )
				{
					m_joinGameScreen.SetGameData( slot.GetGameSlotData(), true );
                    ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.ViewAndJoinGame, "OnlineLobby_GameDetails");
				}
				else	// Old style in-response-to-the which-side-to-play?
				{
					m_confirmPopupText.text = "Do you want to accept the game invite?";
					m_confirmPopup.SetActive( true );
				}
				}
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkResumeGame:	// Resume episodic game
				RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager analytics = RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager.instance;
                ShortSaveStruct curGameData = slot.GetGameSlotData();
                string gameID = "TS_" + slot.GetNetworkGameID().ToString();
                string playerSide = string.Empty;
                if (curGameData.player1ID == (long)UI_NetworkBase.m_localUserID && curGameData.player1Side != 0)
                    playerSide = curGameData.player1Side == ShortSaveStruct.PLAYER_SIDE_USSR ? "USSR" : "USA";
                else if (curGameData.player2ID == (long)UI_NetworkBase.m_localUserID && curGameData.player2Side != 0)
                    playerSide = curGameData.player2Side == ShortSaveStruct.PLAYER_SIDE_USSR ? "USSR" : "USA";
                else
                    playerSide = curGameData.chooseSidesMethod == (int)EChooseSidesMethod.RANDOM ? "Random" : "Bid";
                var gameType = "Standard Game";
                if (curGameData.scenario == (int)EScenarioType.CHINESECIVILWAR)
                    gameType = "Chinese Civil War";
                else if (curGameData.scenario == (int)EScenarioType.LATEWAR)
                    gameType = "Late War";
                else if (curGameData.scenario == (int)EScenarioType.TURNZERO)
                    gameType = "Turn Zero";
                analytics.StartGameEvent(gameID, 2,
                    "online_resume_game", true, "online", gameType, playerSide, curGameData.additionalInfluence);
				TwilightLib.NetworkResumeGame( (int)slot.GetNetworkGameID() );
                RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager.instance.SetCurrentScreen("InGame", "OnlineLobby_ResumeGame", null);
                ScreenManager.instance.LoadIntoGameScreen();
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteGame:	// Request to delete game
				{
				// Play slot selection audio
				if( m_selectSlotAudio != null )
					m_selectSlotAudio.Play();


				// Confirm?
				m_confirmPopupText.text = "Do you want to delete this game?";
				m_confirmPopup.SetActive( true );
				slot.TurnOnDeleteMode( true );
				}
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkForfeitGame:		// Request to forfeit game
				{
				// Play slot selection audio
				if( m_selectSlotAudio != null )
					m_selectSlotAudio.Play();


				// Confirm?
				m_confirmPopupText.text = "Are you sure you want to forfeit this game?";
				m_confirmPopup.SetActive( true );
				slot.TurnOnDeleteMode( true );
				}
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkWithdrawFromGame:		// Withdraw from game you joined
				{
				// Play slot selection audio
				if( m_selectSlotAudio != null )
					m_selectSlotAudio.Play();


				// Confirm?
				m_confirmPopupText.text = "Are you sure you want\nto withdraw from\nthis game?";
				m_confirmPopup.SetActive( true );
				slot.TurnOnDeleteMode( true );
				}
			break;

			case UIP_GameSlot.ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame:	// Delete Quick Match game request
				{
				// Play slot selection audio
				if( m_selectSlotAudio != null )
					m_selectSlotAudio.Play();


				// Confirm?
				m_confirmPopupText.text = "Are you sure you want to delete this Quick Match request?";
				m_confirmPopup.SetActive( true );
				slot.TurnOnDeleteMode( true );
				}
			break;

			default:	// Default is take to the view/join game screen
				{
				// Play slot selection audio
				if( m_selectSlotAudio != null )
					m_selectSlotAudio.Play();

				if( m_joinGameScreen != null )
				{
					m_joinGameScreen.SetGameData( slot.GetGameSlotData(), false );
                    ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.ViewAndJoinGame, "OnlineLobby_GameDetails");
				}
				}
			break;
			}


		// Update the number of active games
		List<ShortSaveStruct> gameList = Network.GetActiveGameList();
		int count = gameList.Count;
		m_ActiveListCountBase.SetActive( count != 0 );
		m_ActiveListCountText.text = "" + count;


		// Remember last game slot clicked upon
		m_lastGameSlotClickEvent = evt;
		m_lastGameSlotSelected = slot;
		}


		/// <summary>
		/// Handle a network event
		/// </summary>
		/// <param name="eventType">event type</param>
		/// <param name="eventData">event parameters</param>
		protected override void NetworkEventCallback( NetworkEvent.EventType eventType, int eventData )
		{
		base.NetworkEventCallback( eventType, eventData );


		switch( eventType )
			{
			case NetworkEvent.EventType.Event_UpdatedPlayerProfile:
				if( eventData == (long)UI_NetworkBase.m_localUserID )
				{
					DisplayLocalPlayerProfile( true );
				}
			break;
			}
		}


	/// <summary>
	/// Private methods
	/// </summary>

		/// <summary>
		/// Called once per frame
		/// </summary>
		private void Update()
		{
		}


		/// <summary>
		/// Toggle the display of the local username and user rating
		/// </summary>
		/// <param name="bVisible">If set to <c>true</c> display otherwise hide the UI</param>
		private void DisplayLocalPlayerProfile( bool bVisible )
		{
		// Hide the UI elements?
		m_userNameLabel.enabled = bVisible;
		m_userRatingLabel.enabled = bVisible;


		// Display the username and user rating?
		if( bVisible )
			{
			m_userNameLabel.text = m_localPlayerProfile.displayName;
			m_userRatingLabel.text = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();

			// Update the chat with the local username (in case it's chosen)
			m_Popup_Chat.GetComponent<Popup_Chat>().SetLocalUsername( m_localPlayerProfile.displayName );
			}
		else	// Request local player profile update (causes further call)
			{
			RequestLocalPlayerProfile( null );
			}
		}
	}
