/*
 * One entry of the local user's friends list, as filled by TwilightLib.NetworkGetFriendsList.
 * A userRating of 0 means the friend has never logged into the game servers.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct FriendInfo
{
	public uint userID;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
	public string displayName;
	public ushort userAvatar0;
	public ushort userAvatar1;
	public ushort userRating;
}
