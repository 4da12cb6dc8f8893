// Scene wiring of the offline front-end panels: the main menu's web links, offline game setup, avatar
// select, the profiles side of the friends screen and the saved offline games list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Panels
    {
        /// <summary>
        /// Implements the offline half of the partial hook by handing the panel and scene to
        /// OfflineScreens.Wire. WireOnline in the other half of Panels also has a FriendsList case,
        /// so that scene is wired by both hooks whenever both run.
        /// </summary>
        static partial void WireOffline(GameObject panel, ScreenManager.SceneNameRefs scene)
        {
            OfflineScreens.Wire(panel, scene);
        }

        /// <summary>
        /// Holds the offline helpers UrlButton, Label and Hidden. As a nested class it can still
        /// call the enclosing Panels' private GroupToggle, InfluenceSlider and GameSlotPrefab,
        /// which are defined with the online wiring.
        /// </summary>
        private static class OfflineScreens
        {
            public static void Wire(GameObject panel, ScreenManager.SceneNameRefs scene)
            {
                // Each case takes the screen script already on the panel and fills its fields. A
                // scene with no case here is left untouched by this method.
                switch (scene)
                {
                    case ScreenManager.SceneNameRefs.MainMenu:
                        UrlButton(panel, "WebsiteButton", "WEBSITE", "https://www.boardgamestudio.example");
                        UrlButton(panel, "SupportButton", "SUPPORT", "mailto:support@games-support.example");
                        break;
                    case ScreenManager.SceneNameRefs.OfflineCreateGame:
                        WireOfflineCreateGame(panel, panel.GetComponent<UI_OfflineCreateGame>());
                        break;
                    case ScreenManager.SceneNameRefs.AvatarSelect:
                        WireAvatarSelect(panel, panel.GetComponent<UI_AvatarSelect>());
                        break;
                    case ScreenManager.SceneNameRefs.FriendsList:
                        WireProfiles(panel, panel.GetComponent<UI_FriendsList>());
                        break;
                    case ScreenManager.SceneNameRefs.OfflineResume:
                        WireOfflineResume(panel, panel.GetComponent<UIC_OfflineGameList>());
                        break;
                }
            }

            /// <summary>
            /// Builds a child carrying Image, Button and URLButton, and captions it. The address is
            /// stored on the URLButton, and the click is routed to its GoToURL, so the address
            /// lives as data on the component rather than inside the listener.
            /// </summary>
            private static void UrlButton(GameObject parent, string name, string label, string url)
            {
                GameObject go = Scenes.Child(parent, name, typeof(Image), typeof(Button), typeof(URLButton));
                Label(go, "Text", label);
                URLButton urlButton = go.GetComponent<URLButton>();
                urlButton.URL = url;
                go.GetComponent<Button>().onClick.AddListener(urlButton.GoToURL);
            }

            /// <summary>
            /// Captions a Text child and returns it, so callers can keep a reference for the screen
            /// to rewrite later. Most callers pass an empty string and leave the wording to the
            /// screen.
            /// </summary>
            private static Text Label(GameObject parent, string name, string text)
            {
                Text label = Scenes.Child(parent, name, typeof(Text)).GetComponent<Text>();
                label.text = text;
                return label;
            }

            /// <summary>
            /// Makes an Image child and deactivates it at once. The returned object is stored on a
            /// screen field, such as a lock overlay or a popup, and the screen decides when it
            /// appears.
            /// </summary>
            private static GameObject Hidden(GameObject parent, string name)
            {
                GameObject go = Scenes.Child(parent, name, typeof(Image));
                go.SetActive(false);
                return go;
            }

            // ---- OfflineCreateGame ----

            private static void WireOfflineCreateGame(GameObject panel, UI_OfflineCreateGame screen)
            {
                // Scenario: a button opens the popup of scenario toggles, one of them on
                GameObject gameTypePopup = Hidden(panel, "GameTypePopup");
                // This ToggleGroup on the popup keeps the four scenario toggles exclusive;
                // GroupToggle assigns each toggle to it.
                ToggleGroup scenarios = gameTypePopup.AddComponent<ToggleGroup>();
                screen.m_gameTypePopup = gameTypePopup;
                // Scenes.Button returns the button object, and its child named Text carries the
                // caption. That Text is kept rather than the button, so the screen can write the
                // chosen scenario on it. The button only shows the popup; nothing here hides it
                // again.
                screen.m_GameTypeText = Scenes.Button(panel, "GameTypeButton", string.Empty, () => gameTypePopup.SetActive(true)).transform.Find("Text").GetComponent<Text>();
                screen.m_GameTypePopupText = Label(gameTypePopup, "Title", string.Empty);
                // Every scenario toggle reports to the same argument-less OnGameTypeChanged, so
                // the handler has to read the toggles' isOn to learn the choice. A switch within a
                // group turns one toggle off and another on, so the handler can run twice per
                // choice.
                screen.m_StandardGame = GroupToggle(scenarios, "StandardGame", screen.OnGameTypeChanged);
                screen.m_chineseCivilWar = GroupToggle(scenarios, "ChineseCivilWar", screen.OnGameTypeChanged);
                screen.m_debugLateWar = GroupToggle(scenarios, "LateWar", screen.OnGameTypeChanged);
                screen.m_turnZero = GroupToggle(scenarios, "TurnZero", screen.OnGameTypeChanged);
                // Each lock is an inactive Image nested inside the toggle it covers, like the
                // promo pack and space race locks below.
                screen.m_turnZeroLock = Hidden(screen.m_turnZero.gameObject, "Lock");

                // These option toggles are not in a group, so any combination can be on. They get
                // no listener here, so their state is only what the screen reads from them.
                screen.m_optionalCards = Scenes.Child(panel, "OptionalCards", typeof(Toggle)).GetComponent<Toggle>();
                screen.m_promoPackOne = Scenes.Child(panel, "PromoPackOne", typeof(Toggle)).GetComponent<Toggle>();
                screen.m_promoPackOneLock = Hidden(screen.m_promoPackOne.gameObject, "Lock");
                screen.m_promoPackTwo = Scenes.Child(panel, "PromoPackTwo", typeof(Toggle)).GetComponent<Toggle>();
                screen.m_promoPackTwoLock = Hidden(screen.m_promoPackTwo.gameObject, "Lock");
                screen.m_alternateSpaceRace = Scenes.Child(panel, "AlternateSpaceRace", typeof(Toggle)).GetComponent<Toggle>();
                screen.m_alternateSpaceRaceLock = Hidden(screen.m_alternateSpaceRace.gameObject, "Lock");

                // Sides: the same kind of popup
                GameObject sidesPopup = Hidden(panel, "SidesPopup");
                ToggleGroup sides = sidesPopup.AddComponent<ToggleGroup>();
                screen.m_sidesPopup = sidesPopup;
                screen.m_SidesLabel = Scenes.Button(panel, "SidesButton", string.Empty, () => sidesPopup.SetActive(true)).transform.Find("Text").GetComponent<Text>();
                screen.m_SidesLabelPopup = Label(sidesPopup, "Title", string.Empty);
                // Both side choices call OnChooseSide with no argument, as the scenarios do, so
                // the handler must check m_sidesStandard and m_sidesRandom itself.
                screen.m_sidesStandard = GroupToggle(sides, "ChooseSides", screen.OnChooseSide);
                screen.m_sidesRandom = GroupToggle(sides, "RandomSides", screen.OnChooseSide);

                // Bonus influence: positive for the USA, negative for the USSR
                screen.m_AdditionalInfluence = InfluenceSlider(panel, screen.OnAdditionalInfluenceChanged);
                // Both influence readouts start hidden. Their Text labels are kept so the screen
                // can show the amount on one side or the other.
                screen.m_additionalInfluenceBaseUSA = Hidden(panel, "InfluenceUSA");
                screen.m_AdditionalInfluenceLabelUSA = Label(screen.m_additionalInfluenceBaseUSA, "Text", string.Empty);
                screen.m_additionalInfluenceBaseUSSR = Hidden(panel, "InfluenceUSSR");
                screen.m_AdditionalInfluenceLabelUSSR = Label(screen.m_additionalInfluenceBaseUSSR, "Text", string.Empty);

                // The left and the right player
                WirePlayer(panel, "Player1", screen, false);
                // The bool is bRight: false fills the Player1 fields, true fills the Player2
                // fields.
                WirePlayer(panel, "Player2", screen, true);

                Scenes.Button(panel, "CreateButton", "CREATE", screen.CreateGame);
            }

            private static void WirePlayer(GameObject panel, string name, UI_OfflineCreateGame screen, bool bRight)
            {
                // Every lookup for this player is made under its own child, so the Player1 and
                // Player2 calls build identical but separate sets of nodes.
                GameObject player = Scenes.Child(panel, name);
                Text playerName = Label(player, "Name", string.Empty);
                Avatar_UI avatar = Scenes.Child(player, "Avatar", typeof(Image), typeof(Avatar_UI)).GetComponent<Avatar_UI>();
                // Avatar_UI is handed the Image on its own object, which Scenes.Child was asked to
                // add alongside it.
                avatar.m_image = avatar.GetComponent<Image>();

                // Edits a human player's profile (the code enables it for humans)
                Button avatarButton = Scenes.Button(player, "AvatarButton", "EDIT", () => screen.OnAvatarSelectPressed(bRight)).GetComponent<Button>();
                // Listeners run in the order they were added, so OnAvatarSelectPressed records the
                // side before the AvatarSelect scene is pushed on top. The button starts
                // non-interactable with its caption hidden, until the screen turns them on.
                avatarButton.onClick.AddListener(() => ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.AvatarSelect, "OfflineCreateGame_AvatarSelect"));
                avatarButton.interactable = false;
                GameObject avatarButtonText = avatarButton.transform.Find("Text").gameObject;
                avatarButtonText.SetActive(false);

                // PlayerNodes gathers one player's side badges and player-type icons. It is filled
                // completely before the branch below stores it.
                UI_OfflineCreateGame.PlayerNodes nodes = new UI_OfflineCreateGame.PlayerNodes();
                GameObject side = Scenes.Child(player, "Side");
                // The four side badges are inactive children of Side, left for the screen to show.
                nodes.avatarUS = Hidden(side, "USA");
                nodes.avatarUSSR = Hidden(side, "USSR");
                nodes.avatarBid = Hidden(side, "Bid");
                nodes.avatarRandom = Hidden(side, "Random");
                // Two method groups in a conditional have no common type, so one is cast to
                // UnityAction to give the expression a delegate type. The left player's type
                // button calls OnPlayerLPressed and the right one's calls OnPlayerRPressed; the
                // Human and AI icons are children of that button.
                GameObject type = Scenes.Button(player, "TypeButton", string.Empty, bRight ? (UnityEngine.Events.UnityAction)screen.OnPlayerRPressed : screen.OnPlayerLPressed);
                nodes.playerTypeHuman = Hidden(type, "Human");
                nodes.playerTypeAI_Easy = Hidden(type, "AI_Easy");
                nodes.playerTypeAI_Hard = Hidden(type, "AI_Hard");

                // The same locals go to different screen fields; this branch is the only place the
                // two players' controls are told apart.
                if (bRight)
                {
                    screen.m_Player2Name = playerName;
                    screen.m_Player2Avatar = avatar;
                    screen.m_Player2AvatarButton = avatarButton;
                    screen.m_Player2AvatarButtonText = avatarButtonText;
                    screen.m_player2Nodes = nodes;
                }
                else
                {
                    screen.m_Player1Name = playerName;
                    screen.m_Player1Avatar = avatar;
                    screen.m_Player1AvatarButton = avatarButton;
                    screen.m_Player1AvatarButtonText = avatarButtonText;
                    screen.m_player1Nodes = nodes;
                }
            }

            // ---- AvatarSelect ----

            private static void WireAvatarSelect(GameObject panel, UI_AvatarSelect screen)
            {
                // The name label and its change button sit on the panel. The popup below holds the
                // input field and an OK button that sends OnChangeNamePopupConfirm.
                screen.m_playerName = Label(panel, "PlayerName", string.Empty);
                screen.m_playerNameButton = Scenes.Button(panel, "NameButton", "CHANGE NAME", screen.OnChangeNameButtonPressed);
                GameObject namePopup = Hidden(panel, "NamePopup");
                screen.m_playerNamePopup = namePopup;
                // An InputField shows its text through textComponent, so a Text child is created
                // and assigned to it.
                screen.m_playerNameInput = Scenes.Child(namePopup, "NameInput", typeof(InputField)).GetComponent<InputField>();
                screen.m_playerNameInput.textComponent = Label(screen.m_playerNameInput.gameObject, "Text", string.Empty);
                Scenes.Button(namePopup, "OKButton", "OK", screen.OnChangeNamePopupConfirm);

                GameObject online = Scenes.Child(panel, "OnlineHeader");
                screen.m_localPlayerName = Label(online, "Name", string.Empty);
                screen.m_localPlayerRating = Label(online, "Rating", string.Empty);
                // OnlineHeader, holding the local name and rating labels, is handed to the screen
                // as its single online-only object.
                screen.m_OnlineOnlyObjects = new GameObject[] { online };

                // The side being edited: one of the two main avatars is on
                ToggleGroup sides = Scenes.Child(panel, "MainAvatars", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
                // Both main avatars share the ToggleGroup on MainAvatars, so at most one is on.
                // MainAvatar wires each of them to OnMainAvatarPressed.
                screen.m_mainAvatarUSSR = MainAvatar(sides, "USSR", screen);
                screen.m_mainAvatarUSA = MainAvatar(sides, "USA", screen);

                ScrollRect scrollView = Scenes.Child(panel, "ScrollView", typeof(ScrollRect)).GetComponent<ScrollRect>();
                // A ScrollRect's content must be a RectTransform, hence the cast. The Content
                // child's transform is also handed to the screen as the container for avatar
                // slots.
                scrollView.content = (RectTransform)Scenes.Child(scrollView.gameObject, "Content").transform;
                screen.m_scrollView = scrollView;
                screen.m_contentContainer = scrollView.content;
                // BuildAsset receives the AvatarSlotPrefab method itself, not a built object; the
                // prefab it returns is stored on the screen.
                screen.m_avatarSlotPrefab = EngineHost.BuildAsset(AvatarSlotPrefab);

                // Back keeps the choices, then leaves
                Button back = Scenes.Button(panel, "BackButton", "BACK", screen.OnBack).GetComponent<Button>();
                // This listener is added after OnBack, so OnBack runs first and the scene is
                // popped afterwards.
                back.onClick.AddListener(() => ScreenManager.instance.PopScene("AvatarSelect_Back"));
            }

            /// <summary>
            /// Puts the toggle in the shared group and forwards every value change, on or off, to
            /// OnMainAvatarPressed without the bool. A switch between USSR and USA can therefore
            /// call it once for each toggle.
            /// </summary>
            private static AvatarButton MainAvatar(ToggleGroup group, string name, UI_AvatarSelect screen)
            {
                GameObject go = Scenes.Child(group.gameObject, name, typeof(Image), typeof(Toggle), typeof(AvatarButton));
                AvatarButton button = go.GetComponent<AvatarButton>();
                button.m_avatarButton = go.GetComponent<Toggle>();
                button.m_avatarButton.group = group;
                button.m_avatarButton.onValueChanged.AddListener(on => screen.OnMainAvatarPressed());
                return button;
            }

            // One button of the list: a toggle that tells its AvatarButton when it changes
            private static GameObject AvatarSlotPrefab()
            {
                // All five components are created with the object, so AvatarButton and ToggleCall
                // can be fetched from it right away.
                GameObject prefab = new GameObject("AvatarSlot", typeof(RectTransform), typeof(Image), typeof(Toggle), typeof(AvatarButton), typeof(ToggleCall));
                AvatarButton button = prefab.GetComponent<AvatarButton>();
                button.m_avatarButton = prefab.GetComponent<Toggle>();
                // Both lock images start hidden and are held by the AvatarButton, one per side.
                button.m_lockImageUSSR = Hidden(prefab, "LockUSSR");
                button.m_lockImageUSA = Hidden(prefab, "LockUSA");
                // The toggle is not wired to a closure over this button. ToggleCall keeps the
                // target and method name as fields, and its OnValueChanged, added below, looks up
                // OnClick on m_target each time it fires.
                ToggleCall call = prefab.GetComponent<ToggleCall>();
                call.m_target = button;
                call.m_method = "OnClick";
                button.m_avatarButton.onValueChanged.AddListener(call.OnValueChanged);
                Filler.Fill(new List<GameObject> { prefab });
                return prefab;
            }

            // ---- FriendsList: the offline profiles (the list and popups both modes share are in WireFriendsOnline) ----

            private static void WireProfiles(GameObject panel, UI_FriendsList screen)
            {
                // Create profile (offline) / add friend (online): a name field; OK closes the popup
                // confirmed under the name the screen checks
                RegisterPopup addPopup = Hidden(panel, "AddFriendPopup").AddComponent<RegisterPopup>();
                addPopup.m_popupName = "Add Friend";
                // The add button opens the RegisterPopup. Only its Text is kept, so the screen can
                // set the wording for either mode.
                screen.m_addFriendPopupText = Scenes.Button(panel, "AddFriendButton", string.Empty, addPopup.OpenPopup).transform.Find("Text").GetComponent<Text>();
                InputField name = Scenes.Child(addPopup.gameObject, "UserName", typeof(InputField)).GetComponent<InputField>();
                // The new Text is both the input field's display and m_addFriendUserName, so the
                // screen reads the typed name from the Text the field writes into. Once this is
                // set, WireFriendsOnline skips its own AddFriendPopup for the same screen if it
                // runs afterwards.
                name.textComponent = Label(name.gameObject, "Text", string.Empty);
                screen.m_addFriendUserName = name.textComponent;
                Scenes.Button(addPopup.gameObject, "OkButton", "OK", addPopup.ClosePopupConfirm);
                Scenes.Button(addPopup.gameObject, "CancelButton", "CANCEL", addPopup.ClosePopupCancel);

                // The select and delete profile buttons form the offline-only array, the
                // counterpart of the online-only pair set in WireFriendsOnline.
                screen.m_OfflineOnlyObjects = new GameObject[]
                {
                    Scenes.Button(panel, "SelectProfileButton", "SELECT PROFILE", screen.SaveOfflineProfile),
                    Scenes.Button(panel, "DeleteProfileButton", "DELETE PROFILE", screen.AskToRemoveFriend),
                };
            }

            // ---- OfflineResume ----

            private static void WireOfflineResume(GameObject panel, UIC_OfflineGameList list)
            {
                list.m_scrollRect = Scenes.Child(panel, "ScrollView", typeof(ScrollRect)).GetComponent<ScrollRect>();
                list.m_scrollRect.content = (RectTransform)Scenes.Child(list.m_scrollRect.gameObject, "Content").transform;
                list.m_contentContainer = list.m_scrollRect.content;
                list.m_noGamesMessage = Scenes.Child(panel, "NoGames", typeof(Text));
                // The empty-list message gets fixed wording and starts hidden, left for the list
                // to show.
                list.m_noGamesMessage.GetComponent<Text>().text = "No saved games.";
                list.m_noGamesMessage.SetActive(false);
                // GameSlotPrefab is the shared builder from the online wiring, so saved offline
                // games use the same slot layout as the online lists.
                list.m_gameSlotPrefab = GameSlotPrefab();
            }
        }
    }

    // Stands for a toggle's inspector call of a method without arguments on a script of the same
    // prefab (target and method name are kept as data, so instances call their own script)
    public class ToggleCall : MonoBehaviour
    {
        /// <summary>
        /// These two fields are all the call is made from; both must be set before the toggle first
        /// changes.
        /// </summary>
        public MonoBehaviour m_target;
        public string m_method;

        public void OnValueChanged(bool isOn)
        {
            // The bool is ignored, so the method runs on every change, on and off. The lookup is
            // repeated on each call and finds only a public parameterless instance method;
            // m_method must name one, or Invoke on the null result throws a
            // NullReferenceException.
            m_target.GetType().GetMethod(m_method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null).Invoke(m_target, null);
        }
    }
}
