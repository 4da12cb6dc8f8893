/*
 * Holds a fixed block of 40 turn log entries, stored inline.
 */
using System.Runtime.InteropServices;

namespace GameData {
	public struct GameTurnLog {
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
		public GameTurnLogEntry[] entries;
	};
}
