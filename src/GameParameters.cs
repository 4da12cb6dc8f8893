/*
 * Game set-up given to TwilightLib (StartGame, NetworkCreateGame, ...) and read back (GetGameParameters).
 * Blittable: callers pin it.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GameParameters
{
    public uint additionalCardFlags;    // bits EAdditionalCardFlags
    public int scenario;                // GameEvent.ScenarioType
    public int chooseSidesMethod;       // EChooseSidesMethod
    public int additionalInfluence;     // above zero USA, below zero USSR
}
