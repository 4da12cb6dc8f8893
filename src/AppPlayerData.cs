/*
 * A player given to TwilightLib.StartGame / StartTutorial.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct AppPlayerData
{
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string name;
    public int id;
    public int playerType;              // 0 human, 1 pass-and-play human, 2 AI
    public int aiDifficultyLevel;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public ushort[] userAvatars;        // [0] USSR avatar, [1] USA avatar
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public ushort[] userRatings;
    public int networkPlayerState;
    public int networkPlayerTimer;
}
