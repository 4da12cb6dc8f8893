using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Online play on the server stand-in (seed account demo@example.com / demo, bot user "Bot").
    // The stand-in's store lives as long as the process, so each test finds its own games by id.
    public class OnlineTests
    {
        private const string k_lobbyGames = "/FrontEnd/OnlineLobby/GameList/Games/Content";
        // Frames the bot waits before it joins an open game or takes a quick-match request
        private const int k_botFrames = 130;

        public OnlineTests()
        {
            // A game an earlier test left open in the native engine (the tests run many programs in one process)
            TwilightLib.ExitCurrentGame();
        }

        private static GameHost LogIn(string dataFolder = null)
        {
            GameHost host = (dataFolder == null) ? TestHost.Start(new StringWriter()) : Start(dataFolder);
            LogInAs(host, "demo@example.com", "demo");
            return host;
        }

        // From the main menu
        private static void LogInAs(GameHost host, string email, string password)
        {
            host.Execute("click /FrontEnd/MainMenu/LoginButton");
            host.Execute("type /FrontEnd/Login/Email " + email);
            host.Execute("type /FrontEnd/Login/Password " + password);
            host.Execute("click /FrontEnd/Login/LoginButton");
            host.Execute("frames 3");
        }

        // Creates a game with the create screen's saved options; its id
        private static int CreateGame(GameHost host)
        {
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames 3");
            return NewestGameID();
        }

        private static GameHost Start(string dataFolder)
        {
            EngineHost.Reset();
            // a new process opens the main menu (a test that left a game set another)
            ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.MainMenu;
            GameHost host = new GameHost(new StringWriter());
            host.Start(dataFolder);
            host.Frames(TestHost.k_startFrames);
            return host;
        }

        // The lobby slot whose id text contains text, as a path for the host's commands
        private static string Slot(string listPath, string text)
        {
            GameObject list = GameObject.Find(listPath);
            for (int i = 0; list != null && i < list.transform.childCount; ++i)
            {
                Transform slot = list.transform.GetChild(i);
                if (slot.Find("gameIDText").GetComponent<Text>().text.Contains(text))
                {
                    // Give the slot a unique name so the path finds this one
                    slot.name = "Slot" + i;
                    return listPath + "/" + slot.name;
                }
            }
            return null;
        }

        private static int NewestGameID()
        {
            int id = 0;
            foreach (ShortSaveStruct s in Network.GetActiveGameList())
            {
                id = Math.Max(id, s.gameID);
            }
            return id;
        }

        // The path of an object the board builds, for the host's commands
        private static string PathOf(Transform t)
        {
            return (t.parent == null) ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
        }

        private static string Text(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        // empty fields refused with their message, help and e-mail popups, connecting screen -> lobby,
        // credentials remembered for the next start
        [Fact]
        public void LogInWithRememberedCredentials()
        {
            string data = Path.Combine(Path.GetTempPath(), "h6-tests-" + Guid.NewGuid().ToString("N"));
            GameHost host = Start(data);
            host.Execute("click /FrontEnd/MainMenu/LoginButton");
            host.Execute("click /FrontEnd/Login/LoginButton");
            Assert.Equal("Please enter a valid e-mail address.", Text("/FrontEnd/Login/ConnectionPopup/Message"));
            host.Execute("click /FrontEnd/Login/ConnectionPopup/BackButton");
            host.Execute("type /FrontEnd/Login/Email demo@example.com");
            host.Execute("click /FrontEnd/Login/LoginButton");
            Assert.Equal("Please enter a password.", Text("/FrontEnd/Login/ConnectionPopup/Message"));
            host.Execute("click /FrontEnd/Login/ConnectionPopup/BackButton");

            host.Execute("click /FrontEnd/Login/HelpButton");
            Assert.NotNull(GameObject.Find("/FrontEnd/Login/HelpPopup"));
            host.Execute("click /FrontEnd/Login/HelpPopup/CloseButton");
            Assert.Null(GameObject.Find("/FrontEnd/Login/HelpPopup"));
            host.Execute("click /FrontEnd/Login/EmailButton");
            Assert.NotNull(GameObject.Find("/FrontEnd/Login/EmailPopup"));

            host.Execute("type /FrontEnd/Login/Password demo");
            host.Execute("click /FrontEnd/Login/RememberPassword");
            host.Execute("click /FrontEnd/Login/LoginButton");
            Assert.NotNull(GameObject.Find("/FrontEnd/ConnectingScreen"));
            host.Execute("frames 3");
            Assert.Equal("Demo", Text("/FrontEnd/OnlineLobby/userNameLabel"));
            // The rating the server holds (other tests of the process play rated games)
            Assert.Equal(UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString(), Text("/FrontEnd/OnlineLobby/userRatingLabel"));
            // The program is closed by the quit command (PlayerPrefs saved as on Application.Quit) and started again
            host.Execute("quit");

            host = Start(data);
            host.Execute("click /FrontEnd/MainMenu/LoginButton");
            Assert.Contains("Email <demo@example.com>", host.Dump("/FrontEnd/Login"));
            Assert.Contains("Password <demo>", host.Dump("/FrontEnd/Login"));
            Assert.Contains("RememberPassword [x]", host.Dump("/FrontEnd/Login"));
        }

        // a wrong password is refused: back on the login screen, not connected
        [Fact]
        public void WrongPasswordIsRefused()
        {
            StringWriter log = new StringWriter();
            GameHost host = TestHost.Start(log);
            host.Execute("click /FrontEnd/MainMenu/LoginButton");
            // Tab with no field selected
            host.Execute("key Tab");
            Assert.DoesNotContain("NullReferenceException", log.ToString());
            host.Execute("type /FrontEnd/Login/Email demo@example.com");
            host.Execute("type /FrontEnd/Login/Password wrong");
            host.Execute("click /FrontEnd/Login/LoginButton");
            host.Execute("frames 3");

            Assert.NotNull(GameObject.Find("/FrontEnd/Login"));
            Assert.Null(GameObject.Find("/FrontEnd/OnlineLobby"));
            Assert.False(Network.m_Network.m_bConnectedToServer);
            Assert.Equal(0u, Network.NetworkGetLocalID());
        }

        // create a game (locked content shown locked), the lobby lists it with its count,
        // the bot joins, the host launches it
        [Fact]
        public void CreateGameBotJoinsAndLaunch()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            string create = host.Dump("/FrontEnd/OnlineCreateGame");
            Assert.Contains("TurnZero [ ] (disabled)", create);
            Assert.Contains("promoPackOne [ ] (disabled)", create);
            host.Execute("click /FrontEnd/OnlineCreateGame/RandomSides");
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames 3");

            int id = NewestGameID();
            string slot = Slot(k_lobbyGames, "#" + id + ")");
            Assert.Equal("(#" + id + ") - WAITING FOR PLAYER", Text(slot + "/gameIDText"));
            Assert.Equal(Network.GetActiveGameList().Count.ToString(), Text("/FrontEnd/OnlineLobby/Tabs/ActiveGamesTab/Count/Text"));

            host.Execute("frames " + k_botFrames);
            slot = Slot(k_lobbyGames, "#" + id + ")");
            Assert.Equal("(#" + id + ") - LAUNCH GAME!", Text(slot + "/gameIDText"));
            host.Execute("click " + slot);
            host.Execute("frames 2");
            slot = Slot(k_lobbyGames, "#" + id + ")");
            Assert.Equal("(#" + id + ")", Text(slot + "/gameIDText"));
            Assert.Equal((int)UIP_GameSlot.ENetworkGameState.E_GAMESTATE_PLAYING, Network.GetActiveGameList().Find(s => s.gameID == id).gameState);
        }

        // deleting your own open game asks first, then removes it
        [Fact]
        public void DeleteOwnGameAfterConfirmation()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames 3");
            int id = NewestGameID();

            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")") + "/DeleteButton");
            Assert.Equal("Do you want to delete this game?", Text("/FrontEnd/OnlineLobby/ConfirmPopup/Text"));
            Assert.NotNull(GameObject.Find(Slot(k_lobbyGames, "#" + id + ")") + "/deleteOverlay"));
            host.Execute("click /FrontEnd/OnlineLobby/ConfirmPopup/ConfirmButton");
            host.Execute("frames 2");

            Assert.Null(Slot(k_lobbyGames, "#" + id + ")"));
            Assert.DoesNotContain(Network.GetActiveGameList(), s => s.gameID == id);
        }

        // the bot's open game is listed, its details opened and joined; the bot launches it
        [Fact]
        public void FindGameAndJoinIt()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/OnlineFindGameButton");
            host.Execute("frames 2");
            string slot = Slot("/FrontEnd/OnlineFindGame/contentContainer", "JOIN GAME");
            Assert.Equal("Bot", Text(slot + "/USA/playerText"));
            string id = Text(slot + "/gameIDText").Split(')')[0].Substring(2);

            host.Execute("click " + slot);
            Assert.Equal("Random Sides", Text("/FrontEnd/ViewAndJoinGame/SidesLabel"));
            Assert.Equal("Bot", Text("/FrontEnd/ViewAndJoinGame/Player1/Text"));
            host.Execute("click /FrontEnd/ViewAndJoinGame/RightButton");
            host.Execute("frames 3");

            Assert.NotNull(GameObject.Find("/FrontEnd/OnlineLobby"));
            Assert.Equal("(#" + id + ")", Text(Slot(k_lobbyGames, "#" + id + ")") + "/gameIDText"));
        }

        // a join the server refuses shows its error (the seat was taken meanwhile) and stays on the details
        [Fact]
        public void JoinErrorIsShown()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/OnlineFindGameButton");
            host.Execute("frames 2");
            string slot = Slot("/FrontEnd/OnlineFindGame/contentContainer", "JOIN GAME");
            int id = int.Parse(Text(slot + "/gameIDText").Split(')')[0].Substring(2));
            // The game is taken and started while the list is on screen
            TwilightLib.NetworkJoinGame(id);
            host.Execute("frames 1");
            host.Execute("click " + slot);

            host.Execute("click /FrontEnd/ViewAndJoinGame/RightButton");
            host.Execute("frames 2");
            Assert.Equal("ERROR", Text("/FrontEnd/ViewAndJoinGame/MessagePopup/Title"));
            Assert.Equal("Joining this game failed.\nThe game no longer exists.", Text("/FrontEnd/ViewAndJoinGame/MessagePopup/Text"));
            Assert.NotNull(GameObject.Find("/FrontEnd/ViewAndJoinGame"));
        }

        // a quick-match request is listed, then matched with the bot; its options are kept
        [Fact]
        public void QuickMatchIsMatchedWithBot()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/QuickMatchButton");
            host.Execute("click /FrontEnd/QuickMatch/Sides/USSR");
            // the side chosen is kept when the screen is left and entered again
            host.Execute("click /FrontEnd/QuickMatch/BackButton");
            host.Execute("click /FrontEnd/OnlineLobby/QuickMatchButton");
            Assert.Contains("USSR [x]", host.Dump("/FrontEnd/QuickMatch/Sides"));
            host.Execute("click /FrontEnd/QuickMatch/RankingButton");
            Assert.Equal("+/- 100", Text("/FrontEnd/QuickMatch/RankingValue"));
            Assert.Contains("TurnZero [ ] (disabled)", host.Dump("/FrontEnd/QuickMatch"));
            host.Execute("click /FrontEnd/QuickMatch/QuickMatchButton");
            host.Execute("frames 3");

            Assert.NotNull(Slot(k_lobbyGames, "QUICK MATCH REQUEST"));
            Assert.Equal(100, PlayerPrefs.GetInt("matchmaking_RatingSpread"));
            int id = Network.GetMatchmakingGameList()[0].gameID;
            host.Execute("frames " + k_botFrames);
            Assert.Null(Slot(k_lobbyGames, "QUICK MATCH REQUEST"));
            ShortSaveStruct game = Network.GetActiveGameList().Find(s => s.gameID == id);
            Assert.Equal("Bot", game.player2Name);
            Assert.Equal(ShortSaveStruct.PLAYER_SIDE_USSR, game.player1Side);
            Assert.Equal("(#" + id + ")", Text(Slot(k_lobbyGames, "#" + id + ")") + "/gameIDText"));
        }

        // an unknown user name is refused; a friend is added, viewed in the profile popup and removed
        [Fact]
        public void FriendsAddViewAndRemove()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/FriendsListButton");
            host.Execute("click /FrontEnd/FriendsList/AddFriendButton");
            host.Execute("type /FrontEnd/FriendsList/AddFriendPopup/UserName Nobody");
            host.Execute("click /FrontEnd/FriendsList/AddFriendPopup/OkButton");
            host.Execute("frames 2");
            Assert.Equal("User \"Nobody\" not found.", Text("/FrontEnd/FriendsList/MessagePopup/Text"));
            host.Execute("click /FrontEnd/FriendsList/MessagePopup/OkButton");

            host.Execute("click /FrontEnd/FriendsList/AddFriendButton");
            host.Execute("type /FrontEnd/FriendsList/AddFriendPopup/UserName bot");
            host.Execute("click /FrontEnd/FriendsList/AddFriendPopup/OkButton");
            host.Execute("frames 2");
            Assert.Equal("Successfully added \"bot\" as a friend.", Text("/FrontEnd/FriendsList/MessagePopup/Text"));
            host.Execute("click /FrontEnd/FriendsList/MessagePopup/OkButton");
            // The server matched the name without case: the panel shows the friend's profile
            Assert.Equal("Bot", Text("/FrontEnd/FriendsList/displayNameLabel"));
            Assert.Equal("Bot", Text("/FrontEnd/FriendsList/Friends/Content/FriendSlot(Clone)/displayNameText"));

            host.Execute("click /FrontEnd/FriendsList/Friends/Content/FriendSlot(Clone)");
            // the friend button waits for this profile's data
            Assert.Null(GameObject.Find("/FrontEnd/ProfilePopup/FriendButton"));
            host.Execute("frames 2");
            Assert.NotNull(GameObject.Find("/FrontEnd/ProfilePopup/FriendButton"));
            Assert.Equal("Bot", Text("/FrontEnd/ProfilePopup/displayNameLabel"));
            NetworkPlayerProfileInfo bot;
            Network.GetRemotePlayerProfileInfo(1, out bot);
            Assert.Equal(bot.userGameTypeStats_std.userRating.ToString(), Text("/FrontEnd/ProfilePopup/stdRatingNumLabel"));
            host.Execute("click /FrontEnd/ProfilePopup/CloseButton");

            host.Execute("click /FrontEnd/FriendsList/RemoveFriendButton");
            host.Execute("click /FrontEnd/FriendsList/ConfirmPopup/ConfirmButton");
            host.Execute("frames 2");
            Assert.Equal("Successfully removed friend.", Text("/FrontEnd/FriendsList/MessagePopup/Text"));
            Assert.Empty(Network.GetFriendsList());
        }

        // a friend dragged onto the open seat is invited; seats swap; the bot accepts the invitation
        [Fact]
        public void InviteFriendByDragAndSwapSeats()
        {
            GameHost host = LogIn();
            if (Network.GetFriendsList().Count == 0)
            {
                TwilightLib.NetworkAddFriendFromUsername("Bot");
                host.Execute("frames 1");
            }
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            host.Execute("drag /FrontEnd/OnlineCreateGame/Friends/Content/FriendSlot(Clone) /FrontEnd/OnlineCreateGame/Player2");
            Assert.Equal("Bot", Text("/FrontEnd/OnlineCreateGame/Player2"));
            Assert.NotNull(GameObject.Find("/FrontEnd/OnlineCreateGame/ClearInviteButton"));
            host.Execute("click /FrontEnd/OnlineCreateGame/SwapSeats");
            Assert.Equal("Bot", Text("/FrontEnd/OnlineCreateGame/Player1"));
            Assert.Equal("Demo", Text("/FrontEnd/OnlineCreateGame/Player2"));
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames 3");

            int id = NewestGameID();
            ShortSaveStruct game = Network.GetActiveGameList().Find(s => s.gameID == id);
            Assert.Equal(1, game.player2ID);
            // Standard sides with the seats swapped: the host plays the USSR
            Assert.Equal(ShortSaveStruct.PLAYER_SIDE_USSR, game.player1Side);
            Assert.Equal("(#" + id + ") - LAUNCH GAME!", Text(Slot(k_lobbyGames, "#" + id + ")") + "/gameIDText"));
        }

        // avatars chosen while online go to the server
        [Fact]
        public void AvatarChoiceSentOnline()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/AvatarSelectButton");
            host.Execute("frames 2");
            GameObject.Find("/FrontEnd/AvatarSelect/ScrollView/Content").transform.GetChild(4).GetComponent<Toggle>().isOn = true;
            host.Execute("click /FrontEnd/AvatarSelect/BackButton");
            host.Execute("frames 2");

            NetworkPlayerProfileInfo profile;
            Network.GetLocalPlayerProfileInfo(out profile);
            Assert.Equal(5, (int)profile.userAvatar0);
            Assert.NotNull(GameObject.Find("/FrontEnd/OnlineLobby"));
        }

        // the lobby's chat tab shows the chat and posts a typed message
        [Fact]
        public void LobbyChat()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/Tabs/ChatTab");
            Assert.Null(GameObject.Find("/FrontEnd/OnlineLobby/GameList"));
            host.Execute("type /FrontEnd/OnlineLobby/Chat/Input Hello from the test");
            host.Execute("click /FrontEnd/OnlineLobby/Chat/SendButton");
            host.Execute("frames 1");
            Assert.Contains("Demo:</color> Hello from the test", Text("/FrontEnd/OnlineLobby/Chat/Text"));
        }

        // a launched game is resumed from the lobby onto the board; chat is posted in the game
        // and the opponent's profile opens from the avatar
        [Fact]
        public void ResumeGameChatAndOpponentProfile()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames " + (k_botFrames + 3));
            int id = NewestGameID();
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 2");
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 60");
            Assert.Equal((uint)id, TwilightLib.GetCurrentGameID());
            // Both clocks as the lobby keeps them (three days a player, less the running turn)
            Assert.Matches("^[23]d [0-9]+h$", Text("/uGui_HUD/HUD_Upper/Player_L/TimerText"));
            Assert.Matches("^[23]d [0-9]+h$", Text("/uGui_HUD/HUD_Upper/Player_R/TimerText"));

            host.Execute("type /TwilightStruggle/Popup_Chat/Input Good luck");
            host.Execute("click /TwilightStruggle/Popup_Chat/SendButton");
            Assert.Contains("Demo:</color> Good luck", Text("/TwilightStruggle/Popup_Chat/Text"));
            Assert.Equal((uint)1, TwilightLib.NetworkGetLastChatMessageIndex((uint)id));

            string opponent = (Text("/uGui_HUD/HUD_Upper/Player_L/PlayerName_L") == "Bot") ? "Player_L" : "Player_R";
            host.Execute("click /uGui_HUD/HUD_Upper/" + opponent + "/Avatar");
            host.Execute("frames 2");
            Assert.Equal("Bot", Text("/uGui_HUD/ProfilePopup/displayNameLabel"));
        }

        // a quick-match request is deleted; a game in play is forfeited from the lobby and moves to the
        // completed list with the ratings settled
        [Fact]
        public void DeleteQuickMatchRequestAndForfeitGame()
        {
            GameHost host = LogIn();
            host.Execute("click /FrontEnd/OnlineLobby/QuickMatchButton");
            host.Execute("click /FrontEnd/QuickMatch/QuickMatchButton");
            host.Execute("frames 3");
            host.Execute("click " + Slot(k_lobbyGames, "QUICK MATCH REQUEST") + "/DeleteButton");
            Assert.Equal("Are you sure you want to delete this Quick Match request?", Text("/FrontEnd/OnlineLobby/ConfirmPopup/Text"));
            host.Execute("click /FrontEnd/OnlineLobby/ConfirmPopup/ConfirmButton");
            host.Execute("frames 2");
            Assert.Null(Slot(k_lobbyGames, "QUICK MATCH REQUEST"));
            Assert.Empty(Network.GetMatchmakingGameList());

            int id = CreateGame(host);
            host.Execute("frames " + k_botFrames);
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 2");
            int rating = int.Parse(Text("/FrontEnd/OnlineLobby/userRatingLabel"));
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")") + "/DeleteButton");
            Assert.Equal("Are you sure you want to forfeit this game?", Text("/FrontEnd/OnlineLobby/ConfirmPopup/Text"));
            host.Execute("click /FrontEnd/OnlineLobby/ConfirmPopup/ConfirmButton");
            host.Execute("frames 2");

            Assert.Null(Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("click /FrontEnd/OnlineLobby/Tabs/CompletedGamesTab");
            string slot = Slot(k_lobbyGames, "#" + id + ")");
            Assert.Equal("(#" + id + ") - GAME COMPLETED", Text(slot + "/gameIDText"));
            Assert.True(int.Parse(Text(slot + "/USA/playerRating")) < rating);
        }

        // Rival (with Demo added as a friend) creates a game, with bid sides if asked, and invites Demo; its id
        private static int RivalInvitesDemo(GameHost host, bool bidSides)
        {
            LogInAs(host, "rival@example.com", "rival");
            host.Execute("click /FrontEnd/OnlineLobby/FriendsListButton");
            host.Execute("click /FrontEnd/FriendsList/AddFriendButton");
            host.Execute("type /FrontEnd/FriendsList/AddFriendPopup/UserName Demo");
            host.Execute("click /FrontEnd/FriendsList/AddFriendPopup/OkButton");
            host.Execute("frames 2");
            host.Execute("click /FrontEnd/FriendsList/MessagePopup/OkButton");
            host.Execute("click /FrontEnd/FriendsList/BackButton");
            host.Execute("click /FrontEnd/OnlineLobby/OnlineCreateGameButton");
            // USSR +5 (a bid game takes no additional influence)
            host.Execute("type /FrontEnd/OnlineCreateGame/AdditionalInfluence -5");
            if (bidSides)
            {
                host.Execute("click /FrontEnd/OnlineCreateGame/Sides/BidSides");
            }
            host.Execute("drag /FrontEnd/OnlineCreateGame/Friends/Content/FriendSlot(Clone) /FrontEnd/OnlineCreateGame/Player2");
            host.Execute("click /FrontEnd/OnlineCreateGame/CreateGameButton");
            host.Execute("frames 3");
            int id = NewestGameID();
            host.Execute("click /FrontEnd/OnlineLobby/BackButton");
            return id;
        }

        // another user ("Rival") invites Demo; Demo opens the invitation's details, accepts it, then
        // leaves the game from its details again; Rival deletes it from its details
        [Fact]
        public void AcceptInvitationThenLeaveFromDetails()
        {
            GameHost host = TestHost.Start(new StringWriter());
            int id = RivalInvitesDemo(host, false);

            LogInAs(host, "demo@example.com", "demo");
            string slot = Slot(k_lobbyGames, "#" + id + ")");
            Assert.Equal("(#" + id + ") - ACCEPT INVITE", Text(slot + "/gameIDText"));
            host.Execute("click " + slot);
            host.Execute("frames 20");
            Assert.Equal("ACCEPT INVITE", Text("/FrontEnd/ViewAndJoinGame/RightButton/Text"));
            Assert.Equal("Rival", Text("/FrontEnd/ViewAndJoinGame/Player1/Text"));
            Assert.Equal("+5", Text("/FrontEnd/ViewAndJoinGame/AdditionalInfluenceLabelUSSR"));
            Assert.Equal("+0", Text("/FrontEnd/ViewAndJoinGame/AdditionalInfluenceLabelUSA"));
            host.Execute("click /FrontEnd/ViewAndJoinGame/RightButton");
            host.Execute("frames 2");
            Assert.Equal("(#" + id + ") - WAITING FOR HOST", Text(Slot(k_lobbyGames, "#" + id + ")") + "/gameIDText"));

            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 20");
            Assert.Equal("LEAVE GAME", Text("/FrontEnd/ViewAndJoinGame/RightButton/Text"));
            host.Execute("click /FrontEnd/ViewAndJoinGame/RightButton");
            Assert.Equal("Are you sure you want\nto withdraw from\nthis game?", Text("/FrontEnd/ViewAndJoinGame/ConfirmPopup/Text"));
            host.Execute("click /FrontEnd/ViewAndJoinGame/ConfirmPopup/ConfirmButton");
            host.Execute("frames 2");
            Assert.Null(Slot(k_lobbyGames, "#" + id + ")"));

            // The host deletes the game from its details
            host.Execute("click /FrontEnd/OnlineLobby/BackButton");
            LogInAs(host, "rival@example.com", "rival");
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 20");
            Assert.Equal("DELETE GAME", Text("/FrontEnd/ViewAndJoinGame/RightButton/Text"));
            host.Execute("click /FrontEnd/ViewAndJoinGame/RightButton");
            host.Execute("click /FrontEnd/ViewAndJoinGame/ConfirmPopup/ConfirmButton");
            host.Execute("frames 2");
            Assert.Null(Slot(k_lobbyGames, "#" + id + ")"));
        }

        // bid for sides as player 2: Rival creates a "bid for sides" game inviting Demo and bids 0 for the USA; Demo, who
        // accepted, bids for the USSR: with 3 Demo wins, with 0 Demo loses the tie; either way the result gives Demo,
        // player 2, the USSR, the side the winner did not bid for, and Rival no Influence, the sides being different
        [Fact]
        public void BidResultForPlayerTwo()
        {
            const string popups = "/TwilightStruggle/Popups/Bidding/";
            GameHost host = TestHost.Start(new StringWriter());
            foreach (int demoBid in new[] { 3, 0 })
            {
                int id = RivalInvitesDemo(host, true);

                LogInAs(host, "demo@example.com", "demo");
                host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
                host.Execute("frames 20");
                host.Execute("click /FrontEnd/ViewAndJoinGame/RightButton");
                host.Execute("frames 2");
                host.Execute("click /FrontEnd/OnlineLobby/BackButton");

                // Rival launches the game, enters it and bids
                LogInAs(host, "rival@example.com", "rival");
                for (int i = 0; i < 2; ++i)
                {
                    host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
                    host.Execute("frames 3");
                }
                host.Execute("frames 300");
                host.Execute("click " + popups + "Action/BidForUSA");
                host.Execute("click " + popups + "ActionButton_Check");
                host.Execute("frames 60");
                host.Execute("click /uGui_HUD/Controls/PauseButton");
                host.Execute("click /uGui_HUD/Controls/PauseScreen/MainMenuButton");
                host.Execute("frames 10");

                LogInAs(host, "demo@example.com", "demo");
                host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
                host.Execute("frames 300");
                for (int i = 0; i < demoBid; ++i)
                {
                    host.Execute("click " + popups + "Action/Up");
                }
                host.Execute("click " + popups + "ActionButton_Check");
                host.Execute("frames 60");
                Assert.Equal("Demo", Text(popups + "Results/player2Name"));
                Assert.Equal(demoBid > 0 ? "Demo" : "Rival", Text(popups + "Results/winnerName"));
                Assert.Equal("USSR", Text(popups + "Results/localPlayerSideText"));
                Assert.Equal("0", Text(popups + "Results/loserInfluence"));
                host.Execute("click " + popups + "ActionButton_Check");

                // forfeited, so that no game of this process waits for Demo any more
                host.Execute("click /uGui_HUD/Controls/PauseButton");
                host.Execute("click /uGui_HUD/Controls/PauseScreen/ForfeitButton");
                host.Execute("click /uGui_HUD/Controls/PauseScreen/ForfeitConfirm/YesButton");
                host.Execute("frames 10");
                host.Execute("click /FrontEnd/OnlineLobby/BackButton");
            }
        }

        // in one game, the next game waiting for the local user is opened from the board; when the
        // connection is lost, the game is left for the lobby, which logs in again
        [Fact]
        public void NextWaitingGameAndLostConnection()
        {
            StringWriter log = new StringWriter();
            GameHost host = TestHost.Start(log);
            LogInAs(host, "demo@example.com", "demo");
            int first = CreateGame(host);
            int second = CreateGame(host);
            host.Execute("frames " + k_botFrames);
            host.Execute("click " + Slot(k_lobbyGames, "#" + first + ")"));
            host.Execute("frames 2");
            host.Execute("click " + Slot(k_lobbyGames, "#" + second + ")"));
            // The server sets both games up; the bot's setup goes first, then both wait for Demo
            host.Execute("frames 10");
            host.Execute("click " + Slot(k_lobbyGames, "#" + first + ")"));
            host.Execute("frames 60");
            Assert.Equal((uint)first, TwilightLib.GetCurrentGameID());

            // The next game is one waiting for Demo (the second one, or an older one of the same process)
            host.Execute("click /InGameNetworkListener/Base/NextGameButton");
            host.Execute("frames 60");
            int next = (int)TwilightLib.GetCurrentGameID();
            Assert.NotEqual(first, next);
            ShortSaveStruct game = Network.GetActiveGameList().Find(s => s.gameID == next);
            int seat = (game.player1ID == (int)Network.NetworkGetLocalID()) ? 0 : 1;
            Assert.NotEqual(0, game.decisionPlayerFlags & (1 << seat));

            // The window is minimised and restored: the connection drops
            host.Execute("minimize");
            Assert.Equal("Network Connection Lost.", Text("/InGameNetworkListener/Base/NetworkMessagePopup/Text"));
            host.Execute("click /InGameNetworkListener/Base/NetworkMessagePopup/OkButton");
            host.Execute("frames 30");
            Assert.Null(GameObject.Find("/TwilightStruggle"));
            Assert.True(Network.m_Network.m_bConnectedToServer);
            Assert.Equal("(#" + next + ")", Text(Slot(k_lobbyGames, "#" + next + ")") + "/gameIDText"));
            // each game left is reported with its two humans
            Assert.Contains("player_count_ai=0 player_count_human=2", log.ToString());
            Assert.DoesNotContain("player_count_ai=2", log.ToString());
        }

        // a forfeited game, opened from the completed list, ends with the result and both ratings;
        // a rematch creates a new game against the same opponent
        [Fact]
        public void GameOverRatingAndRematch()
        {
            GameHost host = LogIn();
            int id = CreateGame(host);
            host.Execute("frames " + k_botFrames);
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 2");
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 60");
            host.Execute("click /uGui_HUD/Controls/PauseButton");
            host.Execute("click /uGui_HUD/Controls/PauseScreen/ForfeitButton");
            host.Execute("click /uGui_HUD/Controls/PauseScreen/ForfeitConfirm/YesButton");
            host.Execute("frames 30");

            host.Execute("click /FrontEnd/OnlineLobby/Tabs/CompletedGamesTab");
            host.Execute("click " + Slot(k_lobbyGames, "#" + id + ")"));
            host.Execute("frames 60");
            PopupManager popups = GameObject.Find("/TwilightStruggle").GetComponent<PopupManager>();
            DetailsPopup_GameOver gameOver = (DetailsPopup_GameOver)popups.GetPopup(EPopups.DETAILS_GAME_OVER);
            Assert.Equal(EPopups.DETAILS_GAME_OVER, popups.GetActivePopup());
            Assert.Equal("Bot", gameOver.m_NameWinner.text);
            Assert.Equal("You have Forfeited the Game!", gameOver.m_WinConditionText.text);
            host.Execute("click " + PathOf(gameOver.m_checkButton.transform));
            host.Execute("frames 2");
            Assert.Equal(EPopups.DETAILS_REMATCH, popups.GetActivePopup());
            string rating = PathOf(popups.GetPopup(EPopups.DETAILS_REMATCH).transform) + "/";
            string local = (Text(rating + "PlayerNameUS") == "Demo") ? "US" : "USSR";
            int before = int.Parse(Text(rating + "PreviousRating" + local));
            Assert.Equal(before - int.Parse(Text(rating + "RatingChange" + local)), int.Parse(Text(rating + "NewRating" + local)));
            Assert.NotNull(GameObject.Find(rating + "RatingArrowDown" + local));

            host.Execute("click " + rating + "RematchButton");
            host.Execute("frames 30");
            int rematch = NewestGameID();
            Assert.True(rematch > id);
            ShortSaveStruct game = Network.GetActiveGameList().Find(s => s.gameID == rematch);
            Assert.Equal("Bot", game.player2Name);
        }
    }
}
