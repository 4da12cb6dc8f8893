/*
 * A player of the current game (TwilightLib.GetGamePlayerInfo).
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct GamePlayerInfo
{
    public int playerID;
    public int superpower;
    public int playerType;
    public int forfeit;
    public ushort avatarIndex0;         // USSR avatar
    public ushort avatarIndex1;         // USA avatar
    public ushort rating0;
    public ushort rating1;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string displayName;
}
