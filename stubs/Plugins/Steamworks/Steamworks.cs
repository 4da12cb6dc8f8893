/*
 * Stands in for Steamworks.NET: the AppId_t id type and the SteamApps ownership queries that the
 * store code makes for its DLC package. There is no Steam client; this stand-in answers as a
 * running client whose account owns no DLC and no other app.
 */
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    public static class SteamApps
    {
        /// <summary>
        /// Set only by tests, to check the paid path. Nothing in the program sets it: while it is
        /// false (always, outside tests) no DLC and no app is owned.
        /// </summary>
        public static bool s_OwnsAllDlc;

        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return s_OwnsAllDlc;
        }

        public static bool BIsSubscribedApp(AppId_t appID)
        {
            return s_OwnsAllDlc;
        }
    }
}
