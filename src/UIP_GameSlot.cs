/*
 * A Unity UI component that shows one saved or networked game as a row in a game list and turns
 * taps on it into typed click events for a listener. SetData resets every widget, stores the
 * ShortSaveStruct, maps each player to the US panel (index 0) or the USSR panel (index 1), and
 * fills names, ratings, scenario icons, timers and status text according to the slot type and the
 * network game state. InitializeNetwork has to run before SetData for an opponent online-status
 * request to be queued, and NetworkEventCallback later fills in the status indicator. Update
 * refreshes the turn timer or the matchmaking expiry text only while the slot overlaps the screen
 * vertically, and a coroutine counts the matchmaking expiry down. OnPressSlot and OnPressDelete
 * pick their event from the type, state and flags that SetData left behind.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CardTitles;

using TwilightEnums;

public class UIP_GameSlot : MonoBehaviour
{
	/// <summary>
	/// The declaration order fixes the integer values that SetData casts from
	/// save_struct.gameState, so reordering members changes how stored states are read.
	/// </summary>
	public enum ENetworkGameState
	{
		E_GAMESTATE_OFFLINE,
		E_GAMESTATE_STAGING,
		E_GAMESTATE_PLAYING,
		E_GAMESTATE_COMPLETED,
		E_GAMESTATE_ARCHIVED,
	}

	/// <summary>
	/// Compared as integers against player1State and player2State for the forfeit and invited
	/// checks, so member order fixes the stored values.
	/// </summary>
	public enum ENetworkUserState
	{
		E_USERSTATE_OFFLINE,
		E_USERSTATE_READY,
		E_USERSTATE_INVITED,
		E_USERSTATE_PLAYING,
		E_USERSTATE_FORFEIT,
		E_USERSTATE_FINISHED
	}

	/// <summary>
	/// Cast from save_struct.player1Side and player2Side; GetPlayerGameObjectIndex maps US to panel
	/// 0, USSR to panel 1 and unknown to -1.
	/// </summary>
	public enum PlayerSide
	{
		E_PLAYERSIDE_UNKNOWN,
		E_PLAYERSIDE_USSR,
		E_PLAYERSIDE_US
	}

	/// <summary>
	/// Evt_Click_Unknown is still delivered to the listener when no action fits the current slot
	/// type and state.
	/// </summary>
	public enum ClickEventType
	{
		Evt_Click_Unknown,
		Evt_Click_LoadOfflineGame,
		Evt_Click_DeleteOfflineGame,
		Evt_Click_NetworkLaunchGame,
		Evt_Click_NetworkAcceptInvite,
		Evt_Click_NetworkResumeGame,
		Evt_Click_NetworkJoinGame,
		Evt_Click_NetworkDeleteGame,
		Evt_Click_NetworkForfeitGame,
		Evt_Click_NetworkWithdrawFromGame,
		Evt_Click_NetworkDeleteMatchmakingGame,
	}

	/// <summary>
	/// The slot passes itself so the listener can read its save data, save paths or network game
	/// ID.
	/// </summary>
	public delegate void ClickCallback(UIP_GameSlot slot, ClickEventType evt);

	/// <summary>
	/// Selects which branch SetData, OnPressSlot, OnPressDelete and UpdateStatusText take for this
	/// slot.
	/// </summary>
	public enum ESlotType
	{
		Active_Offline,
		Active_Online,
		Available,
		Matchmaking
	}

	/// <summary>
	/// Widgets for one player panel; the code indexes panels 0 and 1 directly, so the array needs
	/// at least two entries.
	/// </summary>
	[System.Serializable]
	public struct PlayerInfoGameObjects
	{
		public Text m_playerText;
		public Text m_playerRating;

		public GameObject m_activePlayerObject;

		public GameObject m_playerStatusIndicatorRoot;
		public GameObject m_playerStatusOffline;
		public GameObject m_playerStatusOnline;
		public GameObject m_playerStatusUnknown;

		public GameObject m_playerBidAvatar;
		public GameObject m_playerUnknownAvatar;
		public GameObject m_playerTypeIconBase;
		public GameObject m_playerHumanIcon;
		public GameObject m_playerAIEasyIcon;
		public GameObject m_playerAIHardIcon;

		public Image m_playerBannerImage;
		/// <summary>
		/// Banner colour used when sides are fixed; the blank colour replaces it while sides are
		/// still to be decided by bid or at random.
		/// </summary>
		public Color m_playerBannerColor;
		public Color m_playerBannerColorBlank;
	}

	public PlayerInfoGameObjects[] m_playerInfoGameObjects;

	public Text m_gameIDText;
	public Text m_turnText;
	public Text m_timer;
	public Text m_roundText;
	public Text m_mainText;

	/// <summary>
	/// Applied to the name and rating of an online player whose state is forfeit.
	/// </summary>
	public Color m_forfeitTextColor;

	public GameObject m_optionalCardsIcon;
	public GameObject m_lateWarIcon;
	public GameObject m_chineseCivilWarIcon;
	public GameObject m_turnZeroIcon;
	public GameObject m_promoPackOneIcon;
	public GameObject m_promoPackTwoIcon;
	public GameObject m_alternateSpaceRaceIcon;
	
	public	GameObject	m_deleteOverlay;
	public	GameObject	m_selectedOverlay;
	public  GameObject	m_newChatIcon;

	public	GameObject	m_USSR_Influence;
	public	GameObject	m_USA_Influence;
	public	Text		m_InfluenceText_USA;
	public	Text		m_InfluenceText_USSR;

	public Button			m_deleteButton;
	/// <summary>
	/// Set in the inspector and read only by IsVisible; Update uses the m_rectTransform fetched in
	/// Awake instead.
	/// </summary>
	public RectTransform	m_RectTransform;
	public GameObject		m_avatarUSA_Lock;
	public GameObject		m_avatarUSSR_Lock;

	public GameObject		m_deleteButtonObj;

	private Network											m_network;
	private ClickCallback									m_callback;
	/// <summary>
	/// Kept so that SetData and OnDestroy can stop a running countdown before another one starts.
	/// </summary>
	private Coroutine										m_matchmakingTimerCoroutine;
	/// <summary>
	/// Original name and rating colours, captured on the first SetData and restored on every later
	/// call, so a forfeit colour does not stay when the slot is reused.
	/// </summary>
	private Color[]											m_playerTextColors;
	private Color[]											m_playerRatingColors;

	private ShortSaveStruct		m_save_struct;
	private ESlotType							m_type;
	private ENetworkGameState					m_state;
	private RectTransform						m_rectTransform;

	private string								m_savePathShort;
	private string								m_savePathFull;

	private uint								m_GameID;
	private int									m_gameSlotIndex;
	private int							 		m_saveDataSize;
	private int									m_worldDataVersion;

	/// <summary>
	/// In matchmaking slots SetData sets player 1 to the local user rather than reading it from the
	/// save struct.
	/// </summary>
	private int									m_player1ID;
	private int									m_player2ID;

	/// <summary>
	/// Panel index for each player, or -1 when that player has no panel.
	/// </summary>
	private int									m_player1GameObjectsIndex;
	private int									m_player2GameObjectsIndex;
	/// <summary>
	/// -1 unless the slot is a matchmaking request; while it is 0 or above, Update rewrites that
	/// panel's text with the rating range and expiry.
	/// </summary>
	private int									m_matchmakingOpponentGameObjectIndex;

	/// <summary>
	/// Read from the save struct's currentTurnPlayerIndex field in matchmaking slots; 0 or less is
	/// shown as "Any".
	/// </summary>
	private int									m_matchmakingRatingDifference;
	/// <summary>
	/// Total expiry seconds taken from player1Timer; the remaining value is counted down by
	/// ProcessMatchmakingExpireTimer.
	/// </summary>
	private uint								m_matchmakingExpireTime;
	private uint								m_matchmakingExpireTimeRemaining;

	private uint								m_localPlayerID;

	/// <summary>
	/// 0 requests player 1's status, 1 requests player 2's, and -1 (set by InitializeNetwork)
	/// requests nothing.
	/// </summary>
	private int									m_requestOnlineStatusUserIndex;

	/// <summary>
	/// Read by UpdateStatusText to pick delete, withdraw or forfeit wording; SetData resets it to
	/// false.
	/// </summary>
	private bool								m_bDeleteMode;
	private bool								m_bOwner;
	private bool 								m_bReadyToStart;
	private bool								m_bInvited;
	private bool								m_bDisplayPlayerTimers;
	private bool								m_bNeedsOnlineStatusUpdate;
	private bool								m_bNetworkInitialized;

	/// <summary>
	/// True once SetData has queued a status request for an online slot; cleared when
	/// NetworkEventCallback receives the matching user's status.
	/// </summary>
	public bool NeedsOnlineStatusUpdate()
	{
		return m_bNeedsOnlineStatusUpdate;
	}

	/// <summary>
	/// Returns the ID of the player chosen by SetData, or 0 when the request index is neither 0 nor
	/// 1.
	/// </summary>
	public uint GetOnlineStatusUpdateUserId()
	{
		if(m_requestOnlineStatusUserIndex == 0)
			return (uint)m_player1ID;
		else if(m_requestOnlineStatusUserIndex == 1)
			return (uint)m_player2ID;
		return 0;
	}

	public string GetShortSavePath()
	{
		return m_savePathShort;
	}

	public void SetShortSavePath(string s)
	{
		m_savePathShort = s;
	}
		
	public string GetFullSavePath()
	{
		return m_savePathFull;
	}

	public void SetFullSavePath(string s)
	{
		m_savePathFull = s;
	}

	public int GetSlotIndex()
	{
		return m_gameSlotIndex;
	}
		
	public void SetSlotIndex(int i)
	{
		m_gameSlotIndex = i;
	}

	/// <summary>
	/// Set only for offline slots; for other slot types it keeps whatever value an earlier call
	/// stored.
	/// </summary>
	public int GetDataSize()
	{
		return m_saveDataSize;
	}

	public int GetDataVersion()
	{
		return m_worldDataVersion;
	}

	/// <summary>
	/// The save struct's gameID cast to uint; it is also the key used for timer and chat lookups.
	/// </summary>
	public uint GetNetworkGameID()
	{
		return m_GameID;
	}

	void Start()
	{
	}

	/// <summary>
	/// Counts the slot as visible when at least one of its four world corners lies inside the
	/// screen rectangle; a slot larger than the screen with every corner outside reports false.
	/// </summary>
	public bool IsVisible()
	{
		Rect screenRect = new Rect( 0, 0, Screen.width, Screen.height );
		Vector3[] corners = new Vector3[4];
		m_RectTransform.GetWorldCorners( corners );
		for ( int i = 0; i < 4; ++i )
		{
			if ( screenRect.Contains( corners[i] ) )
			{
				return true;
			}
		}

		return false;
	}		

	/// <summary>
	/// Registers the event handler only once; a second call logs an error and keeps the first
	/// network. SetData checks m_bNetworkInitialized, so call this before it if online status
	/// should be requested.
	/// </summary>
	public void InitializeNetwork(Network network)
	{			
		if(!m_bNetworkInitialized)
		{
			m_network = network;
			m_requestOnlineStatusUserIndex = -1;
			m_bNeedsOnlineStatusUpdate = false;

			network.AddNetworkEventHandler(new Network.NetworkEventDelegate(NetworkEventCallback));

			m_bNetworkInitialized = true;
		}
		else
		{
			Debug.LogError("ERROR: Trying to call UIP_GameSlot::InitializeNetwork multiple times");
		}
	}

	/// <summary>
	/// Caches the local player ID before any SetData call, because SetData compares player IDs
	/// against it for ownership, highlights and status requests.
	/// </summary>
	void Awake()
	{
		m_rectTransform = GetComponent<RectTransform>();
		m_localPlayerID = Network.NetworkGetLocalID();
	}

	/// <summary>
	/// Unregisters from the network and stops the matchmaking countdown so neither reaches this
	/// component after it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if(m_bNetworkInitialized)
		{
			m_network.RemoveNetworkEventHandler(new Network.NetworkEventDelegate(NetworkEventCallback));
			m_bNetworkInitialized = false;
		}

		if(m_matchmakingTimerCoroutine != null)
		{
			StopCoroutine(m_matchmakingTimerCoroutine);
			m_matchmakingTimerCoroutine = null;
		}
	}

	/// <summary>
	/// Acts only on online-status events whose user ID matches the player SetData asked about and
	/// who has a panel. For example, with request index 1, player 2 ID 42 and panel 1, an event
	/// carrying 42 shows panel 1's indicator and clears the pending flag; any other ID leaves the
	/// flag set.
	/// </summary>
	void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		if(eventType == NetworkEvent.EventType.Event_UpdatedOnlineStatus)
		{
			int userID = eventData;
			if(m_requestOnlineStatusUserIndex == 0 && m_player1ID == userID && m_player1GameObjectsIndex >= 0)
			{
				PlayerOnlineStatus playerStatus = (PlayerOnlineStatus)Network.GetUserOnlineStatus((uint)userID);
				OnlineStatusIndicatorsSetActive(m_player1GameObjectsIndex, true);
				UpdatePlayerOnlineStatus(m_player1GameObjectsIndex, playerStatus);
				m_bNeedsOnlineStatusUpdate = false;
			}
			else if(m_requestOnlineStatusUserIndex == 1 && m_player2ID == userID && m_player2GameObjectsIndex >= 0)
			{
				PlayerOnlineStatus playerStatus = (PlayerOnlineStatus)Network.GetUserOnlineStatus((uint)userID);
				OnlineStatusIndicatorsSetActive(m_player2GameObjectsIndex, true);
				UpdatePlayerOnlineStatus(m_player2GameObjectsIndex, playerStatus);
				m_bNeedsOnlineStatusUpdate = false;
			}
		}
	}

	public void SetClickListener(ClickCallback cb)
	{
		m_callback = cb;
	}

	/// <summary>
	/// Staging games launch when they are ready and the local user owns them, otherwise accept an
	/// invite if the user was invited; playing or completed games resume; available slots join.
	/// Every other case, matchmaking included, sends Evt_Click_Unknown.
	/// </summary>
	public void OnPressSlot()
	{
		ClickEventType clickEvent = ClickEventType.Evt_Click_Unknown;
		switch(m_type)
		{
		case ESlotType.Active_Offline:
			clickEvent = ClickEventType.Evt_Click_LoadOfflineGame;
			break;

		case ESlotType.Active_Online:
			{
				if(m_state == ENetworkGameState.E_GAMESTATE_STAGING)
				{
					if(m_bReadyToStart && m_bOwner)
					{
						clickEvent = ClickEventType.Evt_Click_NetworkLaunchGame;
					}
					else if(m_bInvited)
					{
						clickEvent = ClickEventType.Evt_Click_NetworkAcceptInvite;
					}
				}
				else if(m_state == ENetworkGameState.E_GAMESTATE_PLAYING || m_state == ENetworkGameState.E_GAMESTATE_COMPLETED)
				{
					clickEvent = ClickEventType.Evt_Click_NetworkResumeGame;
				}
			}
			break;

		case ESlotType.Available:
			{
				clickEvent = ClickEventType.Evt_Click_NetworkJoinGame;
			}
			break;

		}
		if(m_callback != null)
		{
			m_callback(this, clickEvent);
		}
	}

	/// <summary>
	/// Staging games are deleted by their owner and withdrawn from by anyone else; other online
	/// states forfeit, except completed games, which send Evt_Click_Unknown, as available slots do.
	/// </summary>
	public void OnPressDelete()
	{
		ClickEventType clickEvent = ClickEventType.Evt_Click_Unknown;

		switch(m_type)
		{
		case ESlotType.Active_Offline:
			clickEvent = ClickEventType.Evt_Click_DeleteOfflineGame;
			break;

		case ESlotType.Active_Online:
			{
				if(m_state == ENetworkGameState.E_GAMESTATE_STAGING)
				{
					if(m_bOwner)
					{
						clickEvent = ClickEventType.Evt_Click_NetworkDeleteGame;
					}
					else
					{
						clickEvent = ClickEventType.Evt_Click_NetworkWithdrawFromGame;
					}
				}
				else if(m_state != ENetworkGameState.E_GAMESTATE_COMPLETED)
				{
					clickEvent = ClickEventType.Evt_Click_NetworkForfeitGame;
				}
			}
			break;

		case ESlotType.Matchmaking:
			{
				clickEvent = ClickEventType.Evt_Click_NetworkDeleteMatchmakingGame;
			}
			break;

		}
		if(m_callback != null)
		{
			m_callback(this, clickEvent);
		}
	}

	/// <summary>
	/// Visibility is tested on vertical extent only: a slot whose corners span y from -50 to 30 has
	/// maxY 30 ≥ 0 and is refreshed. Both blocks may run in the same frame.
	/// </summary>
	void Update()
	{
		if(m_bDisplayPlayerTimers)
		{
			Vector3[] corners = new Vector3[4];
			m_rectTransform.GetWorldCorners(corners);
			float maxY = Mathf.Max(new float[]{corners[0].y, corners[1].y, corners[2].y, corners[3].y});
			float minY = Mathf.Min(new float[]{corners[0].y, corners[1].y, corners[2].y, corners[3].y});
			if(maxY >= 0 && minY <= Screen.height)
			{
				UpdatePlayerTimers();
			}
		}

		if(m_matchmakingOpponentGameObjectIndex >= 0)
		{
			Vector3[] corners = new Vector3[4];
			m_rectTransform.GetWorldCorners(corners);
			float maxY = Mathf.Max(new float[]{corners[0].y, corners[1].y, corners[2].y, corners[3].y});
			float minY = Mathf.Min(new float[]{corners[0].y, corners[1].y, corners[2].y, corners[3].y});
			if(maxY >= 0 && minY <= Screen.height)
			{
				UpdateMatchmakingTimer();
			}
		}
	}

	public ShortSaveStruct GetGameSlotData()
	{
		return m_save_struct;
	}

	public void SetDeleteButtonVisible(bool bVisible)
	{
		if(m_deleteButtonObj != null)
		{
			m_deleteButtonObj.SetActive(bVisible);
		}
	}

	/// <summary>
	/// Resets all widgets first because slots are refilled in place, then derives panels, icons and
	/// state from save_struct; the order matters since later steps read the panel indexes and flags
	/// set earlier.
	/// </summary>
	public void SetData(ShortSaveStruct save_struct, ESlotType slotType)
	{			
		// Cleared first so Update stops rewriting matchmaking text on a reused slot; the old
		// countdown is stopped before a new one can start.
		m_matchmakingOpponentGameObjectIndex = -1;

		if(m_matchmakingTimerCoroutine != null)
		{
			StopCoroutine(m_matchmakingTimerCoroutine);
			m_matchmakingTimerCoroutine = null;
		}

		m_bDeleteMode = false;
		m_bOwner = false;
		m_bReadyToStart = false;
		m_bInvited = false;
		m_bDisplayPlayerTimers = false;

		m_gameIDText.enabled = false;
		m_turnText.enabled = false;
		m_timer.enabled = false;
		m_roundText.enabled = false;
		m_mainText.enabled = false;

		if(m_optionalCardsIcon != null)
		{
			m_optionalCardsIcon.SetActive(false);
		}
		if(m_lateWarIcon != null)
		{
			m_lateWarIcon.SetActive(false);
		}
		if(m_chineseCivilWarIcon != null)
		{
			m_chineseCivilWarIcon.SetActive(false);
		}
		if(m_turnZeroIcon != null)
		{
			m_turnZeroIcon.SetActive(false);
		}
		if(m_promoPackOneIcon != null)
		{
			m_promoPackOneIcon.SetActive(false);
		}
		if(m_promoPackTwoIcon != null)
		{
			m_promoPackTwoIcon.SetActive(false);
		}
		if(m_alternateSpaceRaceIcon != null)
		{
			m_alternateSpaceRaceIcon.SetActive(false);
		}

		// Runs once per component, while the colours still hold their starting values.
		if(m_playerTextColors == null)
		{
			m_playerTextColors = new Color[m_playerInfoGameObjects.Length];
			m_playerRatingColors = new Color[m_playerInfoGameObjects.Length];
			for(int i = 0; i < m_playerInfoGameObjects.Length; ++i)
			{
				m_playerTextColors[i] = m_playerInfoGameObjects[i].m_playerText.color;
				m_playerRatingColors[i] = m_playerInfoGameObjects[i].m_playerRating.color;
			}
		}

		for(int i = 0; i < m_playerInfoGameObjects.Length; ++i)
		{
			m_playerInfoGameObjects[i].m_playerText.enabled = false;
			m_playerInfoGameObjects[i].m_playerRating.enabled = false;
			m_playerInfoGameObjects[i].m_playerText.color = m_playerTextColors[i];
			m_playerInfoGameObjects[i].m_playerRating.color = m_playerRatingColors[i];
			m_playerInfoGameObjects[i].m_activePlayerObject.SetActive(false);
			m_playerInfoGameObjects[i].m_playerStatusIndicatorRoot.SetActive(false);
		}

		m_save_struct = save_struct;

		// A positive value is shown on the US marker and a negative one on the USSR marker with
		// its sign flipped, so -2 displays as "+2".
		if(save_struct.additionalInfluence > 0)
		{
			m_USA_Influence.SetActive( true );
			m_USSR_Influence.SetActive( false );
			m_InfluenceText_USA.text = "+" + save_struct.additionalInfluence.ToString();
		}
		else if(save_struct.additionalInfluence < 0)
		{
			m_USSR_Influence.SetActive( true );
			m_USA_Influence.SetActive( false );
			m_InfluenceText_USSR.text = "+" + ((-1) * save_struct.additionalInfluence).ToString();
		}
		else
		{
			m_USSR_Influence.SetActive( false );
			m_USA_Influence.SetActive( false );
		}

		m_type = slotType;

		m_state = ENetworkGameState.E_GAMESTATE_OFFLINE;
		m_GameID = (uint)save_struct.gameID;

		// The local user is always player 1 of a matchmaking request; player 2 comes from the save
		// struct.
		if(slotType != ESlotType.Matchmaking)
		{
			m_player1ID = save_struct.player1ID;
			m_player2ID = save_struct.player2ID;
		}
		else
		{
			m_player1ID = (int)m_localPlayerID;
			m_player2ID = save_struct.player2ID;
		}

		m_player1GameObjectsIndex = GetPlayerGameObjectIndex((PlayerSide)save_struct.player1Side);
		m_player2GameObjectsIndex = GetPlayerGameObjectIndex((PlayerSide)save_struct.player2Side);

		EChooseSidesMethod chooseSidesMethod = (EChooseSidesMethod)save_struct.chooseSidesMethod;

		// With no side stored for player 1, a creator-chosen side puts player 1 on that panel;
		// player 2 gets the other panel only if there is an opponent ID or the game is offline.
		if(m_player1GameObjectsIndex < 0)
		{
			if(chooseSidesMethod == EChooseSidesMethod.CREATORUS)
			{
				m_player1GameObjectsIndex = 0;
				if(m_player2ID != 0 || m_type == ESlotType.Active_Offline)
				{
					m_player2GameObjectsIndex = 1;
				}
			}
			else if(chooseSidesMethod == EChooseSidesMethod.CREATORUSSR)
			{
				m_player1GameObjectsIndex = 1;
				if(m_player2ID != 0 || m_type == ESlotType.Active_Offline)
				{
					m_player2GameObjectsIndex = 0;
				}
			}
		}
		
		// When sides are chosen by bid or at random and neither side is known yet, panels default
		// to 0 and 1 with blank banners and a bid or unknown avatar on every panel.
		if(chooseSidesMethod == EChooseSidesMethod.BID || chooseSidesMethod == EChooseSidesMethod.RANDOM)
		{
			if(m_player1GameObjectsIndex < 0 && m_player2GameObjectsIndex < 0)
			{
				m_player1GameObjectsIndex = 0;
				m_player2GameObjectsIndex = 1;
				for(int i = 0;i < m_playerInfoGameObjects.Length; ++i)
				{
					m_playerInfoGameObjects[i].m_playerBannerImage.color = m_playerInfoGameObjects[i].m_playerBannerColorBlank;

					if(chooseSidesMethod == EChooseSidesMethod.BID)
						m_playerInfoGameObjects[i].m_playerBidAvatar.SetActive(true);
					else
						m_playerInfoGameObjects[i].m_playerUnknownAvatar.SetActive(true);
				}
			}
		}
		else
		{
			for(int i = 0;i < m_playerInfoGameObjects.Length; ++i)
			{
				m_playerInfoGameObjects[i].m_playerBannerImage.color = m_playerInfoGameObjects[i].m_playerBannerColor;
			}
		}

		// Both panel indexes must be resolved by this point, since they index the array directly
		// here.
		if(slotType == ESlotType.Active_Offline)
		{
			// Show player state info
			m_playerInfoGameObjects[0].m_playerTypeIconBase.SetActive(save_struct.player1State != 0);
			m_playerInfoGameObjects[1].m_playerTypeIconBase.SetActive(save_struct.player2State != 0);
			m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerHumanIcon.SetActive(save_struct.player1State == 1);	// 1 - ESLOT_HUMAN
			m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerAIEasyIcon.SetActive(false);
			m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerAIHardIcon.SetActive(save_struct.player1State == 2);		// 2 - ESLOT_COMPUTER
			m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerHumanIcon.SetActive(save_struct.player2State == 1);
			m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerAIEasyIcon.SetActive(false);
			m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerAIHardIcon.SetActive(save_struct.player2State == 2);
		}
		else
		{
			m_playerInfoGameObjects[0].m_playerTypeIconBase.SetActive(false);
			m_playerInfoGameObjects[1].m_playerTypeIconBase.SetActive(false);

			// Online Campaign status for opponent
			if(m_bNetworkInitialized)
			{
				if(m_player1ID > 0 && m_player1ID != m_localPlayerID)
				{
					m_requestOnlineStatusUserIndex = 0;
					m_bNeedsOnlineStatusUpdate = true;
				}
				else if(m_player2ID > 0 && m_player2ID != m_localPlayerID)
				{
					m_requestOnlineStatusUserIndex = 1;
					m_bNeedsOnlineStatusUpdate = true;
				}
			}
		}

		if(m_player1GameObjectsIndex >= 0)
		{
			m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerText.enabled = true;
			m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerText.text = save_struct.player1Name;
			if(slotType != ESlotType.Active_Offline)
			{
				m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerRating.enabled = true;
				m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerRating.text = save_struct.player1Rating.ToString();
				if(save_struct.player1State == (int)ENetworkUserState.E_USERSTATE_FORFEIT)
				{
					m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerText.color = m_forfeitTextColor;
					m_playerInfoGameObjects[m_player1GameObjectsIndex].m_playerRating.color = m_forfeitTextColor;
				}
			}

			// Player highlight 
			if((save_struct.decisionPlayerFlags & 1) == 1 && m_player1ID == m_localPlayerID)
			{
				m_playerInfoGameObjects[m_player1GameObjectsIndex].m_activePlayerObject.SetActive(true); 
			}
		}
		else if(slotType == ESlotType.Matchmaking)
		{
			m_matchmakingOpponentGameObjectIndex = m_player2GameObjectsIndex > 0 ? 0 : 1;
			m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerText.enabled = true;
			m_matchmakingRatingDifference = save_struct.currentTurnPlayerIndex;
			m_matchmakingExpireTime = m_matchmakingExpireTimeRemaining = save_struct.player1Timer;
			m_matchmakingTimerCoroutine = StartCoroutine(ProcessMatchmakingExpireTimer());
		}

		if(m_player2GameObjectsIndex >= 0)
		{
			m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerText.enabled = true;
			m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerText.text = save_struct.player2Name;
			if(slotType != ESlotType.Active_Offline)
			{
				m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerRating.enabled = true;
				m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerRating.text = save_struct.player2Rating.ToString();
				if(save_struct.player2State == (int)ENetworkUserState.E_USERSTATE_FORFEIT)
				{
					m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerText.color = m_forfeitTextColor;
					m_playerInfoGameObjects[m_player2GameObjectsIndex].m_playerRating.color = m_forfeitTextColor;
				}
			}

			// Player highlight 
			if((save_struct.decisionPlayerFlags & 2) == 2 && m_player2ID == m_localPlayerID)
			{
				m_playerInfoGameObjects[m_player2GameObjectsIndex].m_activePlayerObject.SetActive(true);
			}
		}
		else if(slotType == ESlotType.Matchmaking)
		{
			m_matchmakingOpponentGameObjectIndex = m_player1GameObjectsIndex > 0 ? 0 : 1;
			m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerText.enabled = true;
			m_matchmakingRatingDifference = save_struct.currentTurnPlayerIndex;
			m_matchmakingExpireTime = m_matchmakingExpireTimeRemaining = save_struct.player1Timer;
			m_matchmakingTimerCoroutine = StartCoroutine(ProcessMatchmakingExpireTimer());
		}

		// Bits of useOptionalCards: 0x1 optional cards, 0x2 and 0x4 promo packs one and two, 0x8
		// alternate space race.
		if(m_optionalCardsIcon != null)
		{
			m_optionalCardsIcon.SetActive((save_struct.useOptionalCards & 0x1) != 0);
		}
		if(m_chineseCivilWarIcon != null)
		{
			m_chineseCivilWarIcon.SetActive(save_struct.scenario == (int)EScenarioType.CHINESECIVILWAR);
		}
		if(m_lateWarIcon != null)
		{
			m_lateWarIcon.SetActive(save_struct.scenario == (int)EScenarioType.LATEWAR);
		}
		if(m_turnZeroIcon != null)
		{
			m_turnZeroIcon.SetActive(save_struct.scenario == (int)EScenarioType.TURNZERO);
		}
		if(m_promoPackOneIcon != null)
		{
			m_promoPackOneIcon.SetActive((save_struct.useOptionalCards & 0x2) != 0);
		}
		if(m_promoPackTwoIcon != null)
		{
			m_promoPackTwoIcon.SetActive((save_struct.useOptionalCards & 0x4) != 0);
		}
		if(m_alternateSpaceRaceIcon != null)
		{
			m_alternateSpaceRaceIcon.SetActive((save_struct.useOptionalCards & 0x8) != 0);
		}

		// Lock icons
		InAppPurchaseWrapper inAppPurchaseWrapper = null;
		// Looks up the purchase manager by its root path each call; without it no lock icons are
		// changed.
		GameObject inAppPurchaseObj = GameObject.Find("/InAppPurchase Manager");
		if(inAppPurchaseObj != null)
		{
			inAppPurchaseWrapper = inAppPurchaseObj.GetComponent<InAppPurchaseWrapper>();
		}

		if(inAppPurchaseWrapper != null)
		{
			// Scenario 2 gives flag 4; if the available scenario flags are 3, then 4 & 3 = 0 ≠ 4
			// and both avatars are locked. A card bit in useOptionalCards that is not available
			// also locks them.
			uint scenarioFlag = (uint)1 << (int)save_struct.scenario;
			if((scenarioFlag & inAppPurchaseWrapper.GetAvailableScenarioFlags()) != scenarioFlag || (save_struct.useOptionalCards & (long)inAppPurchaseWrapper.GetAvailableAdditionalCardFlags()) != save_struct.useOptionalCards)
			{
				m_avatarUSA_Lock.SetActive(true);
				m_avatarUSSR_Lock.SetActive(true);
			}
		}

		if(slotType == ESlotType.Active_Offline)
		{
			m_saveDataSize = save_struct.savedDataSize;
			m_worldDataVersion = save_struct.worldDataVersion;
		}
		else if(slotType == ESlotType.Available)
		{
			m_deleteButton.interactable = false;
			m_timer.enabled = true;
			m_timer.text = PlayerTimers.GetTimeStringFromSeconds(save_struct.updateTime);

			// For joinable games a player1Timer of 0 is shown as online and any other value as
			// unknown.
			PlayerOnlineStatus playerStatus = (save_struct.player1Timer == 0) ? PlayerOnlineStatus.STATUS_ONLINE : PlayerOnlineStatus.STATUS_UNKNOWN;
			OnlineStatusIndicatorsSetActive(m_player1GameObjectsIndex, true);
			UpdatePlayerOnlineStatus(m_player1GameObjectsIndex, playerStatus);
		}
		else if(slotType == ESlotType.Matchmaking)
		{
			m_timer.enabled = true;
			m_timer.text = PlayerTimers.GetTimeStringFromSeconds(save_struct.updateTime);
		}
		else if(slotType == ESlotType.Active_Online)
		{
			m_state = (ENetworkGameState)save_struct.gameState;

			if(m_state == ENetworkGameState.E_GAMESTATE_STAGING)
			{
				// The low 16 bits count ready players and the high 16 bits count required players:
				// 0x00020002 means 2 of 2 ready.
				int numReady = save_struct.packedPlayerCount & 0x0000ffff;
				int numRequired = (int)((save_struct.packedPlayerCount & 0xffff0000) >> 16);
				m_bReadyToStart = numReady >= numRequired;
				m_bOwner = save_struct.player1ID == m_localPlayerID;

				// An empty seat or a pending invite blocks the launch; m_bInvited is set only when
				// the invited player is the local user.
				if(save_struct.player1ID == 0 || save_struct.player2ID == 0)
				{
					m_bReadyToStart = false;
				}
				else if(save_struct.player1State == (int)ENetworkUserState.E_USERSTATE_INVITED)
				{
					m_bReadyToStart = false;
					if(save_struct.player1ID == m_localPlayerID)
					{
						m_bInvited = true;
					}
				}
				else if(save_struct.player2State == (int)ENetworkUserState.E_USERSTATE_INVITED)
				{
					m_bReadyToStart = false;
					if(save_struct.player2ID == m_localPlayerID)
					{
						m_bInvited = true;
					}
				}

				m_timer.enabled = true;
				m_timer.text = PlayerTimers.GetTimeStringFromSeconds(save_struct.updateTime);
			}
			else if(m_state == ENetworkGameState.E_GAMESTATE_PLAYING)
			{
				m_bDisplayPlayerTimers = true;
			}
		}

		// Offline slots never leave the offline state here, so they use roundNumber directly as
		// the turn.
		if(m_type == ESlotType.Active_Online || m_type == ESlotType.Active_Offline)
		{
			if(m_state == ENetworkGameState.E_GAMESTATE_PLAYING)
			{
				// While playing, the turn sits in bits 4–7: roundNumber 0x35 gives turn 3.
				int turnNumber = (save_struct.roundNumber >> 4) & 0xF;
				UpdateTurnText(turnNumber);
			}
			else if(m_type == ESlotType.Active_Offline)
			{
				int turnNumber = save_struct.roundNumber;
				UpdateTurnText(turnNumber);
			}
		}

		UpdateStatusText();

		// The new-chat icon shows for online slots whose read position is behind the last chat
		// message index.
		m_newChatIcon.SetActive((slotType == ESlotType.Active_Online) && TwilightLib.NetworkGetChatPosition(m_GameID) < TwilightLib.NetworkGetLastChatMessageIndex(m_GameID));
	}

	/// <summary>
	/// Toggles only the overlay; m_bDeleteMode and the status text are unchanged.
	/// </summary>
	public void TurnOnDeleteMode( bool bDeleteModeOn )
	{
		if ( m_deleteOverlay != null )
		{
			m_deleteOverlay.SetActive( bDeleteModeOn );
		}
	}

	public void TurnOnSelectedMode( bool bSelectModeOn )
	{
		if ( m_selectedOverlay != null )
		{
			m_selectedOverlay.SetActive( bSelectModeOn );
		}
	}

	/// <summary>
	/// Shows "Setup" for turn 0 or the scoring grid's setup value, otherwise "Turn N".
	/// </summary>
	private void UpdateTurnText(int turnNumber)
	{
		m_turnText.enabled = true;
		m_turnText.text = (turnNumber != (int)(EScoringGridState.SETUP) && turnNumber != 0) ? "Turn " + turnNumber : "Setup";
	}

	/// <summary>
	/// Outside setup the low 4 bits of roundNumber give the action round: 0x23 shows "AR3", and 0
	/// shows "Headline". A currentTurnPlayerIndex of 1 names the USSR; any other value names the
	/// US.
	/// </summary>
	private void UpdateRoundText(int turnNumber, int roundNumber, int currentTurnPlayerIndex)
	{
		m_roundText.enabled = true;

		// Format the text based on the state of gameplay
		if(turnNumber != (int)(EScoringGridState.SETUP))
		{
			int arNumber = roundNumber & 15;
			if(arNumber > 0)
			{
				m_roundText.text = "AR" + arNumber + ": " + (currentTurnPlayerIndex == 1 ? "USSR" : "US");
			}
			else
			{
				m_roundText.text = "Headline";
			}
		}
		else
		{
			m_roundText.text = "" + ((currentTurnPlayerIndex == 1) ? "USSR" : "US");
		}
	}

	/// <summary>
	/// Builds the header from the slot type, m_state and the flags set by SetData, so it must run
	/// after them.
	/// </summary>
	private void UpdateStatusText()
	{
		m_gameIDText.enabled = true;
		if(m_type == ESlotType.Available)
		{
			m_gameIDText.text = "(#" + m_GameID + ") - JOIN GAME";
		}
		else if(m_type == ESlotType.Matchmaking)
		{
			if(m_bDeleteMode)
			{
				m_gameIDText.text = "(#" + m_GameID + ") - DELETE MATCHMAKING";
			}
			else
			{
				m_gameIDText.text = "QUICK MATCH REQUEST";
			}
		}
		else if(m_type == ESlotType.Active_Online)
		{
			// Stays as the text when no later branch matches, for example an archived game outside
			// delete mode.
			m_gameIDText.text = "(#" + m_GameID + ") - MATCHMAKING";

        	if(m_bDeleteMode)
        	{
        		if(m_state == ENetworkGameState.E_GAMESTATE_STAGING)
    			{
    				if(m_bOwner)
    				{
    					m_gameIDText.text = "(#" + m_GameID + ") - DELETE";
    				}
    				else
    				{
						m_gameIDText.text = "(#" + m_GameID + ") - WITHDRAW";
    				}
    			}
    			else if(m_state != ENetworkGameState.E_GAMESTATE_COMPLETED)
    			{
					m_gameIDText.text = "(#" + m_GameID + ") - FORFEIT";
    			}
        	}
    		else if(m_state == ENetworkGameState.E_GAMESTATE_STAGING)
    		{
				m_gameIDText.text = "(#" + m_GameID + ") - WAITING FOR PLAYER";

    			if(m_bReadyToStart)
    			{
    				if(m_bOwner)
    				{
    					m_gameIDText.text = "(#" + m_GameID + ") - LAUNCH GAME!";
    				}
    				else
    				{
						m_gameIDText.text = "(#" + m_GameID + ") - WAITING FOR HOST";
    				}
    			}

    			// An invite overrides the waiting or launch wording set above.
    			if(m_bInvited)
    			{
					m_gameIDText.text = "(#" + m_GameID + ") - ACCEPT INVITE";
    			}
			}
    		else if(m_state == ENetworkGameState.E_GAMESTATE_PLAYING)
    		{
				m_gameIDText.text = "(#" + m_GameID + ")";
			}
			else if(m_state == ENetworkGameState.E_GAMESTATE_COMPLETED)
			{
				m_gameIDText.text = "(#" + m_GameID + ") - GAME COMPLETED";
			}
		}
		else if(m_type == ESlotType.Active_Offline)
		{
			m_gameIDText.text = string.Empty;
		}
		else
		{
			m_gameIDText.text = "Have a nice day.";
		}
	}

	/// <summary>
	/// Values outside the three cases also return -1.
	/// </summary>
	private int GetPlayerGameObjectIndex(PlayerSide side)
	{
		int playerGameObjectIndex = -1;
		switch(side)
		{
		case PlayerSide.E_PLAYERSIDE_UNKNOWN:
			{
				playerGameObjectIndex = -1;
			}
			break;

		case PlayerSide.E_PLAYERSIDE_USSR:
			{
				playerGameObjectIndex = 1;
			}
			break;

		case PlayerSide.E_PLAYERSIDE_US:
			{
				playerGameObjectIndex = 0;
			}
			break;
		}
		return playerGameObjectIndex;
	}

	private void OnlineStatusIndicatorsSetActive(int playerGameObjectIndex, bool bActive)
	{
		m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusIndicatorRoot.SetActive(bActive);
	}

	/// <summary>
	/// Away is shown as online; a status outside the listed cases leaves the indicators as they
	/// were.
	/// </summary>
	private void UpdatePlayerOnlineStatus(int playerGameObjectIndex, PlayerOnlineStatus status)
	{
		switch(status)
		{
		case PlayerOnlineStatus.STATUS_OFFLINE:
			{
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOffline.SetActive(true);
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOnline.SetActive(false);
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusUnknown.SetActive(false);
			}
			break;

		case PlayerOnlineStatus.STATUS_AWAY:
		case PlayerOnlineStatus.STATUS_ONLINE:
			{
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOffline.SetActive(false);
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOnline.SetActive(true);
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusUnknown.SetActive(false);
			}
			break;

		case PlayerOnlineStatus.STATUS_UNKNOWN:
			{
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOffline.SetActive(false);
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusOnline.SetActive(false);
				m_playerInfoGameObjects[playerGameObjectIndex].m_playerStatusUnknown.SetActive(true);
			}
			break;
		}
	}

	/// <summary>
	/// Only the local player's timer is shown; 50 hours displays as "2d 2h" and shorter times as
	/// zero-padded HH:MM:SS. Without a local entry the timer text stays hidden, as SetData left it.
	/// </summary>
	private void UpdatePlayerTimers()
	{
		List<GamePlayerTimer> gamePlayerTimers = Network.GetGamePlayerTimers(m_GameID);
		foreach(GamePlayerTimer playerTimer in gamePlayerTimers)
		{
			if(playerTimer.userID == m_localPlayerID)
			{
				if(playerTimer.timerHours >= 24)
				{
					int days = playerTimer.timerHours / 24;
					int hours = playerTimer.timerHours - days * 24;
					
					m_timer.text = days + "d " + hours + "h";  
				}
				else
				{
					m_timer.text = playerTimer.timerHours.ToString().PadLeft(2,'0') + ":" + 
								   playerTimer.timerMinutes.ToString().PadLeft(2,'0') + ":" + 
								   playerTimer.timerSeconds.ToString().PadLeft(2,'0');
				}

				m_timer.enabled = true;
			}
		}
	}

	/// <summary>
	/// A difference of 100 shows "Rating: +/-100"; 0 or less shows "Any". The expiry uses this
	/// class's own time formatter.
	/// </summary>
	private void UpdateMatchmakingTimer()
	{
		string ratingText = "Rating: " + (m_matchmakingRatingDifference > 0 ? "+/-" + m_matchmakingRatingDifference.ToString() : "Any");
		string timerText = "Expires: " + GetTimeStringFromSeconds(m_matchmakingExpireTimeRemaining);
		m_playerInfoGameObjects[m_matchmakingOpponentGameObjectIndex].m_playerText.text = ratingText + "\n" + timerText;
	}

	/// <summary>
	/// Adds Time.time deltas every frame and stops once the whole elapsed seconds reach the total:
	/// with 90 seconds and 30.7 elapsed, 60 remain. A starting total of 0 skips the loop. Time.time
	/// follows Time.timeScale, so the countdown pauses while time is scaled to zero.
	/// </summary>
	IEnumerator ProcessMatchmakingExpireTimer()
	{
		float accumulatedTime = 0;
		float previousTime = Time.time;
	    while(m_matchmakingExpireTimeRemaining > 0)
	    {
			float currentTime = Time.time;
			accumulatedTime += (currentTime - previousTime);
			previousTime = currentTime;

			if((uint)accumulatedTime >= m_matchmakingExpireTime)
			{
				break;
			}
			m_matchmakingExpireTimeRemaining = m_matchmakingExpireTime - (uint)accumulatedTime;

			yield return new WaitForEndOfFrame();
	    }

		// Make sure the time remaining is at least 0.
		m_matchmakingExpireTimeRemaining = 0;
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds: 3725 gives "01:02:05". From 24 hours on,
	/// only days and hours are shown, so 93784 seconds (26 hours) gives "1d 2h".
	/// </summary>
	private string GetTimeStringFromSeconds(uint timeInSeconds)
	{
		string timeString;
		uint seconds = timeInSeconds % 60;
		uint totalMinutes = timeInSeconds / 60;
		uint totalHours = totalMinutes / 60;
		totalMinutes = totalMinutes % 60;

		if(totalHours >= 24)
		{
			uint days = totalHours / 24;
			uint hours = totalHours - days * 24;
			timeString = days + "d " + hours + "h";
		}
		else
		{
			timeString = totalHours.ToString().PadLeft(2,'0') + ":" + 
						 totalMinutes.ToString().PadLeft(2,'0') + ":" + 
						 seconds.ToString().PadLeft(2,'0');
		}

		return timeString;
	}
}
