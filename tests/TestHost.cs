// Starts the program through the host's own start, in a fresh data folder, with the engine reset.
using System;
using System.IO;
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

        public static GameHost Start(StringWriter log)
        {
            EngineHost.Reset();
            // the front end a fresh program opens (a test that left a game set another)
            ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.MainMenu;
            string data = Path.Combine(Path.GetTempPath(), "h6-tests-" + Guid.NewGuid().ToString("N"));
            GameHost host = new GameHost(log);
            host.Start(data);
            // Announcements off (Settings: None); the announcement tests choose theirs in the settings
            PlayerPrefs.SetInt("Option_Announcements", 2);
            PlayerPrefs.Save();
            host.Frames(k_startFrames);
            return host;
        }
    }
}
