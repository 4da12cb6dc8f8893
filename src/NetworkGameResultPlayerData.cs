/*
 * One player's rating change at the end of an online game. Part of NetworkGameResultData.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct NetworkGameResultPlayerData
{
	public int userID;
	public int initialRating;
	public int updatedRating;
}
