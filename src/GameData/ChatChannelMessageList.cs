/*
 * Wraps a fixed block of 32 chat message entries, stored inline by value.
 */
using BestHTTP.JSON;
using System.Runtime.InteropServices;

namespace GameData {
	public struct ChatChannelMessageList {
		[MarshalAs( UnmanagedType.ByValArray, SizeConst = 32 )]
		public ChatChannelMessageEntry[] entries;
	};
}
