// G32 tutorial, G35 forfeit, G38 achievements, G39 music, ambience and card art, through the host's start.
// A deal is picked with TWILIGHTLIB_SEED (set through libc, where the stand-in's getenv reads it).
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string name, string value, int overwrite);

        [DllImport("libc", EntryPoint = "unsetenv")]
        private static extern int UnsetEnv(string name);

        private const string k_controls = "/uGui_HUD/Controls/";
        private const string k_hand = "/uGui_HUD/HUD_Lower/handDisplayRootNode/LocalPlayerHandTray/Card: ";
        private const string k_banners = "/TwilightStruggle/ActionBanners/";
        private const string k_popups = "/TwilightStruggle/Popups/";

        // Seed 254, Late War: the user (USA) holds How I Learned To Stop Worrying and Shuttle Diplomacy, whose
        // space race roll succeeds
        private const uint k_lateWarSeed = 254;

        // Main menu -> offline create (Late War) -> CREATE on the seed's deal; the user (USA) places the
        // 7 setup Influence in the United Kingdom and commits
        private static Host.GameHost StartLateWar(Host.GameHost host)
        {
            SetEnv("TWILIGHTLIB_SEED", k_lateWarSeed.ToString(), 1);
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/OfflineCreateGame/GameTypeButton");
            host.Execute("click /FrontEnd/OfflineCreateGame/GameTypePopup/LateWar");
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            UnsetEnv("TWILIGHTLIB_SEED");
            for (int i = 0; i < 7; ++i)
            {
                host.Execute("click /MapCanvas/Map/GameMap/CountryWidgets/Europe/UK");
                host.Execute("frames 3");
            }
            host.Execute("frames 5");
            Commit(host);
            return host;
        }

        private static void Commit(Host.GameHost host)
        {
            host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
            host.Execute("frames 60");
        }

        // How I Learned as headline, DEFCON 3 chosen; on to the user's first action round
        private static void HeadlineDefconThree(Host.GameHost host)
        {
            host.Execute("drag " + k_hand + "How I Learned To Stop Worrying* " + k_banners + "BannerHeadlineUS");
            host.Execute("frames 10");
            Commit(host);
            host.Execute("click " + k_popups + "Defcon/defconButtons2");
            host.Execute("click " + k_popups + "Defcon/ActionButton_Check");
            host.Execute("frames 10");
            Commit(host);
        }

        private static MusicHandler_Twilight Music()
        {
            return GameObject.Find("/Music").GetComponent<MusicHandler_Twilight>();
        }

        // G32: the main menu's tutorial starts a tutorial game as the USA; its first text steps advance on the confirm button
        [Fact]
        public void TutorialStartsAndAdvancesOnConfirm()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());

            host.Execute("click /FrontEnd/MainMenu/TutorialButton");
            host.Execute("frames 90");

            Assert.True(TwilightLib.GetIsTutorialGame());
            Assert.Equal(EPlayer.US, GameWorld.m_LocalPlayerSuperpower);
            Text label = GameObject.Find("/uGui_Tutorial/TutorialPanel_Text/Label").GetComponent<Text>();
            Assert.Contains("is a game about the Cold War", label.text);

            host.Execute("click /uGui_Tutorial/TutorialPanel_Text/ButtonConfirm");
            Assert.Contains("you’ll play as the United States", label.text);
        }

        // G35: an offline forfeit asks first, counts for the player's profile, deletes the saves and returns to the game list
        [Fact]
        public void ForfeitOfflineGame()
        {
            Host.GameHost host = StartLateWar(TestHost.Start(new StringWriter()));
            string shortFile = ScreenTransitions.s_shortFilename;
            Assert.True(File.Exists(shortFile));

            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/ForfeitButton");
            Assert.Equal("This will remove the game\nfrom your Game List", GameObject.Find(k_controls + "PauseScreen/ForfeitConfirm/Text").GetComponent<Text>().text);
            host.Execute("click " + k_controls + "PauseScreen/ForfeitConfirm/NoButton");
            Assert.NotNull(GameObject.Find("/TwilightStruggle"));

            host.Execute("click " + k_controls + "PauseScreen/ForfeitButton");
            host.Execute("click " + k_controls + "PauseScreen/ForfeitConfirm/YesButton");
            host.Execute("frames 10");
            Assert.Null(GameObject.Find("/TwilightStruggle"));
            Assert.NotNull(GameObject.Find("/FrontEnd/OfflineResume"));
            Assert.False(File.Exists(shortFile));
            Assert.Equal(1, GameObject.Find("/ScreenManager").GetComponent<ProfileManager>().GetProfile("Player").forfeits_var);
        }

        // G35: online, the forfeit warns of the rating, goes to the server stand-in and back to the lobby
        [Fact]
        public void ForfeitOnlineGame()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            host.Execute("click /FrontEnd/MainMenu/LoginButton");
            host.Execute("type /FrontEnd/Login/Email demo@example.com");
            host.Execute("type /FrontEnd/Login/Password demo");
            host.Execute("click /FrontEnd/Login/LoginButton");
            host.Execute("frames 3");
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames 133");
            int id = 0;
            foreach (ShortSaveStruct game in Network.GetActiveGameList())
            {
                id = Math.Max(id, game.gameID);
            }
            for (int i = 0; i < 2; ++i)
            {
                Transform slots = GameObject.Find("/FrontEnd/OnlineLobby/GameList/Games/Content").transform;
                foreach (Transform slot in slots)
                {
                    if (slot.Find("gameIDText").GetComponent<Text>().text.Contains("#" + id + ")"))
                    {
                        slot.name = "ForfeitSlot";
                    }
                }
                host.Execute("click /FrontEnd/OnlineLobby/GameList/Games/Content/ForfeitSlot");
                host.Execute("frames 60");
            }
            Assert.Equal((uint)id, TwilightLib.GetCurrentGameID());

            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/ForfeitButton");
            Assert.Contains("count against your <i>Player Rating</i>", GameObject.Find(k_controls + "PauseScreen/ForfeitConfirm/Text").GetComponent<Text>().text);
            host.Execute("click " + k_controls + "PauseScreen/ForfeitConfirm/YesButton");
            host.Execute("frames 10");
            Assert.NotNull(GameObject.Find("/FrontEnd/OnlineLobby"));
            Assert.DoesNotContain(Network.GetActiveGameList(), game => game.gameID == id);
        }

        // G38: the engine's space race achievement is queued; an undo drops it (the forfeit after it commits
        // nothing), a commit keeps it
        [Fact]
        public void SpaceRaceAchievementQueuedUndoneAndCommitted()
        {
            Host.GameHost host = SpaceRaceRoll();
            host.Execute("click " + k_controls + "ActionConfirmButton_Undo");
            host.Execute("frames 10");
            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/ForfeitButton");
            host.Execute("click " + k_controls + "PauseScreen/ForfeitConfirm/YesButton");
            Assert.False(PlayerPrefs.HasKey("Achievement_AdvanceSpaceRaceFirst"));

            host = SpaceRaceRoll();
            Commit(host);
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_AdvanceSpaceRaceFirst", 0));
        }

        // The user's first action round: Shuttle Diplomacy on the space race, rolled (a success)
        private static Host.GameHost SpaceRaceRoll()
        {
            Host.GameHost host = StartLateWar(TestHost.Start(new StringWriter()));
            HeadlineDefconThree(host);
            host.Execute("frames 300");
            host.Execute("drag " + k_hand + "Shuttle Diplomacy " + k_banners + "BannerSpaceRaceUS");
            host.Execute("frames 10");
            host.Execute("click " + k_popups + "SpaceRace/ActionButton_Roll");
            host.Execute("frames 30");
            Assert.Equal("SUCCESS!", GameObject.Find(k_popups + "SpaceRace/Results_DieRoll_MessageText").GetComponent<Text>().text);
            host.Execute("click " + k_popups + "SpaceRace/ActionButton_Check");
            host.Execute("frames 5");
            return host;
        }

        // G39: the DEFCON music of the chosen theme plays at the chosen volume and follows DEFCON; the ambience
        // plays at the pause screen's volume
        [Fact]
        public void MusicFollowsDefconAndAudioSettings()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            host.Execute("click /FrontEnd/MainMenu/SettingsButton");
            host.Execute("click /FrontEnd/Settings/MusicButton");
            host.Execute("click /FrontEnd/Settings/MusicPopup/TurnZeroTheme");
            host.Execute("type /FrontEnd/Settings/MusicVolume 0.25");
            host.Execute("click /FrontEnd/Settings/BackButton");
            StartLateWar(host);

            AudioSource[] music = Music().m_audio;
            Assert.Equal("TurnZeroTheme_Defcon5", music[5].clip.name);
            Assert.True(music[5].isPlaying);
            Assert.Equal(0.25f, music[5].volume);

            HeadlineDefconThree(host);
            Assert.True(music[3].isPlaying);
            Assert.Equal(0.25f, music[3].volume);
            Assert.False(music[5].isPlaying);

            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("type " + k_controls + "PauseScreen/AmbienceVolume 0.2");
            host.Execute("click " + k_controls + "PauseScreen/ResumeButton");
            AudioSource ambience = GameObject.Find("/Ambiance/AudioSource").GetComponent<AudioSource>();
            Assert.Equal(0.2f, ambience.volume);
            Assert.Equal(0.2f, PlayerPrefs.GetFloat("Settings_AmbianceVolume"));
            host.Execute("frames 900");
            Assert.True(ambience.isPlaying);
        }

        // G39: collector's art stays locked while unpaid; once owned, the settings' choice shows the collector's cards
        [Fact]
        public void CollectorCardArtOnlyWhenOwned()
        {
            try
            {
                Host.GameHost host = TestHost.Start(new StringWriter());
                host.Execute("click /FrontEnd/MainMenu/SettingsButton");
                host.Execute("click /FrontEnd/Settings/CardTypeButton");
                host.Execute("click /FrontEnd/Settings/CardTypePopup/Collectors");
                host.Execute("click /FrontEnd/Settings/BackButton");
                StartLateWar(host);
                Assert.NotNull(GameObject.Find(k_hand + "Shuttle Diplomacy/Art_Standard"));

                Steamworks.SteamApps.s_OwnsAllDlc = true;
                host = TestHost.Start(new StringWriter());
                host.Execute("click /FrontEnd/MainMenu/SettingsButton");
                host.Execute("click /FrontEnd/Settings/CardTypeButton");
                host.Execute("click /FrontEnd/Settings/CardTypePopup/Collectors");
                host.Execute("click /FrontEnd/Settings/BackButton");
                StartLateWar(host);
                Assert.NotNull(GameObject.Find(k_hand + "Shuttle Diplomacy/Art_Deluxe"));
            }
            finally
            {
                Steamworks.SteamApps.s_OwnsAllDlc = false;
            }
        }
    }
}
