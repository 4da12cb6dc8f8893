/*
 * The game's client for the online service, over TwilightLib's Network* exports. One instance lives
 * on a persistent object (Network.m_Network); its Update is the network pump: it calls
 * TwilightLib.NetworkUpdate every frame and hands each NetworkEvent to the registered handlers
 * (screens, game slots, the in-game listener). The static calls wrap the exports and marshal their
 * buffers into lists and structs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class Network : MonoBehaviour
{
	public delegate void NetworkEventDelegate(NetworkEvent.EventType eventType, int eventData);

	public static Network m_Network;

	// Set when the application was paused while logged in; the login screen then logs in again
	public static bool m_bPausedDuringNetworkSession;

	public bool m_bConnectedToServer;

	private const int k_maxEvents = 32;
	private const int k_maxGames = 64;
	private const int k_maxFriends = 100;
	private const int k_maxPlayerTimers = 2;

	private List<NetworkEventDelegate> m_eventHandlers = new List<NetworkEventDelegate>();
	private byte[] m_eventBuffer;

	private static string s_loginEmail = string.Empty;
	private static string s_loginPassword = string.Empty;

	void Awake()
	{
		if (m_Network != null && m_Network != this)
		{
			Destroy(gameObject);
			return;
		}
		m_Network = this;
		DontDestroyOnLoad(gameObject);

		m_eventBuffer = new byte[k_maxEvents * Marshal.SizeOf(typeof(NetworkEvent))];
		m_bConnectedToServer = false;
		TwilightLib.NetworkCreate();
	}

	void OnDestroy()
	{
		if (m_Network == this)
		{
			TwilightLib.NetworkDestroy();
			m_Network = null;
		}
	}

	void Update()
	{
		NetworkUpdate();
	}

	void OnApplicationPause(bool bPaused)
	{
		if (bPaused && m_bConnectedToServer)
		{
			m_bPausedDuringNetworkSession = true;
			Disconnect();
		}
	}

	public void AddNetworkEventHandler(NetworkEventDelegate handler)
	{
		m_eventHandlers.Add(handler);
	}

	public void RemoveNetworkEventHandler(NetworkEventDelegate handler)
	{
		m_eventHandlers.Remove(handler);
	}

	// Reads the events TwilightLib has queued and dispatches them, in order
	public void NetworkUpdate()
	{
		int eventSize = Marshal.SizeOf(typeof(NetworkEvent));
		GCHandle handle = GCHandle.Alloc(m_eventBuffer, GCHandleType.Pinned);
		IntPtr pEvents = handle.AddrOfPinnedObject();
		int count = Math.Min(TwilightLib.NetworkUpdate(pEvents, k_maxEvents), k_maxEvents);

		List<NetworkEvent> events = new List<NetworkEvent>();
		for (int i = 0; i < count; ++i)
		{
			events.Add((NetworkEvent)Marshal.PtrToStructure(new IntPtr(pEvents.ToInt64() + i * eventSize), typeof(NetworkEvent)));
		}
		handle.Free();

		for (int i = 0; i < events.Count; ++i)
		{
			DispatchEvent(events[i].eventType, events[i].eventData);
		}
	}

	private void DispatchEvent(NetworkEvent.EventType eventType, int eventData)
	{
		switch (eventType)
		{
		case NetworkEvent.EventType.Event_Connected:
			m_bConnectedToServer = true;
			UI_NetworkBase.m_localUserID = TwilightLib.NetworkGetLocalID();
			break;

		case NetworkEvent.EventType.Event_LoginFailed:
		case NetworkEvent.EventType.Event_ConnectionLost:
			m_bConnectedToServer = false;
			break;
		}

		// A handler may add or remove handlers (a screen closing, a list rebuilding its slots)
		NetworkEventDelegate[] handlers = m_eventHandlers.ToArray();
		for (int i = 0; i < handlers.Length; ++i)
		{
			if (m_eventHandlers.Contains(handlers[i]))
			{
				handlers[i](eventType, eventData);
			}
		}
	}

	// ------------------------------------------------------------------------
	// Account
	// ------------------------------------------------------------------------

	// Logs in with these credentials; Event_Connected or Event_LoginFailed follows
	public static void SetLogin(string email, string password)
	{
		s_loginEmail = email;
		s_loginPassword = password;
		TwilightLib.NetworkSetLoginPassword(email, password);
		TwilightLib.NetworkConnect();
	}

	// Logs in again with the last credentials given to SetLogin; false if there are none
	public static bool Reconnect()
	{
		if (string.IsNullOrEmpty(s_loginEmail))
		{
			return false;
		}
		SetLogin(s_loginEmail, s_loginPassword);
		return true;
	}

	public static void Disconnect()
	{
		TwilightLib.NetworkDisconnect();
		if (m_Network != null)
		{
			m_Network.m_bConnectedToServer = false;
		}
	}

	public static uint NetworkGetLocalID()
	{
		return TwilightLib.NetworkGetLocalID();
	}

	public static void SendLocalAvatarIndex(uint avatarIndex0, uint avatarIndex1)
	{
		TwilightLib.NetworkSendLocalAvatarIndex(avatarIndex0, avatarIndex1);
	}

	// ------------------------------------------------------------------------
	// Games
	// ------------------------------------------------------------------------

	public static List<ShortSaveStruct> GetActiveGameList()
	{
		return ReadRecords<ShortSaveStruct>(k_maxGames, TwilightLib.NetworkGetActiveGames);
	}

	public static List<ShortSaveStruct> GetCompletedGameList()
	{
		return ReadRecords<ShortSaveStruct>(k_maxGames, TwilightLib.NetworkGetCompletedGames);
	}

	public static List<ShortSaveStruct> GetAvailableGameList()
	{
		return ReadRecords<ShortSaveStruct>(k_maxGames, TwilightLib.NetworkGetAvailableGames);
	}

	public static List<ShortSaveStruct> GetMatchmakingGameList()
	{
		return ReadRecords<ShortSaveStruct>(k_maxGames, TwilightLib.NetworkGetMatchmakingGames);
	}

	// Asks for the open games; Event_AvailableGamesRefreshed follows
	public static void RefreshAvailableGames()
	{
		TwilightLib.NetworkRefreshAvailableGames();
	}

	// Event_CreateGameReply follows
	public static void CreateGame(uint maxPlayerCount, uint[] invitationIds, uint startPlayerTime, GameParameters gameParameters)
	{
		GCHandle hInvites = GCHandle.Alloc(invitationIds, GCHandleType.Pinned);
		GCHandle hParameters = GCHandle.Alloc(gameParameters, GCHandleType.Pinned);
		TwilightLib.NetworkCreateGame(maxPlayerCount, hInvites.AddrOfPinnedObject(), startPlayerTime, hParameters.AddrOfPinnedObject(), Marshal.SizeOf(typeof(GameParameters)));
		hParameters.Free();
		hInvites.Free();
	}

	// Event_MatchmakingReply follows
	public static void RequestMatchmaking(uint startPlayerTimer, uint maxRatingRange, uint maxWaitTime, GameParameters gameParameters)
	{
		GCHandle hParameters = GCHandle.Alloc(gameParameters, GCHandleType.Pinned);
		TwilightLib.NetworkRequestMatchmaking(startPlayerTimer, maxRatingRange, maxWaitTime, hParameters.AddrOfPinnedObject(), (uint)Marshal.SizeOf(typeof(GameParameters)));
		hParameters.Free();
	}

	public static void ClearMonitorGame()
	{
		TwilightLib.NetworkClearMonitorGame();
	}

	public static List<GamePlayerTimer> GetGamePlayerTimers(uint gameID)
	{
		return ReadRecords<GamePlayerTimer>(k_maxPlayerTimers, (pData, maxCount) => TwilightLib.NetworkGetGamePlayerTimers(gameID, pData));
	}

	// ------------------------------------------------------------------------
	// Friends, profiles, online status
	// ------------------------------------------------------------------------

	public static List<FriendInfo> GetFriendsList()
	{
		return ReadRecords<FriendInfo>(k_maxFriends, TwilightLib.NetworkGetFriendsList);
	}

	// 0: pending, Event_FriendRequestReply follows; otherwise the EUpdateFriendReply at once
	public static int AddFriendFromUsername(string userName)
	{
		return TwilightLib.NetworkAddFriendFromUsername(userName);
	}

	// Event_FriendRequestReply follows
	public static void RemoveFriendWithUserId(uint userID)
	{
		TwilightLib.NetworkRemoveFriendWithUserId(userID);
	}

	// Event_UpdatedPlayerProfile(userID) follows
	public static void RequestNetworkPlayerProfile(uint userID)
	{
		TwilightLib.NetworkRequestPlayerProfile(userID);
	}

	public static void GetRemotePlayerProfileInfo(int userID, out NetworkPlayerProfileInfo info)
	{
		byte[] data = new byte[Marshal.SizeOf(typeof(NetworkPlayerProfileInfo))];
		GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
		TwilightLib.NetworkRemotePlayerProfile(userID, handle.AddrOfPinnedObject());
		info = (NetworkPlayerProfileInfo)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(NetworkPlayerProfileInfo));
		handle.Free();
	}

	public static void GetLocalPlayerProfileInfo(out NetworkPlayerProfileInfo info)
	{
		byte[] data = new byte[Marshal.SizeOf(typeof(NetworkPlayerProfileInfo))];
		GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
		TwilightLib.NetworkLocalPlayerProfile(handle.AddrOfPinnedObject());
		info = (NetworkPlayerProfileInfo)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(NetworkPlayerProfileInfo));
		handle.Free();
	}

	// PlayerOnlineStatus value
	public static int GetUserOnlineStatus(uint userID)
	{
		return TwilightLib.NetworkGetUserOnlineStatus(userID);
	}

	// Event_UpdatedOnlineStatus(userID) follows for each user
	public static void RequestUsersOnlineStatus(uint[] userIDs)
	{
		if (userIDs.Length == 0)
		{
			return;
		}
		GCHandle handle = GCHandle.Alloc(userIDs, GCHandleType.Pinned);
		TwilightLib.NetworkRequestUsersOnlineStatus(handle.AddrOfPinnedObject(), userIDs.Length);
		handle.Free();
	}

	// ------------------------------------------------------------------------
	// Private
	// ------------------------------------------------------------------------

	// Fills a pinned buffer of at most maxCount records through fill(buffer, maxCount) and reads them back
	private static List<T> ReadRecords<T>(int maxCount, Func<IntPtr, int, int> fill)
	{
		int recordSize = Marshal.SizeOf(typeof(T));
		byte[] data = new byte[maxCount * recordSize];
		List<T> records = new List<T>();

		GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
		IntPtr pData = handle.AddrOfPinnedObject();
		int count = Math.Min(fill(pData, maxCount), maxCount);
		for (int i = 0; i < count; ++i)
		{
			records.Add((T)Marshal.PtrToStructure(new IntPtr(pData.ToInt64() + i * recordSize), typeof(T)));
		}
		handle.Free();
		return records;
	}
}
