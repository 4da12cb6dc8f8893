// Starts the program through the host's own start, in a fresh data folder, with the engine reset.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class TestHost
    {
        // Boot, logo and front end: about a second and a half of frames
        public const int k_startFrames = 60;

        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string name, string value, int overwrite);

        [DllImport("libc", EntryPoint = "unsetenv")]
        private static extern int UnsetEnv(string name);

        // Picks the native stand-in's deal for the games started next (null: the seed the game draws);
        // set through libc, where the stand-in's getenv reads it
        public static void SetDealSeed(uint? seed)
        {
            if (seed.HasValue)
            {
                SetEnv("TWILIGHTLIB_SEED", seed.Value.ToString(), 1);
            }
            else
            {
                UnsetEnv("TWILIGHTLIB_SEED");
            }
        }

        public static GameHost Start(StringWriter log)
        {
            EngineHost.Reset();
            // the front end a fresh program opens (a test that left a game set another)
            ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.MainMenu;
            string data = Path.Combine(Path.GetTempPath(), "h6-tests-" + Guid.NewGuid().ToString("N"));
            GameHost host = new GameHost(log);
            host.Start(data);
            // Announcements off (Settings: None); the announcement tests choose theirs in the settings
            PlayerPrefs.SetInt("Option_Announcements", (int)EAnnouncementType.OFF);
            PlayerPrefs.Save();
            host.Frames(k_startFrames);
            return host;
        }
    }
}
