/*
 * One chat message: an index, a sender id and three fixed-length text fields.
 */
using BestHTTP.JSON;
using System.Runtime.InteropServices;

namespace GameData {
	public struct ChatChannelMessageEntry {
		public uint chatMessageIndex;
		public uint chatUserID;
		/// <summary>
		/// Each string is marshaled as an inline character buffer of SizeConst length, which keeps
		/// the struct a fixed size.
		/// </summary>
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 32)]
		public string chatUserDisplayName;
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 32)]
		public string chatTimestamp;
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 140)]
		public string chatMessage;
	};
}
