/*
 * Time left to a player of an online game (TwilightLib.NetworkGetGamePlayerTimers).
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GamePlayerTimer
{
    public uint userID;
    public int timerHours;
    public int timerMinutes;
    public int timerSeconds;
}
