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

        // Main menu -> OfflineCreateGame -> Create -> the board (the AI is USSR, the user USA)
        public static Host.GameHost StartGame(StringWriter log)
        {
            Host.GameHost host = TestHost.Start(log);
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

        private static string FirstHandCard()
        {
            // (a name with a '/' cannot be named by path)
            foreach (Transform card in GameObject.Find(k_hand).transform)
            {
                if (!card.name.Contains("/"))
                {
                    return k_hand + "/" + card.name;
                }
            }
            return null;
        }

        // G1: the board is built from the engine's state: countries with influence, hand, HUD, prompt
        [Fact]
        public void EnterGameBuildsBoard()
        {
            Host.GameHost host = StartGame(new StringWriter());

            Assert.Contains("USSRInfluenceControl\n      Text \"7\"", Influence(host, "Finland"));
            Assert.Contains("USInfluenceControl\n      Text \"5\"", Influence(host, "UK"));
            Assert.Equal(8, GameObject.Find(k_hand).transform.childCount);
            string hud = host.Dump("/uGui_HUD/HUD_Upper");
            Assert.Contains("PlayerNameText \"Player\"", hud);
            Assert.Contains("HandSizeText \"8\"", hud);
            Assert.Equal("Place 7 Influence", Prompt());
        }

        // G6, G23: a click places influence provisionally; undo restores the board
        [Fact]
        public void PlaceInfluenceThenUndo()
        {
            Host.GameHost host = StartGame(new StringWriter());

            host.Execute("click " + k_europe + "UK");
            host.Execute("frames 5");
            Assert.Contains("Text \"6\"", Influence(host, "UK"));
            Assert.NotNull(GameObject.Find(k_controls + "ActionConfirmButton_Undo"));

            host.Execute("click " + k_controls + "ActionConfirmButton_Undo");
            host.Execute("frames 5");
            Assert.Contains("Text \"5\"", Influence(host, "UK"));
            Assert.Null(GameObject.Find(k_controls + "ActionConfirmButton_Undo"));
        }

        // G22: the last placement asks for a commit; committing moves the game on to the headline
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

        // G4, G2: a card dragged onto the headline banner leaves the hand; after the commit the AI moves
        [Fact]
        public void DragCardOntoHeadlineBanner()
        {
            Host.GameHost host = StartGame(new StringWriter());
            PlaceSetup(host);
            string card = FirstHandCard();

            host.Execute("drag " + card + " /TwilightStruggle/ActionBanners/BannerHeadlineUS");
            host.Execute("frames 10");
            Assert.Null(GameObject.Find(card));
            Assert.Equal(7, GameObject.Find(k_hand).transform.childCount);
            Assert.Equal("Commit Your Decision", Prompt());

            host.Execute("click " + k_controls + "ActionConfirmButton_Commit");
            host.Execute("frames 300");
            Assert.Null(GameObject.Find(k_controls + "ActionConfirmButton_Commit"));
            Assert.DoesNotContain("HandSizeText \"8\"", host.Dump("/uGui_HUD/HUD_Upper/Player_L"));
        }
    
        // G3: the prompt names the choice and only the selectable countries glow
        [Fact]
        public void SelectableCountriesGlow()
        {
            Host.GameHost host = StartGame(new StringWriter());

            Assert.Equal("Place 7 Influence", Prompt());
            Assert.Contains("goGlow", host.Dump(k_europe + "UK"));
            Assert.DoesNotContain("goGlow", host.Dump(k_europe + "Poland"));
        }

        // G27: the log tray lists the setup and the turn's entries
        [Fact]
        public void GameLogListsSetup()
        {
            Host.GameHost host = StartGame(new StringWriter());
            PlaceSetup(host);

            string log = host.Dump("/uGui_HUD/HUD_Lower/LogTray/grid");
            Assert.Contains("LogItemName \"SETUP\"", log);
            Assert.Contains("US +1 in UK", log);
            Assert.Contains("Turn 1, Headline Phase", log);
        }

        // G28: the tray buttons switch between hand, discard and removed cards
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

        // G34: pause stops the game, resume goes on, main menu leaves to the front end
        [Fact]
        public void PauseResumeAndLeave()
        {
            Host.GameHost host = StartGame(new StringWriter());

            host.Execute("click " + k_controls + "PauseButton");
            Assert.NotNull(GameObject.Find(k_controls + "PauseScreen/MusicVolume"));
            host.Execute("click " + k_controls + "PauseScreen/ResumeButton");
            Assert.Null(GameObject.Find(k_controls + "PauseScreen"));

            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/MainMenuButton");
            host.Execute("frames 10");
            Assert.Null(GameObject.Find("/TwilightStruggle"));
            Assert.NotNull(GameObject.Find("/FrontEnd/MainMenu"));
        }

        // G37: each committed step writes the short and full save files; the full one resumes the game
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

            host.Execute("click " + k_controls + "PauseButton");
            host.Execute("click " + k_controls + "PauseScreen/MainMenuButton");
            host.Execute("frames 10");

            // What the offline game list does with a slot (F9)
            byte[] worldData = File.ReadAllBytes(fullFile);
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(worldData, System.Runtime.InteropServices.GCHandleType.Pinned);
            TwilightLib.ResumeGame(handle.AddrOfPinnedObject(), worldData.Length, 1);
            handle.Free();
            ScreenManager.instance.LoadIntoGameScreen();
            host.Execute("frames 60");
            Assert.Contains("USInfluenceControl\n      Text \"12\"", Influence(host, "UK"));
            Assert.Equal("Select a Headline card", Prompt());
        }
    }
}
