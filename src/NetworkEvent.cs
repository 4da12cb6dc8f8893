/*
 * One record of the event buffer that TwilightLib.NetworkUpdate fills: the event type and one int
 * of data (a reply code, a user id or a game id, by type). Network.NetworkUpdate hands each one to
 * the registered handlers.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class NetworkEvent
{
	public enum EventType
	{
		Event_None = 0,
		Event_Connected,				// logged in; data: local user id
		Event_LoginFailed,				// login refused or server not reached; data: 0
		Event_ConnectionLost,			// data: 0
		Event_AvailableGamesRefreshed,	// data: 0
		Event_JoinGameReply,			// data: EJoinGameError
		Event_CreateGameReply,			// data: ECreateGameError
		Event_MatchmakingReply,			// data: ECreateMatchmakingError
		Event_FriendRequestReply,		// data: EUpdateFriendReply
		Event_UpdatedOnlineStatus,		// data: user id
		Event_UpdatedPlayerProfile,		// data: user id
		Event_UpdatedGameList,			// data: game id whose state changed
		Event_ChatMessageReceived,		// data: chat channel (game id)
	}

	public EventType eventType;
	public int eventData;
}
