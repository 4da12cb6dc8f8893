/*
 * Tests drive the offline front end through a host that replays text commands such as clicks,
 * typing and frame steps. Each test then checks the result in three ways: dumps of the UI tree,
 * the parameters the native library reports for the game it started, and files and preferences
 * written to disk. Run feeds command lists to the host in order, and StartedGame reads the native
 * game parameters. CreateSavedGame creates a game, commits one step so that the game is saved,
 * then restarts the program and returns the new host, which callers must keep using. The DLC
 * ownership flag is process-wide, so the tests that set it restore it in finally blocks.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test begins from TestHost.Start; CreateSavedGame restarts the program in the middle of
    /// a test where a test needs saved games read back.
    /// </summary>
    public class OfflineTests
    {
        private const string k_create = "/FrontEnd/OfflineCreateGame";
        private const string k_avatars = "/FrontEnd/AvatarSelect";
        private const string k_profiles = "/FrontEnd/FriendsList";
        private const string k_resume = "/FrontEnd/OfflineResume";
        /// <summary>
        /// Path of the saved-game slots that the resume screen clones; callers append an index such
        /// as [0] to pick one slot.
        /// </summary>
        private const string k_slots = k_resume + "/ScrollView/Content/GameSlot(Clone)";

        /// <summary>
        /// Commands run in the given order through one host, so a command that opens a screen must
        /// come before the commands that use that screen.
        /// </summary>
        private static void Run(Host.GameHost host, params string[] lines)
        {
            foreach (string line in lines)
            {
                host.Execute(line);
            }
        }

        private static GameParameters StartedGame()
        {
            // Copies the native parameter block into a managed GameParameters.
            // LockedSavedGameCannotResume shows that a refused start leaves the previously started
            // game's values in place.
            return Marshal.PtrToStructure<GameParameters>(TwilightLib.GetGameParameters());
        }

        // An offline game of the scenario created from the main menu and played on the board to its first
        // committed step (the USA setup: 7 influence in the UK), which saves it; then the program started again
        private static Host.GameHost CreateSavedGame(Host.GameHost host, string scenario, StringWriter log)
        {
            // The create screen's type popup picks the scenario by its child name, and sixty
            // frames pass before the map is clicked.
            Run(host, "click /FrontEnd/MainMenu/OfflineCreateGameButton", "click " + k_create + "/GameTypeButton",
                "click " + k_create + "/GameTypePopup/" + scenario, "click " + k_create + "/CreateButton", "frames 60");
            // Seven clicks on the UK, with five frames after each, place the seven setup influence
            // points one at a time.
            for (int i = 0; i < 7; ++i)
            {
                Run(host, "click /MapCanvas/Map/GameMap/CountryWidgets/Europe/UK", "frames 5");
            }
            // Committing ends the first step; the assertion below checks that the save file named
            // in ScreenTransitions.s_fullFilename now exists on disk.
            Run(host, "click /uGui_HUD/Controls/ActionConfirmButton_Commit", "frames 30");
            Assert.True(File.Exists(ScreenTransitions.s_fullFilename));

            // The data folder is the parent of the persistent data path, so the restarted program
            // reads the saves just written.
            string data = Path.GetDirectoryName(Application.persistentDataPath);
            EngineHost.Reset();
            // The same log writer goes to the new host, so one StringWriter collects the output of
            // every program in the test. The host parameter is replaced here, and callers must use
            // the returned host.
            host = new Host.GameHost(log);
            host.Start(data);
            host.Frames(TestHost.k_startFrames);
            return host;
        }

        // URL buttons and the login's forgot-password link open their addresses; one with no address does nothing
        [Fact]
        public void UrlButtonsOpenTheirAddresses()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = TestHost.Start(log);
            // With its URL emptied, the support button is the click that must open nothing.
            GameObject.Find("/FrontEnd/MainMenu/SupportButton").GetComponent<URLButton>().URL = string.Empty;

            Run(host, "click /FrontEnd/MainMenu/WebsiteButton", "click /FrontEnd/MainMenu/SupportButton",
                "click /FrontEnd/MainMenu/LoginButton", "click /FrontEnd/Login/ForgotPasswordButton");

            string text = log.ToString();
            Assert.Contains("OpenURL https://www.boardgamestudio.example\n", text);
            Assert.Contains("OpenURL http://accounts.games-support.example/reset_password.php?lang=en\n", text);
            // Counts occurrences by splitting: two OpenURL lines give three pieces, so length
            // minus one is 2, which proves the support button added none.
            Assert.Equal(2, text.Split("OpenURL ").Length - 1);
        }

        // options chosen, kept when the screen is left and entered again, then the game starts with them (its
        // log's setup with the handicap); the locked promo pack cannot be switched on
        [Fact]
        public void CreateOfflineGameWithSavedOptions()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            // Leaving with the back button and entering the screen again before the dump checks
            // that the options were kept, not only set.
            Run(host, "click /FrontEnd/MainMenu/OfflineCreateGameButton",
                "click " + k_create + "/GameTypeButton", "click " + k_create + "/GameTypePopup/LateWar",
                "click " + k_create + "/OptionalCards", "click " + k_create + "/PromoPackOne",
                "click " + k_create + "/SidesButton", "click " + k_create + "/SidesPopup/RandomSides",
                "type " + k_create + "/AdditionalInfluence -3",
                "click " + k_create + "/BackButton", "click /FrontEnd/MainMenu/OfflineCreateGameButton");

            string dump = host.Dump(k_create);
            Assert.Contains("GameTypeButton\n    Text \"Late War\"", dump);
            Assert.Contains("OptionalCards [x]", dump);
            Assert.Contains("PromoPackOne [ ] (disabled)\n    Lock", dump);
            Assert.Contains("SidesButton\n    Text \"Random Sides\"", dump);
            Assert.Contains("AdditionalInfluence =-3", dump);
            // A negative additional influence is shown as a bonus for the USSR: the -3 typed above
            // appears as +3.
            Assert.Contains("InfluenceUSSR\n    Text \"+3\"", dump);
            // In an offline game the second seat is filled by the AI.
            Assert.Contains("Player2\n    Name \"AI Player\"", dump);

            host.Execute("click " + k_create + "/CreateButton");

            GameParameters game = StartedGame();
            Assert.Equal((int)GameEvent.ScenarioType.LateWar, game.scenario);
            Assert.Equal(1u, game.additionalCardFlags);
            Assert.Equal((int)EChooseSidesMethod.RANDOM, game.chooseSidesMethod);
            Assert.Equal(-3, game.additionalInfluence);
            // A successful create closes the setup screen.
            Assert.Null(GameObject.Find(k_create));
            Assert.EndsWith("OfflineGame0.full", ScreenTransitions.s_fullFilename);
            // the game's log tells the handicap, and no bidding
            host.Execute("frames 60");
            // Sixty frames let the game's log tray fill before its dump is read.
            string log = host.Dump("/uGui_HUD/HUD_Lower/LogTray/grid");
            Assert.Contains("Handicap influence: USSR +3", log);
            Assert.DoesNotContain("from bidding", log);
        }

        // with chosen sides the left player is the creator, who plays the USA (side method 1); the game
        // start reports the human's side
        [Fact]
        public void GameStartReportsHumanSide()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = TestHost.Start(log);
            Run(host, "click /FrontEnd/MainMenu/OfflineCreateGameButton", "click " + k_create + "/CreateButton");

            // With no side option touched, the default side method is the creator playing the USA,
            // and the host log names the human's faction.
            Assert.Equal((int)EChooseSidesMethod.CREATORUS, StartedGame().chooseSidesMethod);
            Assert.Contains("player_faction=USA ", log.ToString());
        }

        // without the store package Turn Zero is locked and a game of it is not started
        [Fact]
        public void LockedScenarioCannotStart()
        {
            // Cleared first, so that the empty value checked at the end proves the refused start
            // set no save file name.
            ScreenTransitions.s_fullFilename = string.Empty;
            Host.GameHost host = TestHost.Start(new StringWriter());
            Run(host, "click /FrontEnd/MainMenu/OfflineCreateGameButton", "click " + k_create + "/GameTypeButton",
                "click " + k_create + "/GameTypePopup/TurnZero");
            Assert.Contains("TurnZero [ ] (disabled)\n    Lock", host.Dump(k_create + "/GameTypePopup"));

            // Switched on past the disabled toggle, the purchase check still refuses
            GameObject.Find(k_create).GetComponent<UI_OfflineCreateGame>().m_turnZero.isOn = true;
            host.Execute("click " + k_create + "/CreateButton");
            // The setup screen stays open after the refusal.
            Assert.NotNull(GameObject.Find(k_create));
            Assert.Equal(string.Empty, ScreenTransitions.s_fullFilename);
        }

        /// <summary>
        /// With all DLC marked as owned, Turn Zero and the second promo pack can be switched on.
        /// The flag is process-wide, so the finally block restores it even when an assertion fails.
        /// </summary>
        [Fact]
        public void OwnedScenarioStarts()
        {
            Steamworks.SteamApps.s_OwnsAllDlc = true;
            try
            {
                Host.GameHost host = TestHost.Start(new StringWriter());
                Run(host, "click /FrontEnd/MainMenu/OfflineCreateGameButton", "click " + k_create + "/GameTypeButton",
                    "click " + k_create + "/GameTypePopup/TurnZero", "click " + k_create + "/PromoPackTwo");
                Assert.Contains("PromoPackTwo [x]\n", host.Dump(k_create));

                host.Execute("click " + k_create + "/CreateButton");
                Assert.Equal((int)GameEvent.ScenarioType.TurnZero, StartedGame().scenario);
                Assert.Equal(4u, StartedGame().additionalCardFlags);
            }
            finally
            {
                Steamworks.SteamApps.s_OwnsAllDlc = false;
            }
        }

        // a player's avatars and name chosen from the offline setup; an empty name and the locked avatar are refused
        [Fact]
        public void ChooseAvatarsAndRenameProfile()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            Run(host, "click /FrontEnd/MainMenu/OfflineCreateGameButton", "click " + k_create + "/Player1/AvatarButton");
            // The locked avatar shows the lock of the side being edited
            Assert.Contains("AvatarSlot(Clone) [ ] (disabled)\n        LockUSSR", host.Dump(k_avatars));
            // These clicks choose USSR slot [4], try slot [11], switch to the USA list and choose
            // slot [6], then submit an empty name, since a space follows only the path. The
            // profile later holds 5 and 7, so the click on [11] left the USSR choice unchanged.
            Run(host, "click " + k_avatars + "/ScrollView/Content/AvatarSlot(Clone)[4]",
                "click " + k_avatars + "/ScrollView/Content/AvatarSlot(Clone)[11]",
                "click " + k_avatars + "/MainAvatars/USA",
                "click " + k_avatars + "/ScrollView/Content/AvatarSlot(Clone)[6]",
                "click " + k_avatars + "/NameButton", "type " + k_avatars + "/NamePopup/NameInput ",
                "click " + k_avatars + "/NamePopup/OKButton");
            // The empty name is refused, so the default name remains.
            Assert.Contains("PlayerName \"Player\"", host.Dump(k_avatars));
            // With the USA list shown, the locked slot carries the USA lock instead of the USSR
            // one.
            Assert.Contains("AvatarSlot(Clone) [ ] (disabled)\n        LockUSA", host.Dump(k_avatars));

            Run(host, "click " + k_avatars + "/NameButton", "type " + k_avatars + "/NamePopup/NameInput Kennan",
                "click " + k_avatars + "/NamePopup/OKButton", "click " + k_avatars + "/BackButton");

            Assert.Contains("Player1\n    Name \"Kennan\"", host.Dump(k_create));
            ProfileManager.OfflineProfileEntry profile = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>().GetCurrentProfile();
            Assert.Equal("Kennan", profile.name);
            Assert.Equal(5u, profile.avatarIndex_USSR);
            Assert.Equal(7u, profile.avatarIndex_USA);
            // The setup screen's Player1 avatar shows the USA index, 7.
            Assert.Equal(7, GameObject.Find(k_create + "/Player1/Avatar").GetComponent<Avatar_UI>().GetIndex());

            // With the Kickstarter reward owned (test code only) the Kickstarter avatar is offered
            GameObject.Find("/InAppPurchase Manager").GetComponent<InAppPurchaseWrapper>().SetRewardUnlockCode(1);
            Run(host, "click " + k_create + "/Player1/AvatarButton", "frames 1");
            Assert.DoesNotContain("(disabled)", host.Dump(k_avatars + "/ScrollView/Content"));
        }

        // profiles created (an empty or taken name refused), one selected for play, one deleted
        [Fact]
        public void CreateSelectAndDeleteProfiles()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            host.Execute("click /FrontEnd/MainMenu/FriendsListButton");
            // Two valid names come first; the empty name is then refused, and the second Truman
            // raises the duplicate message checked below.
            foreach (string name in new string[] { "Truman", "Stalin", "", "Truman" })
            {
                Run(host, "click " + k_profiles + "/AddFriendButton", "type " + k_profiles + "/AddFriendPopup/UserName " + name,
                    "click " + k_profiles + "/AddFriendPopup/OkButton", "frames 1");
            }
            Assert.Contains("Text \"A profile with that name already exists.\"", host.Dump(k_profiles + "/MessagePopup"));

            // The list order is Player, Truman, Stalin, so [1] selects Truman for play and [2]
            // marks Stalin for deletion.
            Run(host, "click " + k_profiles + "/MessagePopup/OkButton",
                "click " + k_profiles + "/Friends/Content/FriendSlot(Clone)[1]", "click " + k_profiles + "/SelectProfileButton",
                "click " + k_profiles + "/Friends/Content/FriendSlot(Clone)[2]", "click " + k_profiles + "/DeleteProfileButton");
            Assert.Contains("Text \"Are you sure you want to delete the profile \"Stalin\"?\"", host.Dump(k_profiles + "/ConfirmPopup"));
            Run(host, "click " + k_profiles + "/ConfirmPopup/ConfirmButton", "frames 1");

            string list = host.Dump(k_profiles + "/Friends");
            Assert.Contains("displayNameText \"Player\"", list);
            Assert.Contains("displayNameText \"Truman\"", list);
            Assert.DoesNotContain("Stalin", list);
            // Two profiles remain: the default Player and Truman.
            Assert.Equal(2, GameObject.Find("/ScreenManager").GetComponent<ProfileManager>().Count());

            Run(host, "click " + k_profiles + "/BackButton", "click /FrontEnd/MainMenu/OfflineCreateGameButton");
            // The profile selected for play becomes Player1 on the offline setup screen.
            Assert.Contains("Player1\n    Name \"Truman\"", host.Dump(k_create));
        }

        // the last profile cannot be deleted
        [Fact]
        public void LastProfileIsKept()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            Run(host, "click /FrontEnd/MainMenu/FriendsListButton", "click " + k_profiles + "/DeleteProfileButton");

            // With a single profile, delete opens no confirmation and the count stays at 1.
            Assert.Null(GameObject.Find(k_profiles + "/ConfirmPopup"));
            Assert.Equal(1, GameObject.Find("/ScreenManager").GetComponent<ProfileManager>().Count());
        }

        // saved offline games listed; one deleted with its files, the other resumed on the board
        [Fact]
        public void ResumeOrDeleteSavedGames()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = TestHost.Start(log);
            host.Execute("click /FrontEnd/MainMenu/OfflineResumeButton");
            Assert.Contains("NoGames \"No saved games.\"", host.Dump(k_resume));
            host.Execute("click " + k_resume + "/BackButton");

            // Each call creates, saves and restarts, and the returned host replaces the old one.
            // The list checks below expect turn 1 for the Chinese Civil War game and turn 8 for
            // the Late War game.
            host = CreateSavedGame(host, "ChineseCivilWar", log);
            host = CreateSavedGame(host, "LateWar", log);
            host.Execute("click /FrontEnd/MainMenu/OfflineResumeButton");
            string list = host.Dump(k_resume);
            Assert.Contains("playerText \"Player\"", list);
            Assert.Contains("playerText \"AI Player\"", list);
            Assert.Contains("turnText \"Turn 1\"", list);
            Assert.Contains("chineseCivilWarIcon", list);
            Assert.Contains("turnText \"Turn 8\"", list);

            // Slot [1] holds the Late War game, as the missing lateWarIcon shows; deleting it also
            // removes both its full and short files at index 1.
            Run(host, "click " + k_slots + "[1]/DeleteButton", "frames 1");
            Assert.DoesNotContain("lateWarIcon", host.Dump(k_resume));
            Assert.False(File.Exists(UIC_OfflineGameList.GetFullFileName(1)));
            Assert.False(File.Exists(UIC_OfflineGameList.GetShortFileName(1)));

            // Slot [0] is the Chinese Civil War game. Resuming it closes the list and shows the UK
            // marker at 12, with the prompt waiting for a headline card.
            Run(host, "click " + k_slots + "[0]", "frames 60");
            Assert.Equal((int)GameEvent.ScenarioType.ChineseCivilWar, StartedGame().scenario);
            Assert.Null(GameObject.Find(k_resume));
            Assert.Contains("Text \"12\"", host.Dump("/MapCanvas/Map/GameMap/CountryWidgets/Europe/UK/InfluenceMarker"));
            Assert.Equal("Select a Headline card", GameObject.Find("/uGui_HUD/Controls/OptionPromptBar").GetComponent<UnityEngine.UI.Text>().text);
            // Resuming makes slot 0's file and match id the active ones.
            Assert.Equal(UIC_OfflineGameList.GetFullFileName(0), ScreenTransitions.s_fullFilename);
            Assert.Equal(PlayerPrefs.GetString("OfflineMatchID_0"), PlayerPrefs.GetString("ActiveOfflineMatchID"));
        }

        // a saved game of content no longer owned shows its locks and is not resumed
        [Fact]
        public void LockedSavedGameCannotResume()
        {
            StringWriter log = new StringWriter();
            // Ownership is granted only while the Turn Zero game is created and saved. Once it is
            // removed, that saved game holds content the player no longer owns.
            Steamworks.SteamApps.s_OwnsAllDlc = true;
            Host.GameHost host;
            try
            {
                host = CreateSavedGame(TestHost.Start(log), "TurnZero", log);
            }
            finally
            {
                Steamworks.SteamApps.s_OwnsAllDlc = false;
            }
            // A Standard game is saved next, so StartedGame has a known earlier value to compare
            // against; ExitCurrentGame then closes that game.
            host = CreateSavedGame(host, "StandardGame", log);
            TwilightLib.ExitCurrentGame();

            host.Execute("click /FrontEnd/MainMenu/OfflineResumeButton");
            string slot = host.Dump(k_slots + "[0]");
            Assert.Contains("  turnZeroIcon\n", slot);
            // Both avatar locks show in the slot, since the avatars belong to the content that is
            // no longer owned.
            Assert.Contains("  avatarUSA_Lock\n  avatarUSSR_Lock\n", slot);
            host.Execute("click " + k_slots + "[0]");
            Assert.NotNull(GameObject.Find(k_resume));
            // The parameters still report the Standard game, so the click started no Turn Zero
            // game.
            Assert.Equal((int)GameEvent.ScenarioType.Standard, StartedGame().scenario);
        }
    }
}
