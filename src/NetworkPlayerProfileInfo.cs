/*
 * A user's profile, as filled by TwilightLib.NetworkLocalPlayerProfile / NetworkRemotePlayerProfile.
 * wins_vs and losses_vs count the games this user played against the local user.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct NetworkPlayerProfileInfo
{
	public uint userID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string displayName;
	public ushort userAvatar0;
	public ushort userAvatar1;
	public int wins_vs;
	public int losses_vs;
	public int inProgressGames;
	public NetworkUserGameTypeStats userGameTypeStats_std;
	public NetworkUserGameTypeStats userGameTypeStats_alt;
}
