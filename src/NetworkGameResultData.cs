/*
 * Result of a finished online game, as filled by TwilightLib.NetworkGetGameResultData: one entry
 * per player.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct NetworkGameResultData
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public NetworkGameResultPlayerData[] result_player_data;
}
