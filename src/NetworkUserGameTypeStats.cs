/*
 * A user's record for one kind of game: standard games, or variant games (scenarios and
 * additional cards). Part of NetworkPlayerProfileInfo.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct NetworkUserGameTypeStats
{
	public ushort userRating;
	public int completedGames;
	public int forfeits;
	public int wins_us;
	public int losses_us;
	public int wins_ussr;
	public int losses_ussr;
}
