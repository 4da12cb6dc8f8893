// The tutorial, the forfeit, achievements, music, ambience and card art, through the host's start.
// A deal is picked with TestHost.SetDealSeed.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        private const string k_controls = "/uGui_HUD/Controls/";
        private const string k_hand = "/uGui_HUD/HUD_Lower/handDisplayRootNode/LocalPlayerHandTray/Card: ";
        private const string k_banners = "/TwilightStruggle/ActionBanners/";
        private const string k_popups = "/TwilightStruggle/Popups/";

        // Seed 254, Late War: the user (USA) holds How I Learned To Stop Worrying and Shuttle Diplomacy
        private const uint k_lateWarSeed = 254;

        private static Host.GameHost StartLateWar(Host.GameHost host)
        {
            return StartGame(host, k_lateWarSeed, true);
        }

        // Main menu -> offline create (Late War or standard) -> CREATE on the seed's deal; the user (USA) places the
        // 7 setup Influence in the United Kingdom and commits
        private static Host.GameHost StartGame(Host.GameHost host, uint seed, bool lateWar)
        {
            TestHost.SetDealSeed(seed);
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            if (lateWar)
            {
                host.Execute("click /FrontEnd/OfflineCreateGame/GameTypeButton");
                host.Execute("click /FrontEnd/OfflineCreateGame/GameTypePopup/LateWar");
            }
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            TestHost.SetDealSeed(null);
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

        // the main menu's tutorial starts a tutorial game as the USA; its first text steps advance on the confirm button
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

        // The action banner each step's selection hint drops a card on
        private static readonly System.Collections.Generic.Dictionary<int, string> s_tutorialBanners = new System.Collections.Generic.Dictionary<int, string>
        {
            { SelectionHint.PLAY_SCORING_CARD, "BannerScoringCardUS" },
            { SelectionHint.SELECT_HEADLINE_EVENT, "BannerHeadlineUS" },
            { SelectionHint.SELECT_RESOLVE_OPPONENT_EVENT, "BannerOpponentEventUS" },
            { SelectionHint.SELECT_OPERATIONS_INFLUENCE, "BannerOpsInfluenceUS" },
            { SelectionHint.SELECT_OPERATIONS_REALIGNMENT, "BannerOpsRealignmentUS" },
            { SelectionHint.SELECT_OPERATIONS_COUP, "BannerOpsCoupUS" },
            { SelectionHint.SELECT_SPACE_RACE, "BannerSpaceRaceUS" },
        };

        private static string PathOf(Transform t)
        {
            string path = t.name;
            for (t = t.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return "/" + path;
        }

        // What a user does for an action step: the popup's roll (2048) or commit (1024) button it shows, the card
        // dragged to the banner of its action (a card chosen first takes the next step's action), or the country clicked
        private static void DoTutorialAction(Host.GameHost host, TwilightStruggle ts, TutorialStep step, TutorialStep next)
        {
            int hint = step.m_SelectionHint;
            if ((step.m_StepFlags & 3072u) != 0)
            {
                string popup = PathOf(ts.m_PopupManager.GetPopup(ts.m_PopupManager.GetActivePopup()).transform);
                host.Execute("click " + popup + ((step.m_StepFlags & 2048u) != 0 ? "/ActionButton_Roll" : "/ActionButton_Commit"));
            }
            else if (hint == SelectionHint.PLAY_EVENT_CARD || hint == SelectionHint.PLAY_EVENT_CARD_REVEALED || s_tutorialBanners.ContainsKey(hint))
            {
                string banner = s_tutorialBanners[s_tutorialBanners.ContainsKey(hint) ? hint : next.m_SelectionHint];
                GameObject card = ts.m_CardManager.GetCardFromInstanceID(step.m_SelectionID, false);
                // a title with a slash (US/Japan...) is named with the slash escaped
                host.Execute("drag " + PathOf(card.transform.parent) + "/" + card.name.Replace("/", "\\/") + " " + k_banners + banner);
            }
            else
            {
                host.Execute("click " + Country.GetPathName(step.m_SelectionID, false));
            }
        }

        // the whole tutorial as a user plays it, to the end of its steps (the turn 2 headline): each text is
        // confirmed, each action step done as its text asks, the scripted opponent's moves come between; every step
        // shows its panel and callouts
        [Fact]
        public void TutorialPlaysToItsEnd()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            host.Execute("click /FrontEnd/MainMenu/TutorialButton");
            host.Execute("frames 90");
            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            Text label = GameObject.Find("/uGui_Tutorial/TutorialPanel_Text/Label").GetComponent<Text>();
            Transform map = GameObject.Find("/MapCanvas/Map/GameMap").transform;

            TutorialStep[] steps = TutorialSteps1.m_TutorialSteps;
            TutorialStep shown = null;
            int loops = 0;
            while (ts.GetTutorial() != null)
            {
                TutorialStep step = ts.GetTutorial().GetCurrentStep();
                loops = (step == shown) ? loops + 1 : 0;
                Assert.True(loops < 40, "tutorial stopped at step " + Array.IndexOf(steps, step));
                if (step != shown)
                {
                    shown = step;
                    int countryCallouts = 0;
                    foreach (TutorialCallout callout in step.m_Callouts ?? new System.Collections.Generic.List<TutorialCallout>())
                    {
                        if (callout.m_CalloutType <= TutorialCallout.CALLOUT_TARGET_US)
                        {
                            ++countryCallouts;
                        }
                        else if (callout.m_CalloutType == TutorialCallout.CALLOUT_INTERFACE)
                        {
                            Assert.NotNull(GameObject.Find("/uGui_Tutorial/TutorialCallouts/Callout00_MilOps"));
                        }
                    }
                    int calloutsShown = 0;
                    foreach (Transform child in map)
                    {
                        calloutsShown += (child.gameObject.activeSelf && child.name.StartsWith("TutorialCalloutCountry")) ? 1 : 0;
                    }
                    Assert.Equal(countryCallouts, calloutsShown);
                }

                if (step.m_StepType == TutorialStepType.TextPopup)
                {
                    string panel = (step.m_StepFlags & TutorialStep.TEXT_POPUP_CONTROLS) != 0 ? "TutorialPanel_Controls" :
                                   (step.m_StepFlags & TutorialStep.TEXT_POPUP_BATTLEGROUND) != 0 ? "TutorialPanel_Battleground" : "TutorialPanel_Text";
                    if (panel == "TutorialPanel_Text")
                    {
                        Assert.Equal(step.m_TutorialText, label.text);
                    }
                    host.Execute("click /uGui_Tutorial/" + panel + "/ButtonConfirm");
                }
                else if (step.m_StepType == TutorialStepType.UserAction)
                {
                    // the text says what to do; there is nothing to confirm
                    Assert.Equal(step.m_TutorialText, label.text);
                    Assert.Null(GameObject.Find("/uGui_Tutorial/TutorialPanel_Text/ButtonConfirm"));
                    if (loops == 2)
                    {
                        DoTutorialAction(host, ts, step, steps[Array.IndexOf(steps, step) + 1]);
                    }
                }
                host.Execute("frames 10");
            }

            // the game goes on at turn 2's headline with every card selectable and no tutorial panel
            Assert.Null(GameObject.Find("/uGui_Tutorial/TutorialPanel_Text"));
            Assert.Equal(2, ts.m_GameWorld.m_Turn);
            Assert.Equal("Select a Headline card", ts.m_OptionPromptBar.GetComponent<Text>().text);
            Assert.Equal(8, GameOptions.m_OptionCount);
        }

        // an offline forfeit asks first, counts for the player's profile, deletes the saves and returns to the game list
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

        // online, the forfeit warns of the rating, goes to the server stand-in and back to the lobby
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

        // the achievement for the first advance in the space race is queued; an undo drops it (the forfeit after
        // it commits nothing), a commit keeps it, counted once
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

        // Seed 5's standard game, Fidel as headline; the user's first action round: Five Year Plan on the space race,
        // rolled (a success from level 0)
        private static Host.GameHost SpaceRaceRoll()
        {
            Host.GameHost host = StartGame(TestHost.Start(new StringWriter()), 5, false);
            host.Execute("drag " + k_hand + "Fidel* " + k_banners + "BannerHeadlineUS");
            host.Execute("frames 10");
            Commit(host);
            host.Execute("frames 200");
            host.Execute("drag " + k_hand + "Five Year Plan " + k_banners + "BannerSpaceRaceUS");
            host.Execute("frames 10");
            host.Execute("click " + k_popups + "SpaceRace/ActionButton_Roll");
            host.Execute("frames 30");
            Assert.Equal("SUCCESS!", GameObject.Find(k_popups + "SpaceRace/Results_DieRoll/Results_DieRoll_Message/Results_DieRoll_MessageText").GetComponent<Text>().text);
            host.Execute("click " + k_popups + "SpaceRace/ActionButton_Check");
            host.Execute("frames 5");
            return host;
        }

        // the DEFCON music of the chosen theme plays at the chosen volume and follows DEFCON; the ambience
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

        // collector's art stays locked while unpaid; once owned, the settings' choice shows the collector's cards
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
