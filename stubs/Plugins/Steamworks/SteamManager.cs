/*
 * Stands in for the SteamManager singleton of Steamworks.NET (global namespace). The stand-in
 * Steam API (Steamworks.SteamApps) is always available, so Initialized is true and the store code
 * goes on to ask it about ownership, which it answers with "not owned".
 */
public static class SteamManager
{
    public static bool Initialized
    {
        get { return true; }
    }
}
