// Scene wiring of the online screens: login (with its help and e-mail popups), the connecting screen,
// the lobby, create / find / view-and-join game, quick match, the online parts of the friends screen
// and the profile popup. The game slot and friend slot prefabs are built here as their prefab files hold them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Panels
    {
        /// <summary>
        /// Mirrors WireOffline for the online scenes. FriendsList is in both switches, and
        /// WireFriendsOnline checks which fields are already filled before building its own.
        /// </summary>
        static partial void WireOnline(GameObject panel, ScreenManager.SceneNameRefs scene)
        {
            switch (scene)
            {
                case ScreenManager.SceneNameRefs.Login:
                    WireLogin(panel, panel.GetComponent<UI_Login>());
                    break;
                case ScreenManager.SceneNameRefs.ConnectingScreen:
                    // The connecting screen gets only a message child with fixed text; no screen
                    // script fields are set.
                    Scenes.Child(panel, "Message", typeof(Text)).GetComponent<Text>().text = "Connecting...";
                    break;
                case ScreenManager.SceneNameRefs.OnlineLobby:
                    WireLobby(panel, panel.GetComponent<UI_OnlineLobby>());
                    break;
                case ScreenManager.SceneNameRefs.OnlineCreateGame:
                    WireCreateGame(panel, panel.GetComponent<UI_OnlineCreateGame>());
                    break;
                case ScreenManager.SceneNameRefs.OnlineFindGame:
                    WireFindGame(panel, panel.GetComponent<UI_OnlineFindGame>());
                    break;
                case ScreenManager.SceneNameRefs.ViewAndJoinGame:
                    WireViewAndJoin(panel, panel.GetComponent<UI_OnlineJoinViewGame>());
                    break;
                case ScreenManager.SceneNameRefs.QuickMatch:
                    WireQuickMatch(panel, panel.GetComponent<UI_QuickMatch>());
                    break;
                case ScreenManager.SceneNameRefs.FriendsList:
                    WireFriendsOnline(panel, panel.GetComponent<UI_FriendsList>());
                    break;
            }
        }

        private static void WireLogin(GameObject panel, UI_Login login)
        {
            // The e-mail field is stored as created. The password field is first switched to the
            // Password content type, so InputField masks what is typed.
            login.m_emailPrompt = Scenes.Child(panel, "Email", typeof(InputField)).GetComponent<InputField>();
            InputField password = Scenes.Child(panel, "Password", typeof(InputField)).GetComponent<InputField>();
            password.contentType = InputField.ContentType.Password;
            login.m_passwordPrompt = password;
            login.m_rememberPasswordCheckBox = Scenes.Child(panel, "RememberPassword", typeof(Toggle)).GetComponent<Toggle>();
            Scenes.Button(panel, "LoginButton", "LOG IN", login.OnClickLoginButton);
            Scenes.Button(panel, "ForgotPasswordButton", "FORGOT PASSWORD?", login.OnClickForgotPasswordButton);

            // The connection popup is not deactivated here. Its back button only hides it, with no
            // call into the login script.
            GameObject popup = Scenes.Child(panel, "ConnectionPopup");
            login.m_connectionPopup = popup;
            login.m_connectionPopupMessage = Scenes.Child(popup, "Message", typeof(Text)).GetComponent<Text>();
            login.m_connectionPopupBackButton = Scenes.Button(popup, "BackButton", "BACK", () => popup.SetActive(false));

            // The help and e-mail buttons send OnClick to their popup scripts (a message, as the scene wires them)
            GameObject help = Scenes.Button(panel, "HelpButton", "?", null);
            // Scenes.Button was given no action. The popup script is added to the button object
            // itself, and the click goes through the local SendMessage, which calls every script
            // on that object with a parameterless OnClick.
            Login_HelpPopup helpPopup = help.AddComponent<Login_HelpPopup>();
            help.GetComponent<Button>().onClick.AddListener(() => SendMessage(help, "OnClick"));
            helpPopup.m_helpPopup = Scenes.Child(panel, "HelpPopup");
            // The help text and close button are set up before the popup is deactivated; the close
            // button calls the popup script's ClosePopup.
            Scenes.Child(helpPopup.m_helpPopup, "Text", typeof(Text)).GetComponent<Text>().text = "Log in with the e-mail address and password of your account.";
            Scenes.Button(helpPopup.m_helpPopup, "CloseButton", "CLOSE", helpPopup.ClosePopup);
            helpPopup.m_helpPopup.SetActive(false);

            // Same arrangement as the help button: a popup script on the button, the click routed
            // through SendMessage, and the popup filled and then hidden.
            GameObject email = Scenes.Button(panel, "EmailButton", "E-MAIL", null);
            EmailPopup emailPopup = email.AddComponent<EmailPopup>();
            email.GetComponent<Button>().onClick.AddListener(() => SendMessage(email, "OnClick"));
            emailPopup.m_emailPopup = Scenes.Child(panel, "EmailPopup");
            Scenes.Child(emailPopup.m_emailPopup, "Text", typeof(Text)).GetComponent<Text>().text = "Your account's e-mail address is your login name.";
            Scenes.Button(emailPopup.m_emailPopup, "CloseButton", "CLOSE", emailPopup.ClosePopup);
            emailPopup.m_emailPopup.SetActive(false);
        }

        private static void WireLobby(GameObject panel, UI_OnlineLobby lobby)
        {
            // The GameList child holds the header and the list component. The list gets its own
            // slot prefab, content container and a hidden "No games." message.
            GameObject lists = Scenes.Child(panel, "GameList");
            lobby.m_Popup_GameList = lists;
            lobby.m_GameListHeader = Scenes.Child(lists, "Header", typeof(Text)).GetComponent<Text>();
            UIC_OnlineGameList gameList = Scenes.Child(lists, "Games", typeof(UIC_OnlineGameList)).GetComponent<UIC_OnlineGameList>();
            gameList.m_gameSlotPrefab = GameSlotPrefab();
            gameList.m_contentContainer = Scenes.Child(gameList.gameObject, "Content").transform;
            gameList.m_noGamesMessage = Scenes.Child(gameList.gameObject, "NoGames", typeof(Text));
            gameList.m_noGamesMessage.GetComponent<Text>().text = "No games.";
            gameList.m_noGamesMessage.SetActive(false);
            lobby.m_onlineGameList = gameList;
            // ChatPanel returns the chat object already hidden.
            lobby.m_Popup_Chat = ChatPanel(panel, "Chat");

            ToggleGroup tabs = Scenes.Child(panel, "Tabs", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            // Only the active-games tab starts on. Tab sets isOn before adding its listener, so
            // this initial state does not call the lobby.
            lobby.m_Toggle_ActiveGameList = Tab(tabs, "ActiveGamesTab", lobby, true);
            lobby.m_Toggle_CompletedGameList = Tab(tabs, "CompletedGamesTab", lobby, false);
            lobby.m_Toggle_Chat = Tab(tabs, "ChatTab", lobby, false);
            // Each list tab has a Count badge with a Text inside and a NewChat icon. Both icons
            // start hidden below, while the count badges are left as built.
            lobby.m_ActiveListCountBase = Scenes.Child(lobby.m_Toggle_ActiveGameList.gameObject, "Count");
            lobby.m_ActiveListCountText = Scenes.Child(lobby.m_ActiveListCountBase, "Text", typeof(Text)).GetComponent<Text>();
            lobby.m_ActiveListNewChatIcon = Scenes.Child(lobby.m_Toggle_ActiveGameList.gameObject, "NewChat", typeof(Image));
            lobby.m_CompleteListCountBase = Scenes.Child(lobby.m_Toggle_CompletedGameList.gameObject, "Count");
            lobby.m_CompleteListCountText = Scenes.Child(lobby.m_CompleteListCountBase, "Text", typeof(Text)).GetComponent<Text>();
            lobby.m_CompleteListNewChatIcon = Scenes.Child(lobby.m_Toggle_CompletedGameList.gameObject, "NewChat", typeof(Image));
            lobby.m_ActiveListNewChatIcon.SetActive(false);
            lobby.m_CompleteListNewChatIcon.SetActive(false);

            GameObject confirm = Scenes.Child(panel, "ConfirmPopup");
            lobby.m_confirmPopup = confirm;
            lobby.m_confirmPopupText = Scenes.Child(confirm, "Text", typeof(Text)).GetComponent<Text>();
            // The confirm popup's buttons call the lobby's confirm and cancel handlers and do not
            // hide the popup themselves; it starts hidden.
            Scenes.Button(confirm, "ConfirmButton", "YES", lobby.OnConfirmButtonPressed);
            Scenes.Button(confirm, "CancelButton", "NO", lobby.OnCancelButtonPressed);
            confirm.SetActive(false);
            // The lobby is the first screen of the online stack (every way in goes to it): back leaves to the main menu
            Scenes.Button(panel, "BackButton", "BACK", () => ScreenManager.instance.GoToScene(ScreenManager.SceneNameRefs.MainMenu, "OnlineLobby_Back"));
        }

        /// <summary>
        /// isOn is set before the listener is added, so the initial value triggers no callback.
        /// Every later change, on or off, calls OnToggleButtonPressed with this toggle, so one tab
        /// switch can call it twice.
        /// </summary>
        private static Toggle Tab(ToggleGroup group, string name, UI_OnlineLobby lobby, bool bOn)
        {
            Toggle toggle = Scenes.Child(group.gameObject, name, typeof(Toggle)).GetComponent<Toggle>();
            toggle.isOn = bOn;
            toggle.group = group;
            toggle.onValueChanged.AddListener(b => lobby.OnToggleButtonPressed(toggle));
            return toggle;
        }

        private static void WireCreateGame(GameObject panel, UI_OnlineCreateGame create)
        {
            // FriendsList builds the friend list with its slot prefab. Those slots carry
            // UI_DragSource, and the seat labels below carry UI_DropTarget.
            create.m_friendsList = FriendsList(panel);
            ToggleGroup scenarios = Scenes.Child(panel, "Scenarios", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            // The same four scenarios as offline, but their group is a Scenarios child of the
            // panel rather than a popup.
            create.m_StandardGame = GroupToggle(scenarios, "Standard", create.OnGameTypeChanged);
            create.m_chineseCivilWar = GroupToggle(scenarios, "ChineseCivilWar", create.OnGameTypeChanged);
            create.m_debugLateWar = GroupToggle(scenarios, "LateWar", create.OnGameTypeChanged);
            create.m_turnZero = GroupToggle(scenarios, "TurnZero", create.OnGameTypeChanged);
            create.m_turnZeroLock = Scenes.Child(create.m_turnZero.gameObject, "Lock", typeof(Image));
            ToggleGroup sides = Scenes.Child(panel, "Sides", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            // Online has three side modes, including bid, all reporting to
            // OnChooseSideButtonPressed with no argument.
            create.m_sidesStandard = GroupToggle(sides, "ChooseSides", create.OnChooseSideButtonPressed);
            create.m_sidesRandom = GroupToggle(sides, "RandomSides", create.OnChooseSideButtonPressed);
            create.m_sidesBid = GroupToggle(sides, "BidSides", create.OnChooseSideButtonPressed);
            create.m_AdditionalInfluence = InfluenceSlider(panel, create.OnAdditionalInfluenceChanged);
            Scenes.Button(panel, "TimerButton", "TIMER", create.OnTimerButtonPressed);

            // Each seat is a Text with a UI_DropTarget, and both targets share FriendInviteDropped
            // as their drop handler.
            create.m_player1Name = Scenes.Child(panel, "Player1", typeof(Text), typeof(UI_DropTarget)).GetComponent<Text>();
            create.m_player2Name = Scenes.Child(panel, "Player2", typeof(Text), typeof(UI_DropTarget)).GetComponent<Text>();
            create.m_player1Name.GetComponent<UI_DropTarget>().m_onDrop = create.FriendInviteDropped;
            create.m_player2Name.GetComponent<UI_DropTarget>().m_onDrop = create.FriendInviteDropped;
            Toggle swap = Scenes.Child(panel, "SwapSeats", typeof(Toggle)).GetComponent<Toggle>();
            // The swap toggle passes its bool straight to SetPlayerSlotsSwapped, unlike the
            // scenario toggles, whose value is dropped.
            swap.onValueChanged.AddListener(create.SetPlayerSlotsSwapped);
            // m_inviteButton holds a Text hint object; only its wording is set here.
            create.m_inviteButton = Scenes.Child(panel, "InviteHint", typeof(Text));
            create.m_inviteButton.GetComponent<Text>().text = "Drag a friend onto a seat to invite";
            create.m_clearInviteButton = Scenes.Button(panel, "ClearInviteButton", "CLEAR INVITE", create.OnClearInviteButtonPressed);
            Scenes.Button(panel, "CreateGameButton", "CREATE GAME", create.OnCreateGameButtonPressed);
            // The message popup's cancel hides it and then calls HandleCreateCanceled.
            MessagePopup(panel, create, create.HandleCreateCanceled);
        }

        private static void WireFindGame(GameObject panel, UI_OnlineFindGame find)
        {
            // This screen's slot prefab comes from its own GameSlotPrefab call, separate from the
            // lobby's.
            find.m_gameSlotPrefab = GameSlotPrefab();
            find.m_noGamesMessage = Scenes.Child(panel, "NoGames", typeof(Text));
            find.m_noGamesMessage.GetComponent<Text>().text = "No games to join.";
            find.m_noGamesMessage.SetActive(false);
            // The confirm popup is not deactivated here. Each of its buttons hides it before
            // calling the screen, so the handler runs with the popup already closed.
            find.m_confirmJoinPopup = Scenes.Child(panel, "ConfirmJoinPopup");
            Scenes.Child(find.m_confirmJoinPopup, "Text", typeof(Text)).GetComponent<Text>().text = "Join this game?";
            Scenes.Button(find.m_confirmJoinPopup, "ConfirmButton", "JOIN", () => { find.m_confirmJoinPopup.SetActive(false); find.HandleJoinConfirmed(); });
            Scenes.Button(find.m_confirmJoinPopup, "CancelButton", "CANCEL", () => { find.m_confirmJoinPopup.SetActive(false); find.HandleJoinCanceled(); });
            // Cancel in the message popup also ends in HandleJoinCanceled, so both popups share
            // one cancel path.
            MessagePopup(panel, find, find.HandleJoinCanceled);
        }

        private static void WireViewAndJoin(GameObject panel, UI_OnlineJoinViewGame view)
        {
            // The bool tells OnPlayerPressed the seat: false for Player1, true for Player2. Both
            // captions start empty, and their Text is kept for the screen.
            view.m_player1Name = Scenes.Button(panel, "Player1", "", () => view.OnPlayerPressed(false)).transform.Find("Text").GetComponent<Text>();
            view.m_player2Name = Scenes.Button(panel, "Player2", "", () => view.OnPlayerPressed(true)).transform.Find("Text").GetComponent<Text>();
            GameObject right = Scenes.Button(panel, "RightButton", "", view.OnJoinGameButtonPressed);
            // AutoType is added on the right button's Text object, and the screen keeps the
            // AutoType rather than the Text.
            view.m_RightButtonText = right.transform.Find("Text").gameObject.AddComponent<AutoType>();
            GameObject confirm = Scenes.Child(panel, "ConfirmPopup");
            view.m_confirmPopup = confirm;
            view.m_confirmPopupText = Scenes.Child(confirm, "Text", typeof(Text)).GetComponent<Text>();
            Scenes.Button(confirm, "ConfirmButton", "YES", view.OnConfirmPopupConfirmPressed);
            Scenes.Button(confirm, "CancelButton", "NO", view.OnConfirmPopupCancelPressed);
            // The confirm popup starts hidden. Its buttons call the screen's handlers without
            // hiding it themselves.
            confirm.SetActive(false);
            MessagePopup(panel, view, view.HandleCreateCanceled);
        }

        private static void WireQuickMatch(GameObject panel, UI_QuickMatch quick)
        {
            ToggleGroup sides = Scenes.Child(panel, "Sides", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            // The side toggles get a null action, so they join the group with no listener, and the
            // screen has to read which of USA, USSR and Random is on.
            quick.m_Side_USA = GroupToggle(sides, "USA", null);
            quick.m_Side_USSR = GroupToggle(sides, "USSR", null);
            quick.m_Side_Random = GroupToggle(sides, "Random", null);
            ToggleGroup scenarios = Scenes.Child(panel, "Scenarios", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            quick.m_StandardGame = GroupToggle(scenarios, "Standard", quick.OnGameTypeChanged);
            quick.m_chineseCivilWar = GroupToggle(scenarios, "ChineseCivilWar", quick.OnGameTypeChanged);
            quick.m_debugLateWar = GroupToggle(scenarios, "LateWar", quick.OnGameTypeChanged);
            quick.m_turnZero = GroupToggle(scenarios, "TurnZero", quick.OnGameTypeChanged);
            quick.m_turnZeroLock = Scenes.Child(quick.m_turnZero.gameObject, "Lock", typeof(Image));
            // This is the same -10 to 10 whole-number slider as on the create screens.
            quick.m_AdditionalInfluence = InfluenceSlider(panel, quick.OnAdditionalInfluenceChanged);
            Scenes.Button(panel, "RankingButton", "RATING", quick.OnRankingButtonPressed);
            Scenes.Button(panel, "TimerButton", "TIMER", quick.OnTimerButtonPressed);
            // The rating, timer and expiry buttons each call a single screen handler. The quick
            // match button starts the match through OnCreateMatchmakingButtonPressed.
            Scenes.Button(panel, "WaitTimerButton", "EXPIRES", quick.OnWaitTimerButtonPressed);
            Scenes.Button(panel, "QuickMatchButton", "QUICK MATCH", quick.OnCreateMatchmakingButtonPressed);
            MessagePopup(panel, quick, quick.HandleCreateCanceled);
        }

        private static void WireFriendsOnline(GameObject panel, UI_FriendsList friends)
        {
            // Each null check keeps what the offline wiring may already have set on this screen,
            // so those fields are not replaced. If the list exists but has no slot prefab, only
            // the prefab is added.
            if (friends.m_friendsList == null)
            {
                friends.m_friendsList = FriendsList(panel);
            }
            else if (friends.m_friendsList.m_friendSlotPrefab == null)
            {
                friends.m_friendsList.m_friendSlotPrefab = FriendSlotPrefab();
            }
            // MessagePopup sets m_messagePopup by reflection. A null cancel means its cancel
            // button only hides the popup.
            if (friends.m_messagePopup == null)
            {
                MessagePopup(panel, friends, null);
            }
            // m_addFriendUserName marks the add popup as built. WireProfiles sets it, so this
            // version is built only when that did not run first.
            if (friends.m_addFriendUserName == null)
            {
                AddFriendPopup(panel, friends);
            }
            // Unlike the checked steps around it, the online-only buttons are always set,
            // replacing any earlier array.
            friends.m_OnlineOnlyObjects = new GameObject[]
            {
                Scenes.Button(panel, "LocalPlayerButton", "MY PROFILE", friends.HandleClickOnLocalPlayer),
                Scenes.Button(panel, "RemoveFriendButton", "REMOVE FRIEND", friends.AskToRemoveFriend),
            };
            // The removal confirm hides itself before RemoveFriend runs; NO only hides it.
            if (friends.m_confirmPopup == null)
            {
                GameObject confirm = Scenes.Child(panel, "ConfirmPopup");
                friends.m_confirmPopup = confirm;
                friends.m_confirmPopupTitleText = Scenes.Child(confirm, "Title", typeof(Text)).GetComponent<Text>();
                friends.m_confirmPopupText = Scenes.Child(confirm, "Text", typeof(Text)).GetComponent<Text>();
                Scenes.Button(confirm, "ConfirmButton", "YES", () => { confirm.SetActive(false); friends.RemoveFriend(); });
                Scenes.Button(confirm, "CancelButton", "NO", () => confirm.SetActive(false));
                confirm.SetActive(false);
            }
        }

        // The add-friend popup: a name field; its OK closes it confirmed ("Add Friend")
        private static void AddFriendPopup(GameObject panel, UI_FriendsList friends)
        {
            // The button is made with no action because the popup it opens does not exist yet. Its
            // listener is attached once the popup's RegisterPopup is available.
            Scenes.Button(panel, "AddFriendButton", "ADD", null);
            GameObject popup = Scenes.Child(panel, "Add Friend", typeof(RegisterPopup));
            // Finds the button again by name under the panel, since the object Scenes.Button
            // returned above was not kept.
            panel.transform.Find("AddFriendButton").GetComponent<Button>().onClick.AddListener(popup.GetComponent<RegisterPopup>().OpenPopup);
            friends.m_addFriendPopupText = Scenes.Child(popup, "Title", typeof(Text)).GetComponent<Text>();
            InputField name = Scenes.Child(popup, "UserName", typeof(InputField)).GetComponent<InputField>();
            // The name field's Text child is both its textComponent and m_addFriendUserName, so
            // the typed name is read from there. The popup starts hidden.
            friends.m_addFriendUserName = Scenes.Child(name.gameObject, "Text", typeof(Text)).GetComponent<Text>();
            name.textComponent = friends.m_addFriendUserName;
            Scenes.Button(popup, "OkButton", "OK", popup.GetComponent<RegisterPopup>().ClosePopupConfirm);
            Scenes.Button(popup, "CancelButton", "CANCEL", popup.GetComponent<RegisterPopup>().ClosePopupCancel);
            popup.SetActive(false);
        }

        // The profile popup over the front end
        public static void WireProfilePopup(GameObject popup)
        {
            // Fills the popup's own UIP_ProfilePopup. The friend button's caption goes through an
            // AutoType added to its Text child.
            UIP_ProfilePopup profile = popup.GetComponent<UIP_ProfilePopup>();
            profile.m_addRemoveFriendButton = Scenes.Button(popup, "FriendButton", "", profile.FriendButtonClicked);
            profile.m_addRemoveFriendButtonText = profile.m_addRemoveFriendButton.transform.Find("Text").gameObject.AddComponent<AutoType>();
            // Close calls OnExit before the popup is deactivated, so the script's exit step runs
            // while it is still active.
            Scenes.Button(popup, "CloseButton", "CLOSE", () => { profile.OnExit(); popup.SetActive(false); });
            MessagePopup(popup, profile, null);
        }

        // ---- parts ----

        // The wait / result popup of a screen: title, text, OK (closes) and cancel (closes and calls onCancel)
        private static void MessagePopup(GameObject parent, MonoBehaviour screen, UnityEngine.Events.UnityAction onCancel)
        {
            // Fields are written by name through Set, so one helper serves any screen type, and a
            // screen lacking one of these fields simply does not get it. OK only hides the popup,
            // and the popup starts hidden.
            GameObject popup = Scenes.Child(parent, "MessagePopup");
            Set(screen, "m_messagePopup", popup);
            Set(screen, "m_messagePopupTitle", Scenes.Child(popup, "Title", typeof(Text)).GetComponent<Text>());
            Set(screen, "m_messagePopupText", Scenes.Child(popup, "Text", typeof(Text)).GetComponent<Text>());
            Scenes.Button(popup, "OkButton", "OK", () => popup.SetActive(false));
            // The cancel button object is stored in m_messagePopupCancelButton. onCancel may be
            // null, in which case cancel only hides the popup.
            Set(screen, "m_messagePopupCancelButton", Scenes.Button(popup, "CancelButton", "CANCEL", () =>
            {
                popup.SetActive(false);
                if (onCancel != null)
                {
                    onCancel();
                }
            }));
            popup.SetActive(false);
        }

        private static void Set(MonoBehaviour screen, string field, object value)
        {
            // Type.GetField with just a name finds public fields, instance or static. A missing
            // field is skipped silently, while a value of the wrong type makes SetValue throw.
            FieldInfo f = screen.GetType().GetField(field);
            if (f != null)
            {
                f.SetValue(screen, value);
            }
        }

        /// <summary>
        /// The toggle joins the group. A non-null onChange runs on each value change with the bool
        /// dropped; a null one leaves the toggle with no listener.
        /// </summary>
        private static Toggle GroupToggle(ToggleGroup group, string name, UnityEngine.Events.UnityAction onChange)
        {
            Toggle toggle = Scenes.Child(group.gameObject, name, typeof(Toggle)).GetComponent<Toggle>();
            toggle.group = group;
            if (onChange != null)
            {
                toggle.onValueChanged.AddListener(b => onChange());
            }
            return toggle;
        }

        private static Slider InfluenceSlider(GameObject panel, UnityEngine.Events.UnityAction onChange)
        {
            // The range is fixed at -10 to 10 in whole steps, so a value of -3 gives three to the
            // USSR side under the sign rule of the offline screen. The listener drops the value,
            // so onChange reads the slider itself. Unlike GroupToggle, onChange is wrapped without
            // a null check, so it must not be null.
            Slider slider = Scenes.Child(panel, "AdditionalInfluence", typeof(Slider)).GetComponent<Slider>();
            slider.minValue = -10;
            slider.maxValue = 10;
            slider.wholeNumbers = true;
            slider.onValueChanged.AddListener(v => onChange());
            return slider;
        }

        private static UIC_FriendsList FriendsList(GameObject panel)
        {
            // The list lives on a child named Friends. It gets its own slot prefab and the
            // transform of its Content child as its container.
            UIC_FriendsList list = Scenes.Child(panel, "Friends", typeof(UIC_FriendsList)).GetComponent<UIC_FriendsList>();
            list.m_friendSlotPrefab = FriendSlotPrefab();
            list.m_contentContainer = Scenes.Child(list.gameObject, "Content").transform;
            return list;
        }

        // The chat panel: text, input line and send button
        public static GameObject ChatPanel(GameObject parent, string name)
        {
            // Popup_Chat sits on the chat object, with its text, input and send button as
            // children, and the panel starts hidden.
            GameObject go = Scenes.Child(parent, name, typeof(Popup_Chat));
            Popup_Chat chat = go.GetComponent<Popup_Chat>();
            chat.m_chatText = Scenes.Child(go, "Text", typeof(Text)).GetComponent<Text>();
            chat.m_chatInput = Scenes.Child(go, "Input", typeof(InputField)).GetComponent<InputField>();
            Scenes.Button(go, "SendButton", "SEND", chat.OnSendPressed);
            go.SetActive(false);
            return go;
        }

        // A game slot prefab: the slot is a button, with a delete button and one info block per side (USA, USSR)
        private static GameObject GameSlotPrefab()
        {
            return EngineHost.BuildAsset(() =>
            {
                // The builder runs inside EngineHost.BuildAsset, and each GameSlotPrefab call
                // passes a new lambda. The slot itself is a button calling OnPressSlot, separate
                // from the delete button's OnPressDelete.
                GameObject prefab = new GameObject("GameSlot", typeof(RectTransform), typeof(Button));
                UIP_GameSlot slot = prefab.AddComponent<UIP_GameSlot>();
                prefab.GetComponent<Button>().onClick.AddListener(slot.OnPressSlot);
                slot.m_deleteButton = Scenes.Child(prefab, "DeleteButton", typeof(Button)).GetComponent<Button>();
                slot.m_deleteButton.onClick.AddListener(slot.OnPressDelete);
                slot.m_deleteButtonObj = slot.m_deleteButton.gameObject;
                // There are two entries: index 0 is built under a USA child, index 1 under USSR.
                slot.m_playerInfoGameObjects = new UIP_GameSlot.PlayerInfoGameObjects[2];
                for (int i = 0; i < 2; ++i)
                {
                    GameObject side = Scenes.Child(prefab, i == 0 ? "USA" : "USSR");
                    // The element is held as object so that FieldInfo.SetValue changes this one
                    // instance, which is then cast back and stored in the array.
                    object info = slot.m_playerInfoGameObjects[i];
                    foreach (FieldInfo f in typeof(UIP_GameSlot.PlayerInfoGameObjects).GetFields())
                    {
                        // A child's name is the field name minus its first two characters; a field
                        // named m_x, for example, looks up a child named x. Every public field
                        // therefore needs at least two characters.
                        string childName = f.Name.Substring(2);
                        // GameObject fields become hidden Image children, and fields of a
                        // Component type get a child carrying that component. Fields of any other
                        // type are left unset.
                        if (f.FieldType == typeof(GameObject))
                        {
                            GameObject child = Scenes.Child(side, childName, typeof(Image));
                            child.SetActive(false);
                            f.SetValue(info, child);
                        }
                        else if (typeof(Component).IsAssignableFrom(f.FieldType))
                        {
                            f.SetValue(info, Scenes.Child(side, childName, f.FieldType).GetComponent(f.FieldType));
                        }
                    }
                    slot.m_playerInfoGameObjects[i] = (UIP_GameSlot.PlayerInfoGameObjects)info;
                }
                Filler.Fill(new System.Collections.Generic.List<GameObject> { prefab });
                return prefab;
            });
        }

        // A friend slot prefab: pressed as a button, dragged onto a seat to invite
        private static GameObject FriendSlotPrefab()
        {
            return EngineHost.BuildAsset(() =>
            {
                // The slot has no children of its own here. UIP_FriendSlot is added after the
                // object is created, and its OnPressSlot is the button's only listener.
                GameObject prefab = new GameObject("FriendSlot", typeof(RectTransform), typeof(Button), typeof(UI_DragSource));
                UIP_FriendSlot slot = prefab.AddComponent<UIP_FriendSlot>();
                prefab.GetComponent<Button>().onClick.AddListener(slot.OnPressSlot);
                Filler.Fill(new System.Collections.Generic.List<GameObject> { prefab });
                return prefab;
            });
        }

        // GameObject.SendMessage: the method of that name on each script of the object
        private static void SendMessage(GameObject go, string method)
        {
            // Unlike ToggleCall, this lookup includes non-public methods and visits every
            // MonoBehaviour on the object. Each one with a parameterless method of that name is
            // called in component order; if none has it, nothing happens.
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(mb, null);
                }
            }
        }
    }
}
