using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The game board and a game against the AI, driven through the host's start with typed commands
    public class GameTests
    {
        private const string k_controls = "/uGui_HUD/Controls/";
        private const string k_hand = "/uGui_HUD/HUD_Lower/handDisplayRootNode/LocalPlayerHandTray";
        private const string k_europe = "/MapCanvas/Map/GameMap/CountryWidgets/Europe/";

        // Main menu (after the commands first, if any) -> OfflineCreateGame -> Create -> the board (the AI is
        // USSR, the user USA)
        public static Host.GameHost StartGame(StringWriter log, params string[] first)
        {
            Host.GameHost host = TestHost.Start(log);
            foreach (string line in first)
            {
                host.Execute(line);
            }
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            return host;
        }

        // The user's setup: 7 influence in the UK, committed; then the headline phase
        private static void PlaceSetup(Host.GameHost host)
        {
            for (int i = 0; i < 7; ++i)
            {
                host.Execute("click " + k_europe + "UK");
                host.Execute("frames 5");
            }
            host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
            host.Execute("frames 30");
        }

        private static string Prompt()
        {
            return GameObject.Find(k_controls + "OptionPromptBar").GetComponent<Text>().text;
        }

        private static string Influence(Host.GameHost host, string country)
        {
            return host.Dump(k_europe + country + "/InfluenceMarker");
        }

        // the board is built from the engine's state: countries with influence, hand, HUD, prompt
        [Fact]
        public void EnterGameBuildsBoard()
        {
            Host.GameHost host = StartGame(new StringWriter());

            Assert.Contains("USSRInfluenceControl\n      Text \"7\"", Influence(host, "Finland"));
            Assert.Contains("USInfluenceControl\n      Text \"5\"", Influence(host, "UK"));
            Assert.Equal(8, GameObject.Find(k_hand).transform.childCount);
            string hud = host.Dump("/uGui_HUD/HUD_Upper");
            Assert.Contains("PlayerName_R \"Player\"", hud);
            Assert.Contains("HandSizeText \"8\"", hud);
            Assert.Equal("Place 7 Influence", Prompt());
        }

        // a click places influence provisionally; undo restores the board
        [Fact]
        public void PlaceInfluenceThenUndo()
        {
            Host.GameHost host = StartGame(new StringWriter());

            host.Execute("click " + k_europe + "UK");
            host.Execute("frames 15");
            Assert.Contains("Text \"6\"", Influence(host, "UK"));
            Assert.NotNull(GameObject.Find(k_controls + "ActionConfirmButton_Undo"));

            host.Execute("click " + k_controls + "ActionConfirmButton_Undo");
            host.Execute("frames 5");
            Assert.Contains("Text \"5\"", Influence(host, "UK"));
            Assert.Null(GameObject.Find(k_controls + "ActionConfirmButton_Undo"));
        }

        // the last placement asks for a commit; committing moves the game on to the headline
        [Fact]
        public void CommitSetupMovesToHeadline()
        {
            Host.GameHost host = StartGame(new StringWriter());
            for (int i = 0; i < 7; ++i)
            {
                host.Execute("click " + k_europe + "UK");
                host.Execute("frames 5");
            }
            Assert.Equal("Commit Your Decision", Prompt());

            host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
            host.Execute("frames 30");
            Assert.Equal("Select a Headline card", Prompt());
            Assert.Null(GameObject.Find(k_controls + "ActionConfirmButton_Commit"));
        }

        // a card dragged onto the headline banner leaves the hand; after the commit the AI moves and the
        // headlines resolve.
        // Seed 4760 deals the user US/Japan, whose "/" the path writes "\/"
        [Fact]
        public void DragCardOntoHeadlineBanner()
        {
            TestHost.SetDealSeed(4760);
            Host.GameHost host = StartGame(new StringWriter());
            TestHost.SetDealSeed(null);
            PlaceSetup(host);

            host.Execute("drag " + k_hand + "/Card: US\\/Japan Mutual Defense Pact* /TwilightStruggle/ActionBanners/BannerHeadlineUS");
            host.Execute("frames 10");
            Assert.DoesNotContain("US/Japan", host.Dump(k_hand));
            Assert.Equal(7, GameObject.Find(k_hand).transform.childCount);
            Assert.Equal("Commit Your Decision", Prompt());

            host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
            host.Execute("frames 300");
            Assert.Null(GameObject.Find(k_controls + "ActionConfirmButton_Commit"));
            Assert.DoesNotContain("HandSizeText \"8\"", host.Dump("/uGui_HUD/HUD_Upper/Player_L"));
            // its event played, the starred card shows in the removed cards' tray
            host.Execute("click /uGui_HUD/HUD_Lower/RemovedButton");
            Assert.Contains("RemovedCardsTray\n    Card: US/Japan Mutual Defense Pact*", host.Dump("/uGui_HUD/HUD_Lower/removedDisplayRootNode"));
        }
    
        // the prompt names the choice and only the selectable countries glow
        [Fact]
        public void SelectableCountriesGlow()
        {
            Host.GameHost host = StartGame(new StringWriter());

            Assert.Equal("Place 7 Influence", Prompt());
            Assert.Contains("goGlow", host.Dump(k_europe + "UK"));
            Assert.DoesNotContain("goGlow", host.Dump(k_europe + "Poland"));
        }

        // the log tray lists the setup and the turn's entries
        [Fact]
        public void GameLogListsSetup()
        {
            Host.GameHost host = StartGame(new StringWriter());
            PlaceSetup(host);

            string log = host.Dump("/uGui_HUD/HUD_Lower/LogTray/grid");
            Assert.Contains("LogItemName \"SETUP\"", log);
            Assert.Contains("US +1 in UK", log);
            Assert.Contains("Turn 1, Headline Phase", log);
            Assert.DoesNotContain("Turn 0, Cleanup", log);
        }

        // the tray buttons switch between hand, discard and removed cards
        [Fact]
        public void TrayButtonsSwitchTrays()
        {
            Host.GameHost host = StartGame(new StringWriter());

            host.Execute("click /uGui_HUD/HUD_Lower/DiscardButton");
            Assert.Null(GameObject.Find(k_hand));
            Assert.NotNull(GameObject.Find("/uGui_HUD/HUD_Lower/discardDisplayRootNode"));
            host.Execute("click /uGui_HUD/HUD_Lower/RemovedButton");
            Assert.NotNull(GameObject.Find("/uGui_HUD/HUD_Lower/removedDisplayRootNode"));
            host.Execute("click /uGui_HUD/HUD_Lower/HandButton");
            Assert.NotNull(GameObject.Find(k_hand));
        }

        // pause stops the game (the volumes chosen in Settings kept), resume goes on, main menu leaves
        // to the front end (windowed, as chosen in Settings)
        [Fact]
        public void PauseResumeAndLeave()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = StartGame(log, "click /FrontEnd/MainMenu/SettingsButton", "frames 2",
                "type /FrontEnd/Settings/EffectsVolume 0.8", "click /FrontEnd/Settings/WindowedToggle", "click /FrontEnd/Settings/BackButton");

            host.Execute("click " + k_controls + "PauseButton");
            Assert.Contains("EffectsVolume =0.8", host.Dump(k_controls + "PauseScreen"));
            Assert.Equal(0.8f, PlayerPrefs.GetFloat("EffectsVolume"));
            host.Execute("click " + k_controls + "PauseScreen/ResumeButton");
            Assert.Null(GameObject.Find(k_controls + "PauseScreen"));

            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/MainMenuButton");
            host.Execute("frames 10");
            Assert.Null(GameObject.Find("/TwilightStruggle"));
            Assert.NotNull(GameObject.Find("/FrontEnd/MainMenu"));
            Assert.DoesNotContain("NullReferenceException", log.ToString());
        }

        // each committed step writes the short and full save files; the full one resumes the game
        [Fact]
        public void AutosaveWritesFilesThatResume()
        {
            Host.GameHost host = StartGame(new StringWriter());
            PlaceSetup(host);

            string shortFile = UIC_OfflineGameList.GetShortFileName(0);
            string fullFile = UIC_OfflineGameList.GetFullFileName(0);
            Assert.True(File.Exists(shortFile));
            Assert.True(new FileInfo(fullFile).Length > 0);
            Assert.Equal("BELLEVO", TwilightStruggle.GetLastSavedState().bellevoHeader);
            // Both players' ids are kept in the save
            int[] ids = { TwilightLib.GetLocalPlayerIndex(), TwilightLib.GetLocalOpponentPlayerIndex(1) };
            Assert.Contains(TwilightStruggle.GetLastSavedState().player1ID, ids);
            Assert.Contains(TwilightStruggle.GetLastSavedState().player2ID, ids);
            Assert.NotEqual(TwilightStruggle.GetLastSavedState().player1ID, TwilightStruggle.GetLastSavedState().player2ID);

            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/MainMenuButton");
            host.Execute("frames 10");

            // What the offline game list does with a slot
            byte[] worldData = File.ReadAllBytes(fullFile);
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(worldData, System.Runtime.InteropServices.GCHandleType.Pinned);
            TwilightLib.ResumeGame(handle.AddrOfPinnedObject(), worldData.Length, 1);
            handle.Free();
            ScreenManager.instance.LoadIntoGameScreen();
            host.Execute("frames 60");
            Assert.Contains("USInfluenceControl\n      Text \"12\"", Influence(host, "UK"));
            Assert.Equal("Select a Headline card", Prompt());
        }
    
        private const string k_popups = "/TwilightStruggle/Popups/";
        private const string k_banners = "/TwilightStruggle/ActionBanners/";

        private static bool Active(string path)
        {
            return GameObject.Find(path) != null;
        }

        // The first card of the hand that glows (selectable) and is not a scoring card
        private static string FirstPlayableCard()
        {
            foreach (Transform card in GameObject.Find(k_hand).transform)
            {
                if (!card.name.Contains("Scoring") && card.Find("Prefab_GlowHalf(Clone)") != null && card.Find("Prefab_GlowHalf(Clone)").gameObject.activeSelf)
                {
                    return k_hand + "/" + card.name.Replace("/", "\\/");
                }
            }
            return null;
        }

        private static string ActivePopup()
        {
            foreach (Transform popup in GameObject.Find("/TwilightStruggle/Popups").transform)
            {
                if (popup.gameObject.activeSelf)
                {
                    return popup.name;
                }
            }
            return null;
        }

        // The first country that glows (a selectable target)
        private static string FirstGlowingCountry()
        {
            foreach (Country country in GameObject.Find("/MapCanvas/Map/GameMap/CountryWidgets").GetComponentsInChildren<Country>())
            {
                if (country.m_goGlow != null && country.m_goGlow.activeSelf)
                {
                    string path = country.name;
                    for (Transform t = country.transform.parent; t != null; t = t.parent)
                    {
                        path = t.name + "/" + path;
                    }
                    return "/" + path;
                }
            }
            return null;
        }

        // Main menu -> Settings: announcements shown automatically (Auto) or until Continue (Pause)
        private static void ChooseAnnouncements(Host.GameHost host, string mode)
        {
            host.Execute("click /FrontEnd/MainMenu/SettingsButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/Settings/AnnouncementsButton");
            host.Execute("click /FrontEnd/Settings/AnnouncementsPopup/" + mode);
            host.Execute("click /FrontEnd/Settings/BackButton");
            host.Execute("frames 2");
        }

        // a Late War game (turns 8-10, seed 2's deal) played through, announcements until Continue:
        // each headline and action round the first playable card for influence (the first round's to the space
        // race, rolled), results seen and closed; turn 10 announces the final scoring, which follows the turn, then
        // the game is over
        [Fact]
        public void LateWarGamePlayedToItsEnd()
        {
            TestHost.SetDealSeed(2);
            Host.GameHost host = TestHost.Start(new StringWriter());
            ChooseAnnouncements(host, "Pause");
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/OfflineCreateGame/GameTypeButton");
            host.Execute("click /FrontEnd/OfflineCreateGame/GameTypePopup/LateWar");
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            TestHost.SetDealSeed(null);

            string lastTurnBanner = null;
            string finalScoring = null;
            string endTurn = null;
            int finalVP = 0;
            bool spaced = false;
            bool undone = false;
            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            int[] scoreStateUSSR = null;
            int[] finalStateUSSR = new int[7];
            for (int step = 0; step < 800 && !Active(k_popups + "DetailsGameOver"); ++step)
            {
                string prompt = Active(k_controls + "OptionPromptBar") ? Prompt() : string.Empty;
                string popup = ActivePopup();
                if (popup == "AnnounceTurn" && Active(k_popups + "AnnounceTurn/CardsAdded"))
                {
                    lastTurnBanner = host.Dump(k_popups + "AnnounceTurn/CardsAdded");
                }
                if (popup == "AnnounceEndTurn" && endTurn == null)
                {
                    endTurn = host.Dump(k_popups + popup);
                }
                if (popup == "DetailsFinalScoring")
                {
                    finalScoring = host.Dump(k_popups + popup);
                    // the board shows the track as it was before the final scoring, which the engine has scored
                    finalVP = TwilightLib.GetGameCurrentScore() - ts.m_GameWorld.m_VPTrack;
                    // the region states the board keeps for the USSR are the USSR's
                    scoreStateUSSR = (int[])typeof(TwilightStruggle).GetField("m_lastScoreStateUSSR", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ts);
                    byte[] data = new byte[1024];
                    System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
                    TwilightLib.GetGameFinalScoreState(false, handle.AddrOfPinnedObject(), data.Length);
                    GameData.GameFinalScoreState state = (GameData.GameFinalScoreState)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(GameData.GameFinalScoreState));
                    handle.Free();
                    for (int i = 0; i < 6; ++i)
                    {
                        finalStateUSSR[i] = state.region[i].player_score_state_ussr;
                    }
                    finalStateUSSR[6] = state.region[6].region_victory_points_ussr;
                    host.Execute("click " + k_popups + popup + "/DoneButton");
                }
                else if (popup != null && Active(k_popups + popup + "/ContinueButton"))
                {
                    host.Execute("click " + k_popups + popup + "/ContinueButton");
                }
                else if (popup != null && Active(k_popups + popup + "/ActionButton_Check"))
                {
                    // a result of the opponent's play: seen, closed
                    host.Execute("click " + k_popups + popup + "/ActionButton_Check");
                }
                else if (popup != null && Active(k_popups + popup + "/ActionButton_Roll"))
                {
                    host.Execute("click " + k_popups + popup + "/ActionButton_Roll");
                }
                else if (!undone && ts.m_GameWorld.m_Turn == 9 && Active(k_controls + "ActionConfirmButton_Undo"))
                {
                    // once, in turn 9, a step is undone: the log is built again
                    host.Execute("click " + k_controls + "ActionConfirmButton_Undo");
                    undone = true;
                }
                else if (Active(k_controls + "ActionConfirmButton_Commit"))
                {
                    host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
                }
                else if (prompt == "Select a Headline card")
                {
                    host.Execute("drag " + FirstPlayableCard() + " " + k_banners + "BannerHeadlineUS");
                }
                else if (prompt == "Select a card to play")
                {
                    host.Execute("drag " + FirstPlayableCard() + " " + k_banners + (spaced ? "BannerOpsInfluenceUS" : "BannerSpaceRaceUS"));
                    spaced = true;
                }
                else if (popup == null && FirstGlowingCountry() != null)
                {
                    host.Execute("click " + FirstGlowingCountry());
                }
                host.Execute("frames 5");
            }

            Assert.True(undone);
            Assert.Contains("CardsAddedText \"Final Scoring at End of Turn!\"", lastTurnBanner);
            Assert.Contains("finalScoreUSA", finalScoring);
            // the popup's total, with the China card's VP, is the VP the final scoring gave
            Assert.Contains("finalScore \"" + System.Math.Abs(finalVP).ToString("D2") + "\"", finalScoring);
            // the user's space race success in the first round: the USA holds the space race at the turn's end
            Assert.Contains("USASpaceRace", endTurn);
            Assert.DoesNotContain("USSRSpaceRace", endTurn);
            Assert.Equal(finalStateUSSR, scoreStateUSSR);
            string gameOver = host.Dump(k_popups + "DetailsGameOver");
            Assert.Contains("WinConditionText \"The Game was Ended by Final Scoring!\"", gameOver);
            Assert.Contains("CheckButton", gameOver);

            // the log shows the last turn; a click on a past turn's collapsed entry opens that turn's entries
            const string grid = "/uGui_HUD/HUD_Lower/LogTray/grid";
            Assert.Contains("LogItemName \"TURN 8\"\n    LogItemDesc \"Click to Expand\"", host.Dump(grid));
            Assert.DoesNotContain("Turn 8, Headline Phase", host.Dump(grid));
            // (the shown entries: SETUP, TURN 8, TURN 9, then turn 10's)
            host.Execute("click " + grid + "/Prefab_LogItem(Clone)[1]");
            Assert.Contains("LogItemName \"Turn 8, Headline Phase\"", host.Dump(grid));
            // the turn's cleanup entry holds the military operations penalties
            string cleanup = host.Dump(grid).Split("LogItemName \"Turn 8, Cleanup\"")[1].Split("Prefab_LogItem")[0];
            Assert.Contains("LogItemDetail \"US gains 5 VP.", cleanup);

            // Continue: back to the front end's saved games, the finished game's save deleted
            host.Execute("click " + k_popups + "DetailsGameOver/CheckButton");
            host.Execute("frames 60");
            Assert.Null(GameObject.Find("/TwilightStruggle"));
            Assert.NotNull(GameObject.Find("/FrontEnd/OfflineResume"));
            Assert.False(File.Exists(UIC_OfflineGameList.GetShortFileName(0)));
        }

        // with automatic announcements (seed 2's deal) the turn is announced after the setup and leaves by itself; the
        // headline and each side's action round follow, the HUD naming the round's side
        [Fact]
        public void AnnouncementsShowAndLeaveByThemselves()
        {
            TestHost.SetDealSeed(2);
            Host.GameHost host = TestHost.Start(new StringWriter());
            ChooseAnnouncements(host, "Auto");
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            TestHost.SetDealSeed(null);
            PlaceSetup(host);

            string turn = host.Dump(k_popups + "AnnounceTurn");
            Assert.Contains("turnText \"1\"", turn);
            Assert.Contains("WarText \"EARLY\"", turn);
            Assert.Contains("USAActionRounds \"6 Action Rounds\"", turn);
            Assert.DoesNotContain("ContinueButton", turn);
            Assert.Null(GameObject.Find(k_controls + "OptionPromptBar"));
            // the headline phase is announced after the turn
            bool headline = false;
            for (int i = 0; i < 12; ++i)
            {
                host.Execute("frames 5");
                headline |= ActivePopup() == "AnnounceHeadline";
            }
            Assert.True(headline);
            Assert.Null(GameObject.Find(k_popups + "AnnounceTurn"));
            Assert.Equal("Select a Headline card", Prompt());

            host.Execute("drag " + FirstPlayableCard() + " " + k_banners + "BannerHeadlineUS");
            host.Execute("frames 10");
            host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
            System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
            for (int i = 0; i < 200 && !(Active(k_controls + "OptionPromptBar") && Prompt() == "Select a card to play"); ++i)
            {
                host.Execute("frames 5");
                string popup = ActivePopup();
                if (popup != null && popup.StartsWith("Announce") && seen.Add(popup))
                {
                    Assert.Contains(popup == "AnnounceHeadline" ? "AnnounceBase" : "roundText \"1\"", host.Dump(k_popups + popup));
                    // the HUD names the announced round's side while the announcement holds the game
                    if (popup.StartsWith("AnnounceRound"))
                    {
                        Assert.Contains("ActionRoundText \"AR 1: " + (popup == "AnnounceRoundUSA" ? "US" : "USSR") + "\"", host.Dump("/uGui_HUD/HUD_Upper"));
                    }
                }
                else if (popup != null && Active(k_popups + popup + "/ActionButton_Check"))
                {
                    host.Execute("click " + k_popups + popup + "/ActionButton_Check");
                }
            }
            Assert.Contains("AnnounceRoundUSSR", seen);
            Assert.Contains("AnnounceRoundUSA", seen);
        }

        // the HUD tracks show VP, turn (SETUP before turn 1) and round, DEFCON and the next space race; the
        // DEFCON, space race and turn track buttons open their details, which close again
        [Fact]
        public void HudTracksAndDetailsPopups()
        {
            Host.GameHost host = StartGame(new StringWriter());
            Assert.Contains("TurnText \"SETUP\"", host.Dump("/uGui_HUD/HUD_Upper"));
            // before turn 1 the turn track shows turn 1
            host.Execute("click /uGui_HUD/HUD_Upper/TurnTrackButton");
            Assert.Contains("viewingTurnText \"01\"", host.Dump(k_popups + "DetailsTurnTrack"));
            host.Execute("click " + k_popups + "DetailsTurnTrack/CheckButton");
            PlaceSetup(host);
            // the USA panel shows the player's USA avatar (the offline profile's 2)
            Assert.Equal(2, GameObject.Find("/uGui_HUD/HUD_Upper/Player_R/Avatar").GetComponent<Avatar_UI>().GetIndex());

            string hud = host.Dump("/uGui_HUD/HUD_Upper");
            Assert.Contains("VP_Counter \"00\"", hud);
            Assert.Contains("VP_Leader \"EVEN\"", hud);
            Assert.Contains("TurnText \"TURN 1: EARLY WAR\"", hud);
            Assert.Contains("ActionRoundText \"Headline\"", hud);
            Assert.Contains("NextSpaceRace \"2 OPS: Roll 1-3\"", hud);
            Assert.Contains("DEFCON5", host.Dump("/uGui_HUD/HUD_Upper/DEFCON_MilOps"));
            Assert.Contains("PlayerName_L \"AI Player\"", hud);

            host.Execute("click /uGui_HUD/HUD_Upper/DefconButton");
            string defcon = host.Dump(k_popups + "DetailsDefcon");
            Assert.Contains("DEFCON5", defcon);
            Assert.DoesNotContain("DEFCON4", defcon);
            Assert.Contains("MilOps0\n    Both", defcon);
            host.Execute("click " + k_popups + "DetailsDefcon/CheckButton");
            Assert.Null(GameObject.Find(k_popups + "DetailsDefcon"));

            host.Execute("click /uGui_HUD/HUD_Upper/SpaceRaceButton");
            Assert.Contains("Space0\n    Both", host.Dump(k_popups + "DetailsSpaceRace/StandardTrack"));
            host.Execute("click /uGui_HUD/HUD_Upper/SpaceRaceButton");
            Assert.Null(GameObject.Find(k_popups + "DetailsSpaceRace"));

            host.Execute("click /uGui_HUD/HUD_Upper/TurnTrackButton");
            string track = host.Dump(k_popups + "DetailsTurnTrack");
            Assert.Contains("CurrentTurn1", track);
            Assert.Contains("playerNameUSSR \"AI Player\"", track);
            Assert.Contains("playerNameUSA \"Player\"", track);
            Assert.Contains("viewingTurnText \"01\"", track);
            host.Execute("click " + k_popups + "DetailsTurnTrack/TurnButton2");
            Assert.Contains("viewingTurnText \"02\"", host.Dump(k_popups + "DetailsTurnTrack"));
            host.Execute("click " + k_popups + "DetailsTurnTrack/CheckButton");
            Assert.Null(GameObject.Find(k_popups + "DetailsTurnTrack"));
        }

        // a click magnifies a hand card with its neighbour arrows and the actions it offers; the arrow moves
        // to the neighbour; an action button plays the card (here: the headline)
        [Fact]
        public void MagnifyBrowseAndActFromCloseUp()
        {
            Host.GameHost host = StartGame(new StringWriter());
            PlaceSetup(host);
            Transform hand = GameObject.Find(k_hand).transform;
            string first = hand.GetChild(0).name;
            string second = hand.GetChild(1).name;

            // a "/" in a card's name is written "\/" in a host path
            host.Execute("click " + k_hand + "/" + first.Replace("/", "\\/"));
            host.Execute("frames 30");
            string panel = host.Dump("/uGui_HUD/MagnifyCardPanel");
            Assert.DoesNotContain("LeftButton", panel);
            Assert.Contains("RightButton", panel);
            Assert.Contains("Text \"Headline " + first.Substring("Card: ".Length).TrimEnd('*'), panel);

            host.Execute("click /uGui_HUD/MagnifyCardPanel/RightButton");
            host.Execute("frames 30");
            panel = host.Dump("/uGui_HUD/MagnifyCardPanel");
            Assert.Contains("LeftButton", panel);
            Assert.Contains("Text \"Headline " + second.Substring("Card: ".Length).TrimEnd('*'), panel);

            host.Execute("click /uGui_HUD/MagnifyCardPanel/ActionButtonPanel/ActionButton0/Button");
            host.Execute("frames 30");
            Assert.Null(GameObject.Find("/uGui_HUD/MagnifyCardPanel"));
            foreach (Transform card in hand)
            {
                Assert.NotEqual(second, card.name);
            }
            Assert.DoesNotContain("ReturnPlaceholder", host.Dump(k_hand));
            Assert.Equal("Commit Your Decision", Prompt());
        }

        // the help button shows the rules panel of the moment and stops the game until closed; a
        // region button moves the map to its region and back out when pressed again; the mouse wheel zooms the
        // map's camera in and out
        [Fact]
        public void RulesHelpAndRegionZoom()
        {
            Host.GameHost host = StartGame(new StringWriter());

            host.Execute("click " + k_controls + "HelpButton");
            Assert.Contains("Title \"INFLUENCE\"", host.Dump("/Help"));
            host.Execute("click " + k_europe + "UK");
            host.Execute("frames 5");
            Assert.Contains("Text \"5\"", Influence(host, "UK"));
            host.Execute("click " + k_controls + "HelpButton");
            Assert.Null(GameObject.Find("/Help/Help_INFLUENCE"));
            host.Execute("click " + k_controls + "HelpStandard");
            Assert.NotNull(GameObject.Find("/Help/Help_STANDARD"));
            host.Execute("click " + k_controls + "HelpStandard");

            Transform map = GameObject.Find("/MapCanvas/Map").transform;
            host.Execute("click /uGui_HUD/RegionButtons/Region_Asia");
            host.Execute("frames 30");
            Assert.NotNull(GameObject.Find("/uGui_HUD/RegionButtons/Region_Asia/On"));
            Assert.Equal(1.6f, map.localScale.x, 3);
            host.Execute("click /uGui_HUD/RegionButtons/Region_Asia");
            host.Execute("frames 30");
            Assert.Null(GameObject.Find("/uGui_HUD/RegionButtons/Region_Asia/On"));
            Assert.Equal(1.0f, map.localScale.x, 3);

            // one step of the wheel a frame, within the camera's limits
            Camera camera = GameObject.Find("/MapCanvas/Camera").GetComponent<Camera>();
            float size = camera.orthographicSize;
            host.Execute("scroll 0.1");
            Assert.Equal(size - 0.1f, camera.orthographicSize, 3);
            host.Execute("scroll -0.1");
            host.Execute("scroll -0.1");
            Assert.Equal(size, camera.orthographicSize, 3);
        }

        // the pointer resting on a HUD button shows its tooltip after the delay; moving on to another
        // shows that one's text instead, after its own wait
        [Fact]
        public void HoverShowsTooltipAfterDelay()
        {
            Host.GameHost host = StartGame(new StringWriter());
            const string tooltip = "/uGui_HUD/ToolTip_Text";

            host.Execute("hover /uGui_HUD/HUD_Upper/DefconButton");
            host.Execute("frames 5");
            Assert.DoesNotContain("\"", host.Dump(tooltip));
            host.Execute("frames 20");
            Assert.StartsWith(tooltip + " \"DEFCON and Military Operations\"", host.Dump(tooltip));

            host.Execute("hover /uGui_HUD/HUD_Upper/SpaceRaceButton");
            Assert.DoesNotContain("\"", host.Dump(tooltip));
            host.Execute("frames 25");
            Assert.StartsWith(tooltip + " \"Space Race\"", host.Dump(tooltip));
        }

        // two humans share the device; the hand-over shows the setup, the USSR places its setup and commits, the
        // hand-over names the next player, and pressing it gives the USA its own setup, also when the game is resumed
        // from its save
        [Fact]
        public void HotseatHandsOverToTheOtherPlayer()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = TestHost.Start(log);
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/OfflineCreateGame/Player2/TypeButton");
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            Assert.Contains("RoundText \"SETUP\"", host.Dump(k_controls + "HotseatScreen"));
            host.Execute("click " + k_controls + "HotseatScreen");
            host.Execute("frames 30");
            Assert.Equal("Place 6 Influence", Prompt());
            Assert.Equal(EPlayer.FIRST, GameWorld.m_LocalPlayerSuperpower);

            for (int i = 0; i < 6; ++i)
            {
                host.Execute("click " + k_europe + "Finland");
                host.Execute("frames 5");
            }
            host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
            host.Execute("frames 30");
            Assert.Contains("Name \"Player\"", host.Dump(k_controls + "HotseatScreen"));

            host.Execute("click " + k_controls + "HotseatScreen");
            host.Execute("frames 30");
            Assert.Null(GameObject.Find(k_controls + "HotseatScreen"));
            Assert.Equal(EPlayer.US, GameWorld.m_LocalPlayerSuperpower);
            Assert.Equal("Place 7 Influence", Prompt());

            // resumed from its save, the game is handed over once, to the player to play
            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/MainMenuButton");
            host.Execute("frames 10");
            Assert.Contains("metric_name=stop_game mode=hotseat player_count_ai=0 player_count_human=2", log.ToString());
            host.Execute("click /FrontEnd/MainMenu/OfflineResumeButton");
            host.Execute("click /FrontEnd/OfflineResume/ScrollView/Content/GameSlot(Clone)");
            host.Execute("frames 60");
            host.Execute("click " + k_controls + "HotseatScreen");
            host.Execute("frames 30");
            Assert.Null(GameObject.Find(k_controls + "HotseatScreen"));
            Assert.Equal(EPlayer.US, GameWorld.m_LocalPlayerSuperpower);
            Assert.Equal("Place 7 Influence", Prompt());
        }
    }
}
