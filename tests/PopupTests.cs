// the in-game choice and result popups, reached from the user's own play through the host.
// The deal is picked with TestHost.SetDealSeed.
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PopupTests
    {
        private const string k_popups = "/TwilightStruggle/Popups/";
        private const string k_results = "/uGui_HUD/HUD_Upper/CrisisCardResults/CrisisCardResultDisplays";
        private const int k_uk = 4;
        private const int k_eastGermany = 16;
        private const string k_syria = "/MapCanvas/Map/GameMap/CountryWidgets/MiddleEast/Syria";

        // Main menu -> offline create (a scenario, if given) -> CREATE, on the deal of seed
        private static Host.GameHost StartGame(StringWriter log, uint seed, string scenario)
        {
            TestHost.SetDealSeed(seed);
            Host.GameHost host = TestHost.Start(log);
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            if (scenario != null)
            {
                host.Execute("click /FrontEnd/OfflineCreateGame/GameTypeButton");
                host.Execute("click /FrontEnd/OfflineCreateGame/GameTypePopup/" + scenario);
            }
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            TestHost.SetDealSeed(null);
            return host;
        }

        private static string PathOf(GameObject go)
        {
            string path = "/" + go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = "/" + t.name + path;
            }
            return path;
        }

        // The user (USA) places the 7 setup Influence in the United Kingdom and commits
        private static void PlaceSetupAndCommit(Host.GameHost host)
        {
            PlaceSetupAndCommit(host, k_uk, 7);
        }

        private static void PlaceSetupAndCommit(Host.GameHost host, int country, int count)
        {
            for (int i = 0; i < count; ++i)
            {
                host.Execute("click " + Country.GetPathName(country, false));
                host.Execute("frames 3");
            }
            host.Execute("frames 5");
            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            host.Execute("click " + PathOf(ts.m_ActionConfirmButton_Commit));
            host.Execute("frames 30");
        }

        private const string k_hand = "/uGui_HUD/HUD_Lower/handDisplayRootNode/LocalPlayerHandTray/Card: ";
        private const string k_banners = "/TwilightStruggle/ActionBanners/";

        // The user drags a card of the hand onto a banner and commits what follows
        private static void PlayCard(Host.GameHost host, string card, string banner)
        {
            host.Drag(k_hand + card, k_banners + banner);
            host.Execute("frames 10");
        }

        private static void Commit(Host.GameHost host)
        {
            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            host.Execute("click " + PathOf(ts.m_ActionConfirmButton_Commit));
            host.Execute("frames 60");
        }

        // Seed 4760: the user (USA) holds Mideast Scoring, Socialist Governments, COMECON, Europe Scoring, NATO,
        // Blockade, Asia Scoring, US/Japan; the AI (USSR) headlines its lowest card, Olympic Games
        private const uint k_seed = 4760;

        // Setup, NATO as headline; the AI's Olympic Games asks the user, whose dice show
        private static Host.GameHost ToOlympicGames(StringWriter log)
        {
            Host.GameHost host = StartGame(log, k_seed, null);
            PlaceSetupAndCommit(host);
            PlayCard(host, "NATO*", "BannerHeadlineUS");
            Commit(host);
            return host;
        }

        // ... on to the user's first action round (the Olympic Games entered, the AI's round played)
        private static Host.GameHost ToFirstActionRound()
        {
            Host.GameHost host = ToOlympicGames(new StringWriter());
            host.Execute("click " + k_popups + "YesNo/buttonsLarge0");
            host.Execute("frames 30");
            host.Execute("click " + k_popups + "Results/checkButton");
            host.Execute("frames 10");
            Commit(host);
            host.Execute("frames 200");
            return host;
        }

        // A die image shows the face sprite DieN
        private static int Die(string path)
        {
            return int.Parse(GameObject.Find(path).GetComponent<Image>().sprite.name.Substring(3));
        }

        // The cards in the discard tray, shown or not, a line each
        private static string Discarded()
        {
            string cards = string.Empty;
            foreach (Transform card in GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().m_DiscardedCardsTray.transform)
            {
                cards += card.name + "\n";
            }
            return cards;
        }

        private static string Text(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        // The game log's entries
        private static string LogText(Host.GameHost host)
        {
            return host.Dump("/uGui_HUD/HUD_Lower/LogTray/grid");
        }

        // the decision popup answers with the option's hint; the effect roll shows both dice with
        // the sponsor's +2 and the winner, whose VP the commit keeps and the log tells
        [Fact]
        public void OlympicGamesDecisionAndEffectRoll()
        {
            Host.GameHost host = ToOlympicGames(new StringWriter());
            Assert.Equal("Participate in Olympic Games?", Text(k_popups + "YesNo/descText"));
            Assert.Equal("Boycott", Text(k_popups + "YesNo/buttonsLarge1/text"));

            host.Execute("click " + k_popups + "YesNo/buttonsLarge0");
            host.Execute("frames 30");
            int usa = Die(k_popups + "Results/diceRollGroup/blueDie");
            int ussr = Die(k_popups + "Results/diceRollGroup/redDie");
            Assert.Equal("+0", Text(k_popups + "Results/diceRollGroup/leftDieModifier"));
            Assert.Equal("+2", Text(k_popups + "Results/diceRollGroup/rightDieModifier"));
            Assert.Equal((ussr + 2).ToString(), Text(k_popups + "Results/diceRollGroup/rightDieFinal"));
            bool ussrWins = ussr + 2 > usa;
            Assert.Equal(ussrWins ? "USSR Gains 2 VP" : "USA Gains 2 VP", Text(k_popups + "Results/descText"));

            host.Execute("click " + k_popups + "Results/checkButton");
            host.Execute("frames 10");
            Commit(host);
            Assert.Equal(ussrWins ? -2 : 2, TwilightLib.GetGameCurrentScore());
            string winner = ussrWins ? "USSR" : "US";
            Assert.Contains("US chooses to participate in the Olympics\n" + winner + " gains 2 VP. Score is " + winner + " 2.", LogText(host));
        }

        // a card on the coup banner, a click on Syria: the preview shows ops, target and DEFCON; the roll
        // shows the die and its outcome (d6 + 3 Ops - 2 x stability 2), which the log tells once committed
        [Fact]
        public void CoupPopupPreviewAndRoll()
        {
            Host.GameHost host = ToFirstActionRound();
            PlayCard(host, "COMECON*", "BannerOpsCoupUS");
            host.Execute("click " + k_syria);
            host.Execute("frames 5");
            Assert.Equal("3", Text(k_popups + "Coup/leftText"));
            Assert.Equal("4", Text(k_popups + "Coup/centerText"));
            Assert.Equal("DEFCON Status\nwill remain at 5", Text(k_popups + "Coup/defconText"));

            host.Execute("click " + k_popups + "Coup/ActionButton_Roll");
            host.Execute("frames 30");
            int roll = Die(k_popups + "Coup/DisplayResult/DisplayResultDie");
            Assert.Equal(roll + 3 - 4 > 0 ? "SUCCESS!" : "FAILURE...", Text(k_popups + "Coup/DisplayResult/DisplayResultMessage/DisplayResultMessageText"));
            host.Execute("click " + k_popups + "Coup/ActionButton_Check");
            host.Execute("frames 5");
            Assert.Null(GameObject.Find(k_popups + "Coup"));
            // undone and played again, the coup opens on its preview: no result shows before its own roll
            host.Execute("click /uGui_HUD/Controls/ActionConfirmButton_Undo");
            host.Execute("frames 30");
            PlayCard(host, "COMECON*", "BannerOpsCoupUS");
            host.Execute("click " + k_syria);
            host.Execute("frames 5");
            Assert.DoesNotContain("DisplayResult", host.Dump(k_popups + "Coup"));
            host.Execute("click " + k_popups + "Coup/ActionButton_Roll");
            host.Execute("frames 30");
            roll = Die(k_popups + "Coup/DisplayResult/DisplayResultDie");
            host.Execute("click " + k_popups + "Coup/ActionButton_Check");
            host.Execute("frames 5");
            // once committed, the log tells the roll as the popup showed it, and the military operations gained
            Commit(host);
            string log = LogText(host);
            Assert.Contains("Target: Syria\n" + (roll + 3 - 4 > 0 ? "SUCCESS: " : "FAILURE: ") + roll + " [ + 3 - 2x2 = " + (roll - 1) + " ]", log);
            Assert.Contains("US Military Ops to 3", log);
            Assert.Contains("LogItemName \"Turn 1, US AR1\"\n    LogItemDesc \"COMECON*\"", log);
        }

        // a realignment in Syria: both dice and who loses what, as the stand-in rolled them and the log tells
        [Fact]
        public void RealignmentPopupShowsBothDice()
        {
            Host.GameHost host = ToFirstActionRound();
            PlayCard(host, "Socialist Governments", "BannerOpsRealignmentUS");
            host.Execute("click " + k_syria);
            host.Execute("frames 5");
            Assert.NotNull(GameObject.Find(k_popups + "Realignment/ActionButton_Roll"));

            host.Execute("click " + k_popups + "Realignment/ActionButton_Roll");
            host.Execute("frames 30");
            int usaDie = Die(k_popups + "Realignment/rightSideResult/blueDie"), ussrDie = Die(k_popups + "Realignment/rightSideResult/redDie");
            int usa = usaDie + int.Parse(Text(k_popups + "Realignment/leftText"));
            int ussr = ussrDie + int.Parse(Text(k_popups + "Realignment/rightText"));
            // the USA has no Influence in Syria to lose
            Assert.Equal(usa > ussr ? "USSR LOSES " : "NO CHANGE", Text(k_popups + "Realignment/rightSideResult/dieMessageObj/dieMessage").Substring(0, usa > ussr ? 11 : 9));
            Assert.NotNull(GameObject.Find(k_popups + "Realignment/ActionButton_Check"));

            // the log tells the country and both rolls with their modifiers
            host.Execute("click " + k_popups + "Realignment/ActionButton_Check");
            host.Execute("frames 5");
            Assert.Contains("Target: Syria\nUSSR rolls " + ussrDie + (ussr != ussrDie ? " (+" + (ussr - ussrDie) + ") = " + ussr : "") +
                "\nUS rolls " + usaDie + (usa != usaDie ? " (+" + (usa - usaDie) + ") = " + usa : "") + "\n", LogText(host));

            // the next realignment shows its chances, and no dice or loss before its own roll
            host.Execute("click /MapCanvas/Map/GameMap/CountryWidgets/MiddleEast/Iraq");
            host.Execute("frames 5");
            string next = host.Dump(k_popups + "Realignment");
            Assert.Contains("ActionButton_Roll", next);
            Assert.DoesNotContain("Die", next);
            Assert.DoesNotContain("dieMessage", next);
        }

        // after a first realignment the bar offers "End Realignments" (no action); pressing it ends the
        // card's Operations, leaving the commit
        [Fact]
        public void NoActionEndsRealignments()
        {
            Host.GameHost host = ToFirstActionRound();
            PlayCard(host, "Socialist Governments", "BannerOpsRealignmentUS");
            host.Execute("click " + k_syria);
            host.Execute("frames 5");
            host.Execute("click " + k_popups + "Realignment/ActionButton_Roll");
            host.Execute("frames 30");
            host.Execute("click " + k_popups + "Realignment/ActionButton_Check");
            host.Execute("frames 10");
            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            Assert.Contains("ActionConfirmButton_None\n  Text \"End Realignments\"", host.Dump(PathOf(ts.m_ActionConfirmButton_None)));

            host.Execute("click " + PathOf(ts.m_ActionConfirmButton_None));
            host.Execute("frames 10");
            Assert.False(ts.m_ActionConfirmButton_None.activeSelf);
            Assert.True(ts.m_ActionConfirmButton_Commit.activeSelf);
        }

        // seed 6 with the optional cards: the user (USA) holds NORAD; its headline puts it in play, and in
        // the user's action round its glowing icon opens "Use Ability:", whose button adds the Influence
        [Fact]
        public void NoradAbilityFromInPlayIcon()
        {
            TestHost.SetDealSeed(6);
            Host.GameHost host = TestHost.Start(new StringWriter());
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/OfflineCreateGame/OptionalCards");
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            TestHost.SetDealSeed(null);
            PlaceSetupAndCommit(host);
            PlayCard(host, "NORAD*", "BannerHeadlineUS");
            Commit(host);
            host.Execute("frames 200");
            // the AI's headline, Asia Scoring, is shown first
            host.Execute("click " + k_popups + "Scoring/ActionButton_Check");
            host.Execute("frames 150");
            const string icon = "/uGui_HUD/HUD_Upper/CardsInPlayDisplayUS/[In Play] Card: NORAD*/Card: NORAD*";
            Assert.NotNull(GameObject.Find(icon + "/GlowIcon"));
            Assert.Contains("NORAD* is now in play.", LogText(host));
            // hovered twice, the icon is magnified and goes back to an icon each time
            for (int i = 0; i < 2; ++i)
            {
                host.Execute("hover " + icon);
                host.Execute("frames 30");
                Assert.NotNull(GameObject.Find("/TwilightStruggle/MagnifyCardIconLocatorUSA/Full"));
                host.Execute("hover /uGui_HUD/HUD_Upper/TurnTrackButton");
                host.Execute("frames 30");
                Assert.Null(GameObject.Find("/TwilightStruggle/MagnifyCardIconLocatorUSA/Full"));
                Assert.NotNull(GameObject.Find(icon + "/Icon"));
            }

            host.Execute("click " + icon);
            host.Execute("frames 10");
            Assert.Equal("NORAD*: add 1 Influence", Text(k_popups + "YesNo/buttonsLarge0/text"));
            Assert.Null(GameObject.Find(k_popups + "YesNo/buttonsLarge1"));

            string marker = Country.GetPathName(k_uk, false) + "/InfluenceMarker/USAInfluence01";
            string before = host.Dump(marker);
            host.Execute("click " + k_popups + "YesNo/buttonsLarge0");
            host.Execute("frames 10");
            Assert.Equal("Add 1 Influence", Text("/uGui_HUD/Controls/OptionPromptBar"));
            host.Execute("click " + Country.GetPathName(k_uk, false));
            host.Execute("frames 100");
            Assert.Equal("Select a card to play", Text("/uGui_HUD/Controls/OptionPromptBar"));
            Assert.Contains("Text \"13\"", host.Dump(marker));
            Assert.DoesNotContain("Text \"13\"", before);
            Assert.Null(GameObject.Find(icon + "/GlowIcon"));
        }

        // the space race banner opens the attempt; seed 5's roll of 1 succeeds from level 0: the popup shows it
        // against the level it was made at, with its 2 VP, and the track moves once it is checked; the log tells the
        // roll and the advance
        [Fact]
        public void SpaceRacePopupRoll()
        {
            Host.GameHost host = StartGame(new StringWriter(), 5, null);
            PlaceSetupAndCommit(host);
            PlayCard(host, "Fidel*", "BannerHeadlineUS");
            Commit(host);
            host.Execute("frames 200");
            PlayCard(host, "Five Year Plan", "BannerSpaceRaceUS");
            Assert.NotNull(GameObject.Find(k_popups + "SpaceRace/ActionButton_Cancel"));

            host.Execute("click " + k_popups + "SpaceRace/ActionButton_Roll");
            host.Execute("frames 30");
            Assert.Equal(1, Die(k_popups + "SpaceRace/Results_DieRoll/Results_DieRoll_DieDisplay"));
            Assert.Equal("SUCCESS!", Text(k_popups + "SpaceRace/Results_DieRoll/Results_DieRoll_Message/Results_DieRoll_MessageText"));
            Assert.Equal("2", Text(k_popups + "SpaceRace/Result_VP_Display/Result_VP_Display_USA/Result_VP_Text_USA"));
            host.Execute("click " + k_popups + "SpaceRace/ActionButton_Check");
            host.Execute("frames 5");
            Assert.Null(GameObject.Find(k_popups + "SpaceRace"));
            Commit(host);
            Assert.Equal(1, GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().m_GameWorld.m_SpaceRaceTrack[(int)EPlayer.US]);
            string log = LogText(host);
            Assert.Contains("Die roll: 1 -- Success! (Needed 3 or less)", log);
            Assert.Contains("US advances to 1 in the Space Race.", log);
        }

        // a scoring card on the scoring banner shows each side's total in the region; Score commits it
        [Fact]
        public void ScoringCardPopupScoresRegion()
        {
            Host.GameHost host = ToFirstActionRound();
            int score = TwilightLib.GetGameCurrentScore();
            PlayCard(host, "Mideast Scoring", "BannerScoringCardUS");
            Assert.Equal("MIDEAST SCORING", Text(k_popups + "Scoring/leftText"));
            Assert.Equal("PRESENCE", Text(k_popups + "Scoring/USA_RegionText"));
            // the region's total: presence 3 and a battleground (Iran, Iraq) 1 each
            Assert.Equal("4", Text(k_popups + "Scoring/USA_FinalText"));
            Assert.Equal("4", Text(k_popups + "Scoring/USSR_FinalText"));

            host.Execute("click " + k_popups + "Scoring/ActionButton_Commit");
            host.Execute("frames 30");
            Assert.Null(GameObject.Find(k_popups + "Scoring"));
            Assert.Contains("Card: Mideast Scoring\n", Discarded());
            Assert.Equal(score, TwilightLib.GetGameCurrentScore());
        }

        // Blockade played for its Op: its event makes the user discard a 3-Ops card from the hand
        [Fact]
        public void BlockadeAsksForDiscard()
        {
            Host.GameHost host = ToFirstActionRound();
            PlayCard(host, "Blockade*", "BannerOpsInfluenceUS");
            host.Execute("click " + Country.GetPathName(k_uk, false));
            host.Execute("frames 20");
            Assert.Equal("Blockade*: discard a card with 3 or more Ops", GameObject.Find("/uGui_HUD/Controls/OptionPromptBar").GetComponent<Text>().text);
            Assert.NotNull(GameObject.Find("/uGui_HUD/HUD_Lower/discardDisplayRootNode"));

            // the options come once: the hand the user opens stays open
            host.Execute("click /uGui_HUD/HUD_Lower/HandButton");
            host.Execute("frames 5");
            Assert.Null(GameObject.Find("/uGui_HUD/HUD_Lower/discardDisplayRootNode"));
            PlayCard(host, "COMECON*", "BannerDiscardUS");
            Assert.Contains("Card: COMECON*\n", Discarded());
        }

        // Indo-Pakistani War as the user's headline: the user picks India, the war popup shows the roll
        // target and modifier, the roll its die and outcome (die + modifier >= 4), the log both
        [Fact]
        public void WarPopupPreviewAndRoll()
        {
            Host.GameHost host = StartGame(new StringWriter(), 3, null);
            PlaceSetupAndCommit(host);
            PlayCard(host, "Indo-Pakistani War", "BannerHeadlineUS");
            Commit(host);
            host.Execute("click /MapCanvas/Map/GameMap/CountryWidgets/Asia/India");
            host.Execute("frames 5");
            Assert.Equal("4", Text(k_popups + "War/rollTargetText"));
            int modifier = int.Parse(Text(k_popups + "War/modifierText"));

            host.Execute("click " + k_popups + "War/ActionButton_Roll");
            host.Execute("frames 30");
            int roll = Die(k_popups + "War/rightSideResult/dieDisplayNeutral");
            Assert.Equal(roll + modifier >= 4 ? "SUCCESS!" : "FAILURE...", Text(k_popups + "War/rightSideResult/dieDisplayMessage/dieDisplayMessageText"));
            host.Execute("click " + k_popups + "War/ActionButton_Check");
            host.Execute("frames 5");
            Commit(host);
            Assert.Equal(roll + modifier >= 4 ? 2 : 0, TwilightLib.GetGameCurrentScore());
            Assert.Contains("War in India\n" + (roll + modifier >= 4 ? "VICTORY: " : "DEFEAT: ") + roll + (modifier != 0 ? " (" + modifier + ") " : "") +
                (roll + modifier >= 4 ? " >= " : " < ") + "4\n", LogText(host));
        }

        // Late War, seed 254: the user (USA) holds How I Learned To Stop Worrying and Quagmire
        private static Host.GameHost StartLateWar()
        {
            Host.GameHost host = StartGame(new StringWriter(), 254, "LateWar");
            PlaceSetupAndCommit(host);
            return host;
        }

        // How I Learned as headline: the DEFCON popup offers the levels; the chosen one is set and logged
        [Fact]
        public void DefconChoicePopupSetsLevel()
        {
            Host.GameHost host = StartLateWar();
            PlayCard(host, "How I Learned To Stop Worrying*", "BannerHeadlineUS");
            Commit(host);
            Assert.NotNull(GameObject.Find(k_popups + "Defcon"));

            // a level picked can be changed; after Check and Undo the popup offers the levels again
            host.Execute("click " + k_popups + "Defcon/defconButtons3");
            Assert.NotNull(GameObject.Find(k_popups + "Defcon/defconButtons2"));
            host.Execute("click " + k_popups + "Defcon/ActionButton_Check");
            host.Execute("frames 10");
            host.Execute("click /uGui_HUD/Controls/ActionConfirmButton_Undo");
            host.Execute("frames 30");
            host.Execute("click " + k_popups + "Defcon/defconButtons2");
            Assert.NotNull(GameObject.Find(k_popups + "Defcon/defconButtons2/Selected"));
            Assert.Null(GameObject.Find(k_popups + "Defcon/defconButtons3/Selected"));
            host.Execute("click " + k_popups + "Defcon/ActionButton_Check");
            host.Execute("frames 10");
            Commit(host);
            Assert.Equal(3, GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().m_GameWorld.m_DefconLevel);
            Assert.Contains("DEFCON degrades to 3", LogText(host));
        }

        // Chernobyl as the user's headline (Late War, seed 20) asks for a region; the log names the one chosen
        [Fact]
        public void ChernobylRegionChoiceLogged()
        {
            Host.GameHost host = StartGame(new StringWriter(), 20, "LateWar");
            PlaceSetupAndCommit(host);
            PlayCard(host, "Chernobyl*", "BannerHeadlineUS");
            Commit(host);
            Assert.Equal("Asia", Text(k_popups + "YesNo/buttons1/text"));

            host.Execute("click " + k_popups + "YesNo/buttons1");
            host.Execute("frames 10");
            Commit(host);
            Assert.Contains("US chooses Asia\n", LogText(host));
        }

        // Quagmire played for its Ops traps the user; next round the trap popup asks for a discard and
        // shows the escape roll (1-4 escapes)
        [Fact]
        public void TrapPopupEscapeRoll()
        {
            Host.GameHost host = StartLateWar();
            PlayCard(host, "How I Learned To Stop Worrying*", "BannerHeadlineUS");
            Commit(host);
            host.Execute("click " + k_popups + "Defcon/defconButtons4");
            host.Execute("click " + k_popups + "Defcon/ActionButton_Check");
            host.Execute("frames 10");
            Commit(host);
            host.Execute("frames 200");
            PlayCard(host, "Quagmire*", "BannerOpsInfluenceUS");
            for (int i = 0; i < 3; ++i)
            {
                host.Execute("click " + Country.GetPathName(k_uk, false));
                host.Execute("frames 5");
            }
            Commit(host);
            host.Execute("frames 300");
            Assert.Equal("Q U A G M I R E ", Text(k_popups + "Trap/titleText"));

            host.Drag(k_hand + "Shuttle Diplomacy", k_popups + "Trap/TrapTarget");
            host.Execute("frames 30");
            int roll = Die(k_popups + "Trap/rightSideResult/centerDie");
            Assert.Equal(roll <= 4 ? "SUCCESS!" : "FAILURE...", Text(k_popups + "Trap/rightSideResult/dieMessageObj/dieMessage"));
            Assert.Contains("Card: Shuttle Diplomacy\n", Discarded());
            host.Execute("click " + k_popups + "Trap/ActionButton_Check");
            host.Execute("frames 10");
            Assert.Null(GameObject.Find(k_popups + "Trap/ActionButton_Check"));
            Commit(host);
            Assert.Contains("Trap Roll: " + roll + (roll <= 4 ? " <= 4" : " > 4"), LogText(host));
        }

        // choosing DEFCON 1 ends the game; the commit bar shows the opponent's victory before the commit
        [Fact]
        public void CommitWarnsOfVictoryAtDefconOne()
        {
            Host.GameHost host = StartLateWar();
            PlayCard(host, "How I Learned To Stop Worrying*", "BannerHeadlineUS");
            Commit(host);
            host.Execute("click " + k_popups + "Defcon/defconButtons0");
            host.Execute("click " + k_popups + "Defcon/ActionButton_Check");
            host.Execute("frames 10");

            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            Assert.True(ts.m_ActionConfirmButton_Commit.activeInHierarchy);
            Assert.True(ts.m_ActionConfirmButton_VictoryUSSR.activeSelf);
            Assert.False(ts.m_ActionConfirmButton_VictoryUSA.activeSelf);
            Assert.Equal("Commit Your Decision", GameObject.Find("/uGui_HUD/Controls/OptionPromptBar").GetComponent<Text>().text);
        }

        // the user plays the USSR (the left player made the AI); Aldrich Ames as headline reveals the US hand,
        // and the game waits for the user's Continue before the best card is discarded
        [Fact]
        public void RevealedCardsWaitForContinue()
        {
            TestHost.SetDealSeed(2);
            Host.GameHost host = TestHost.Start(new StringWriter());
            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/OfflineCreateGame/Player1/TypeButton");
            host.Execute("click /FrontEnd/OfflineCreateGame/GameTypeButton");
            host.Execute("click /FrontEnd/OfflineCreateGame/GameTypePopup/LateWar");
            host.Execute("click /FrontEnd/OfflineCreateGame/CreateButton");
            host.Execute("frames 60");
            TestHost.SetDealSeed(null);
            PlaceSetupAndCommit(host, k_eastGermany, 6);
            PlayCard(host, "Aldrich Ames Remix*", "BannerHeadlineUSSR");
            Commit(host);

            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            Assert.True(ts.m_ActionConfirmButton_Continue.activeInHierarchy);
            Assert.Equal("Confirm Revealed Cards", GameObject.Find("/uGui_HUD/Controls/OptionPromptBar").GetComponent<Text>().text);
            Transform revealed = GameObject.Find("/TwilightStruggle/RevealedCardsTray").transform;
            Assert.True(revealed.childCount > 0);
            int discarded = Discarded().Split('\n').Length;

            host.Execute("click " + PathOf(ts.m_ActionConfirmButton_Continue));
            host.Execute("frames 60");
            Assert.False(ts.m_ActionConfirmButton_Continue.activeInHierarchy);
            Assert.Equal(0, revealed.childCount);
            Assert.True(Discarded().Split('\n').Length > discarded);
        }

        // an online game created with "bid for sides" (the offline screen has no bid method); once the bot
        // has joined and the game is launched and entered, the bid popup takes the user's bid of 3 for the USA;
        // the bot bids 0 for the USA, so the result gives the user the USA and the bot the 3 Influence
        [Fact]
        public void BidForSidesPopupAndResult()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());
            host.Execute("click /FrontEnd/MainMenu/LoginButton");
            host.Execute("type /FrontEnd/Login/Email demo@example.com");
            host.Execute("type /FrontEnd/Login/Password demo");
            host.Execute("click /FrontEnd/Login/LoginButton");
            host.Execute("frames 3");
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            host.Execute("click /FrontEnd/OnlineCreateGame/Sides/BidSides");
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames 150");
            // launch, then enter the newest game
            for (int i = 0; i < 2; ++i)
            {
                GameObject list = GameObject.Find("/FrontEnd/OnlineLobby/GameList/Games/Content");
                list.transform.GetChild(list.transform.childCount - 1).name = "Newest";
                host.Execute("click /FrontEnd/OnlineLobby/GameList/Games/Content/Newest");
                host.Execute("frames 3");
            }
            host.Execute("frames 300");
            Assert.Equal("0", Text(k_popups + "Bidding/Action/Number"));

            for (int i = 0; i < 3; ++i)
            {
                host.Execute("click " + k_popups + "Bidding/Action/Up");
            }
            host.Execute("click " + k_popups + "Bidding/Action/BidForUSA");
            Assert.Equal("3", Text(k_popups + "Bidding/Action/Number"));
            host.Execute("click " + k_popups + "Bidding/ActionButton_Check");
            host.Execute("frames 60");

            Assert.Equal("3", Text(k_popups + "Bidding/Results/player1Bid"));
            Assert.Equal("0", Text(k_popups + "Bidding/Results/player2Bid"));
            Assert.Equal("USA", GameObject.Find(k_popups + "Bidding/Results/player1SideImage").GetComponent<Image>().sprite.name);
            Assert.Equal(Text(k_popups + "Bidding/Results/player1Name"), Text(k_popups + "Bidding/Results/winnerName"));
            Assert.Equal("USA", Text(k_popups + "Bidding/Results/localPlayerSideText"));
            Assert.Equal("3", Text(k_popups + "Bidding/Results/loserInfluence"));
            host.Execute("click " + k_popups + "Bidding/ActionButton_Check");
            Assert.Null(GameObject.Find(k_popups + "Bidding"));
            // the log tells both bids (the USSR's player first) and the Influence the bid gave, and no handicap
            host.Execute("frames 30");
            string log = LogText(host);
            Assert.Contains("Bot bids 0 Influence for USA\nDemo bids 3 Influence for USA\n", log);
            Assert.Contains("Additional Influence from bidding: USSR +3", log);
            Assert.DoesNotContain("Handicap", log);

            // the game is forfeited, so that no game of this process waits for the user any more
            int id = (int)TwilightLib.GetCurrentGameID();
            host.Execute("click /uGui_HUD/Controls/PauseButton");
            host.Execute("click /uGui_HUD/Controls/PauseScreen/ForfeitButton");
            host.Execute("click /uGui_HUD/Controls/PauseScreen/ForfeitConfirm/YesButton");
            host.Execute("frames 5");
            Assert.DoesNotContain(Network.GetActiveGameList(), g => g.gameID == id && g.gameState == (int)UIP_GameSlot.ENetworkGameState.E_GAMESTATE_PLAYING);
        }

        // a map score panel opens the region's scoring, with the VP the stand-in computes for the board (each
        // side's total in the region)
        [Fact]
        public void MapScorePanelShowsRegionScoring()
        {
            Host.GameHost host = StartGame(new StringWriter(), k_seed, null);
            PlaceSetupAndCommit(host);

            host.Execute("click /MapCanvas/Map/GameMap/RegionScoring/Scoring_Europe");
            host.Execute("frames 2");

            byte[] data = new byte[512];
            GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            TwilightLib.GetGameRegionScoreState(1, 0, pin.AddrOfPinnedObject(), data.Length);
            GameData.GameRegionScoreState state = Marshal.PtrToStructure<GameData.GameRegionScoreState>(pin.AddrOfPinnedObject());
            pin.Free();
            Assert.NotNull(GameObject.Find(k_popups + "Scoring"));
            Assert.Equal(state.region_victory_points_usa.ToString(), Text(k_popups + "Scoring/USA_FinalText"));
            Assert.Equal(state.region_victory_points_ussr.ToString(), Text(k_popups + "Scoring/USSR_FinalText"));
            Assert.True(state.control_nonbattleground_count_usa > 0);

            host.Execute("click " + k_popups + "Scoring/ActionButton_Check");
            host.Execute("frames 2");
            Assert.Null(GameObject.Find(k_popups + "Scoring"));

            // Asia: each side's total, the USSR's with North Korea (a battleground), and the VP it would gain
            host.Execute("click /MapCanvas/Map/GameMap/RegionScoring/Scoring_Asia");
            host.Execute("frames 2");
            Assert.Equal("4", Text(k_popups + "Scoring/USSR_FinalText"));
            Assert.Equal("3", Text(k_popups + "Scoring/USA_FinalText"));
            Assert.Equal("01", Text(k_popups + "Scoring/finalVP_Base_USSR/finalVP_Text_USSR"));
            // only the total of the side that gains shows, none left from the Europe scoring before
            Assert.DoesNotContain("finalVP_Text_USA", host.Dump(k_popups + "Scoring"));
        }

        // not owned, the Turn Zero toggle stays locked and the game made is the standard one, without crises
        [Fact]
        public void TurnZeroStaysLockedUnlessOwned()
        {
            Host.GameHost host = StartGame(new StringWriter(), k_seed, "TurnZero");
            Assert.Equal((int)GameEvent.ScenarioType.Standard, Marshal.PtrToStructure<GameParameters>(TwilightLib.GetGameParameters()).scenario);
            PlaceSetupAndCommit(host);
            Assert.Null(GameObject.Find(k_popups + "TurnZero"));
        }

        // the Turn Zero scenario (owned here) resolves its crises after the setup, each roll in the crisis
        // popup until the user checks it; the stand-in's rule: 4-6 the USA wins (2), else the USSR (1)
        [Fact]
        public void TurnZeroCrisisPopupShowsEachRoll()
        {
            Steamworks.SteamApps.s_OwnsAllDlc = true;
            try
            {
                Host.GameHost host = StartGame(new StringWriter(), k_seed, "TurnZero");
                PlaceSetupAndCommit(host);

                for (int crisis = 0; crisis < 6; ++crisis)
                {
                    int roll = Die(k_popups + "TurnZero/ResultDisplay/ResultDie");
                    Assert.Equal(roll >= 4 ? "2" : "1", Text(k_popups + "TurnZero/ResultDisplay/ResultValue"));
                    // the results panel keeps each crisis' result
                    Assert.Equal(roll >= 4 ? "2" : "1", Text(k_results + crisis + "/ResultValue"));
                    Assert.Equal("0", Text(k_popups + "TurnZero/ModifierDisplayUSSR/ModifierTextUSSR"));
                    // the Check button shows with the result and lets the next crisis come
                    Assert.NotNull(GameObject.Find(k_popups + "TurnZero/ActionButton_Check"));
                    host.Execute("click " + k_popups + "TurnZero/ActionButton_Check");
                    host.Execute("frames 15");
                }
                Assert.Null(GameObject.Find(k_popups + "TurnZero"));
                // hidden after the crises, the HUD's Turn Zero button shows the results again; a click on one
                // shows its crisis card
                Assert.Null(GameObject.Find(k_results + "0"));
                host.Execute("click /uGui_HUD/HUD_Upper/TurnZeroButton");
                host.Execute("click " + k_results + "0");
                host.Execute("frames 10");
                Assert.Contains("Card: ", host.Dump(k_results + "0/CrisisCardResultLocator"));
            }
            finally
            {
                Steamworks.SteamApps.s_OwnsAllDlc = false;
            }
        }
    }
}
