// The scenes, described as the objects the scripts find by path or singleton and the components the
// scene files would carry; Filler gives every unassigned serialized field its plain object.
// Boot (persistent managers, logo splash), FrontEnd (one panel per ScreenManager.SceneNameRefs),
// Game (the board), and the older one-screen scenes that ScreenTransitions loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Each scene is built by the method Register gives EngineHost for its name. Every builder
    /// makes its roots through Root and ends with Finish, so no component wakes before the scene is
    /// complete.
    /// </summary>
    public static class Scenes
    {
        public const string k_boot = "Boot";
        /// <summary>
        /// Passed as the Logo state's length, with "Done" as the state that follows it.
        /// </summary>
        public const float k_logoLength = 1.0f;

        /// <summary>
        /// Holds the roots made since the last Finish. A builder that left out Finish would keep
        /// its roots inactive, and the next scene's Finish would take them up.
        /// </summary>
        private static List<GameObject> s_roots = new List<GameObject>();

        // The screen scripts on each front-end panel
        private static readonly Dictionary<ScreenManager.SceneNameRefs, Type[]> s_panels = new Dictionary<ScreenManager.SceneNameRefs, Type[]>
        {
            { ScreenManager.SceneNameRefs.MainMenu, new Type[] { typeof(UI_MainMenu) } },
            { ScreenManager.SceneNameRefs.OfflineCreateGame, new Type[] { typeof(UI_OfflineCreateGame) } },
            { ScreenManager.SceneNameRefs.OfflineResume, new Type[] { typeof(UIC_OfflineGameList) } },
            { ScreenManager.SceneNameRefs.AvatarSelect, new Type[] { typeof(UI_AvatarSelect) } },
            { ScreenManager.SceneNameRefs.FriendsList, new Type[] { typeof(UI_FriendsList) } },
            { ScreenManager.SceneNameRefs.Login, new Type[] { typeof(UI_Login) } },
            { ScreenManager.SceneNameRefs.ConnectingScreen, new Type[0] },
            { ScreenManager.SceneNameRefs.OnlineLobby, new Type[] { typeof(UI_OnlineLobby) } },
            { ScreenManager.SceneNameRefs.OnlineCreateGame, new Type[] { typeof(UI_OnlineCreateGame) } },
            { ScreenManager.SceneNameRefs.OnlineFindGame, new Type[] { typeof(UI_OnlineFindGame) } },
            { ScreenManager.SceneNameRefs.ViewAndJoinGame, new Type[] { typeof(UI_OnlineJoinViewGame) } },
            { ScreenManager.SceneNameRefs.QuickMatch, new Type[] { typeof(UI_QuickMatch) } },
            { ScreenManager.SceneNameRefs.Settings, new Type[] { typeof(UI_SettingsMenu) } },
            { ScreenManager.SceneNameRefs.Achievements, new Type[0] },
            { ScreenManager.SceneNameRefs.CardGallery, new Type[] { typeof(UI_CardGallery) } },
            { ScreenManager.SceneNameRefs.Credits, new Type[] { typeof(UI_Credits) } },
            { ScreenManager.SceneNameRefs.Rulebook, new Type[] { typeof(UI_Rulebook) } },
            { ScreenManager.SceneNameRefs.Store, new Type[] { typeof(UI_InAppPurchaseMenu) } },
        };

        // Buttons the panels' scene wiring gives for going on to other panels
        private static readonly Dictionary<ScreenManager.SceneNameRefs, ScreenManager.SceneNameRefs[]> s_links = new Dictionary<ScreenManager.SceneNameRefs, ScreenManager.SceneNameRefs[]>
        {
            { ScreenManager.SceneNameRefs.MainMenu, new ScreenManager.SceneNameRefs[] {
                ScreenManager.SceneNameRefs.OfflineCreateGame, ScreenManager.SceneNameRefs.OfflineResume, ScreenManager.SceneNameRefs.Login,
                ScreenManager.SceneNameRefs.FriendsList, ScreenManager.SceneNameRefs.AvatarSelect, ScreenManager.SceneNameRefs.Settings,
                ScreenManager.SceneNameRefs.CardGallery, ScreenManager.SceneNameRefs.Credits, ScreenManager.SceneNameRefs.Rulebook,
                ScreenManager.SceneNameRefs.Store } },
            { ScreenManager.SceneNameRefs.OfflineCreateGame, new ScreenManager.SceneNameRefs[] { ScreenManager.SceneNameRefs.AvatarSelect } },
            { ScreenManager.SceneNameRefs.OnlineLobby, new ScreenManager.SceneNameRefs[] {
                ScreenManager.SceneNameRefs.OnlineCreateGame, ScreenManager.SceneNameRefs.OnlineFindGame, ScreenManager.SceneNameRefs.QuickMatch,
                ScreenManager.SceneNameRefs.FriendsList, ScreenManager.SceneNameRefs.AvatarSelect } },
        };

        // ScreenTransitions' one-screen scenes and the panel each shows
        private static readonly Dictionary<string, ScreenManager.SceneNameRefs> s_legacyScenes = new Dictionary<string, ScreenManager.SceneNameRefs>
        {
            { "StartScreen", ScreenManager.SceneNameRefs.MainMenu },
            { "LoginScreen", ScreenManager.SceneNameRefs.Login },
            { "MainMenuScreen", ScreenManager.SceneNameRefs.MainMenu },
            { "OfflineGameListScreen", ScreenManager.SceneNameRefs.OfflineResume },
            { "OfflineCreateGameScreen", ScreenManager.SceneNameRefs.OfflineCreateGame },
            { "OnlineLobbyScreen", ScreenManager.SceneNameRefs.OnlineLobby },
            { "OnlineGameList", ScreenManager.SceneNameRefs.OnlineLobby },
            { "OnlineCreateGame", ScreenManager.SceneNameRefs.OnlineCreateGame },
            { "OnlineFindGame", ScreenManager.SceneNameRefs.OnlineFindGame },
        };

        /// <summary>
        /// Field names in Filler's prefab table are paired with the components their objects get.
        /// Each scene name is then paired with the builder that EngineHost runs for it.
        /// </summary>
        public static void Register()
        {
            Filler.s_prefabComponents["m_avatarSlotPrefab"] = typeof(AvatarButton);
            Filler.s_prefabComponents["m_friendSlotPrefab"] = typeof(UIP_FriendSlot);
            Filler.s_prefabComponents["m_gameSlotPrefab"] = typeof(UIP_GameSlot);
            Filler.s_prefabComponents["m_InfoPanelContentItemPrefab"] = typeof(UIP_InAppPurchaseContentItem);
            Filler.s_prefabComponents["m_Prefab_LogItem"] = typeof(GameLogItem);
            EngineHost.RegisterScene(k_boot, BuildBoot);
            EngineHost.RegisterScene(ScreenManager.k_frontEndScene, BuildFrontEnd);
            EngineHost.RegisterScene(ScreenManager.k_gameScene, GameBoard.Build);
            foreach (KeyValuePair<string, ScreenManager.SceneNameRefs> legacy in s_legacyScenes)
            {
                // Copied per iteration, so each lambda keeps its own pair: loading "LoginScreen"
                // builds the Login panel, and "OnlineGameList" builds OnlineLobby.
                string name = legacy.Key;
                ScreenManager.SceneNameRefs panel = legacy.Value;
                EngineHost.RegisterScene(name, () => BuildLegacyScene(name, panel));
            }
            GameBoard.RegisterResources();
        }

        // ---- building blocks ----

        // A root, inactive until the scene is finished (fields are set before Awake, as in Unity)
        public static GameObject Root(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Made inactive before any component is added, because AddComponent on an active
            // object would wake the component at once.
            go.SetActive(false);
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            s_roots.Add(go);
            return go;
        }

        /// <summary>
        /// Children are not added to s_roots; they wake together with their root when Finish
        /// activates it.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // With worldPositionStays false the child keeps its local layout under the parent.
            go.transform.SetParent(parent.transform, false);
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        /// <summary>
        /// The Text child carries the label. onClick gets a listener added to it, so further
        /// AddListener calls on the same button add more handlers rather than replace this one.
        /// </summary>
        public static GameObject Button(GameObject parent, string name, string label, UnityEngine.Events.UnityAction onClick)
        {
            GameObject go = Child(parent, name, typeof(Image), typeof(Button));
            Child(go, "Text", typeof(Text)).GetComponent<Text>().text = label;
            go.GetComponent<Button>().onClick.AddListener(onClick);
            return go;
        }

        // Fills the new roots' fields, then wakes them in creation order
        public static void Finish()
        {
            // Copied and cleared before filling, so any root made through Root during Fill or an
            // Awake goes into a fresh list and waits for the next Finish.
            List<GameObject> roots = new List<GameObject>(s_roots);
            s_roots.Clear();
            Filler.Fill(roots);
            foreach (GameObject root in roots)
            {
                // Roots wake in the order they were made: in Boot, FirstStartup wakes before
                // Network, and Network before ScreenManager.
                root.SetActive(true);
            }
        }

        // ---- Boot ----

        private static void BuildBoot()
        {
            Root("FirstStartup", typeof(FirstStartup));
            Root("ThirdPartyInit", typeof(ThirdPartyInit));
            Root("Network", typeof(Network));
            Root("ScreenTransitions", typeof(ScreenTransitions));
            // These managers share one object, so each can reach the others by GetComponent on it.
            Root("ScreenManager", typeof(ScreenManager), typeof(ProfileManager), typeof(AvatarManager), typeof(AchievementManagerWrapper));
            Root("InAppPurchase Manager", typeof(InAppPurchaseWrapper));
            GameObject splash = Root("LoadLevelSplashScreen", typeof(LoadLevelSplashScreen));
            LoadLevelSplashScreen loadLevelSplashScreen = splash.GetComponent<LoadLevelSplashScreen>();
            // Assigned here, so Filler leaves the loading screen and its progress bar as built.
            loadLevelSplashScreen.m_loadingScreen = Child(splash, "LoadingScreen", typeof(Image));
            loadLevelSplashScreen.m_progressBar = Child(loadLevelSplashScreen.m_loadingScreen, "ProgressBar", typeof(Slider)).GetComponent<Slider>();

            // The logo's animation clip ends with the event that calls SetAnimationComplete
            GameObject logo = Root("LogoSplash", typeof(LogoSplashScreen), typeof(Animator));
            Child(logo, "Logo", typeof(Image));
            Animator animator = logo.GetComponent<Animator>();
            animator.AddState("Logo", k_logoLength, "Done");
            animator.AddState("Done", 0.0f, null);
            AnimationEventAtEnd animationEvent = ScriptableObject.CreateInstance<AnimationEventAtEnd>();
            // GetMethod with no parameter types finds only a public method that takes no
            // arguments. A null name throws rather than matching nothing.
            animationEvent.m_function = "SetAnimationComplete";
            // Attached to the Logo state, so SetAnimationComplete fires when Logo is left.
            animator.AddStateBehaviour("Logo", animationEvent);

            Finish();
        }

        // ---- FrontEnd ----

        private static void BuildFrontEnd()
        {
            // The EventSystem is made first, so it wakes before the panels' scripts.
            Root("EventSystem", typeof(EventSystem));
            GameObject frontEnd = Root(ScreenManager.k_frontEndScene, typeof(Canvas));
            foreach (KeyValuePair<ScreenManager.SceneNameRefs, Type[]> panel in s_panels)
            {
                // Settings lies inactive in the scene: it wakes when first entered and starts after that OnEnterMenu
                BuildPanel(frontEnd, panel.Key, panel.Value, true).SetActive(panel.Key != ScreenManager.SceneNameRefs.Settings);
            }
            // The popup is wired while its root is still inactive and is then turned off, so its
            // components wait to wake until it is first shown.
            GameObject profilePopup = Child(frontEnd, "ProfilePopup", typeof(UIP_ProfilePopup));
            Panels.WireProfilePopup(profilePopup);
            profilePopup.SetActive(false);

            // The animated menus: Closed <-> Open on the "IsOpen" parameter
            GameObject menus = Child(frontEnd, "Menus", typeof(MenuManager));
            foreach (string name in new string[] { "MenuA", "MenuB" })
            {
                // Every menu gets the same two states and transitions. Only the name tells MenuA
                // and MenuB apart.
                GameObject menu = Child(menus, name, typeof(Animator), typeof(CanvasGroup), typeof(Menu));
                Animator animator = menu.GetComponent<Animator>();
                animator.AddState("Closed", 0.0f, null);
                animator.AddState("Open", 0.0f, null);
                animator.AddTransition("Closed", "IsOpen", true, "Open");
                animator.AddTransition("Open", "IsOpen", false, "Closed");
            }
            // The lookup depends on the name "MenuA" used in the loop above. It is set before
            // Finish, so it is in place before any menu component wakes.
            menus.GetComponent<MenuManager>().CurrentMenu = menus.transform.Find("MenuA").GetComponent<Menu>();
            Finish();
        }

        /// <summary>
        /// bNavigation is false for legacy scenes, which then get neither link buttons nor a back
        /// button. Their screen scripts, title and wiring are still added.
        /// </summary>
        private static GameObject BuildPanel(GameObject parent, ScreenManager.SceneNameRefs scene, Type[] screens, bool bNavigation)
        {
            // Named after the enum value, such as "MainMenu", which also becomes the title and the
            // first part of each transition name.
            GameObject panel = Child(parent, scene.ToString());
            foreach (Type t in screens)
            {
                // ConnectingScreen and Achievements list no scripts, so their panels show only a
                // title and whatever buttons are added below.
                panel.AddComponent(t);
            }
            Child(panel, "Title", typeof(Text)).GetComponent<Text>().text = scene.ToString();

            if (scene == ScreenManager.SceneNameRefs.MainMenu)
            {
                // Depends on s_panels listing UI_MainMenu for MainMenu, on the front-end path and
                // the legacy path alike; without it mainMenu is null here. A legacy MainMenu panel
                // still gets the quit button, since this comes before the bNavigation return.
                UI_MainMenu mainMenu = panel.GetComponent<UI_MainMenu>();
                mainMenu.m_versionText = Child(panel, "Version", typeof(Text), typeof(AutoType)).GetComponent<Text>();
                mainMenu.m_QuitGameButton = Button(panel, "QuitButton", "QUIT", mainMenu.OnExitButtonPress);
            }
            // The panel's own wiring runs before the navigation buttons, so a BackButton it adds
            // is found by the check below.
            Panels.Wire(panel, scene);
            if (!bNavigation)
            {
                return panel;
            }
            ScreenManager.SceneNameRefs[] links;
            if (s_links.TryGetValue(scene, out links))
            {
                foreach (ScreenManager.SceneNameRefs link in links)
                {
                    ScreenManager.SceneNameRefs target = link;
                    // Each link copies target and uses it in its transition name: the Login button
                    // on MainMenu pushes Login with "MainMenu_Login".
                    Button(panel, target + "Button", target.ToString(), () => ScreenManager.instance.PushScene(target, scene + "_" + target));
                }
            }
            // A panel whose wiring has its own back button (more calls before leaving) keeps it
            if (scene != ScreenManager.SceneNameRefs.MainMenu && panel.transform.Find("BackButton") == null)
            {
                // A Login panel's generated back button pops with "Login_Back". MainMenu never
                // gets one.
                Button(panel, "BackButton", "BACK", () => ScreenManager.instance.PopScene(scene + "_Back"));
            }
            return panel;
        }

        // A scene of one screen, shown at once
        private static void BuildLegacyScene(string name, ScreenManager.SceneNameRefs scene)
        {
            GameObject root = Root(name, typeof(Canvas));
            // s_panels[scene] throws if a legacy entry names a panel that s_panels lacks. The
            // panel is shown at once, whereas the front end builds Settings inactive.
            BuildPanel(root, scene, s_panels[scene], false).SetActive(true);
            Finish();
        }
    }

    // Stands for an animation event at the end of a state's clip: sends the function to the
    // animator's object when the state is left
    public class AnimationEventAtEnd : StateMachineBehaviour
    {
        public string m_function;

        /// <summary>
        /// The method is called on every MonoBehaviour of the animator's object that has it, so two
        /// scripts that both define it are both called. A script without it is skipped, and an
        /// exception from the call comes back wrapped in a TargetInvocationException.
        /// </summary>
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            foreach (MonoBehaviour mb in animator.gameObject.GetComponents<MonoBehaviour>())
            {
                System.Reflection.MethodInfo method = mb.GetType().GetMethod(m_function, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(mb, null);
                }
            }
        }
    }
}
