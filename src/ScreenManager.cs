/*
 * Navigation between the front-end screens and the game. The front end is one scene whose root
 * "FrontEnd" holds one panel per SceneNameRefs value, named after it. The panels active in the
 * scene start with it, then are hidden until entered. They form a stack: PushScene opens a panel over the current
 * one, PopScene goes back, and GoToScene replaces the whole stack. The screen scripts on a panel are told through OnEnterMenu()
 * and OnExitMenu(bool bUnderPopup). LoadIntoGameScreen loads the game scene and starts the game;
 * GoToFrontEndScreens loads the front end again and opens s_onStartScreen. Lives on the persistent
 * root "/ScreenManager".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using RentaBex.CrossPromo.Plugin.Manager;

public class ScreenManager : MonoBehaviour
{
    public enum SceneNameRefs
    {
        MainMenu,
        OfflineCreateGame,
        OfflineResume,
        AvatarSelect,
        FriendsList,
        Login,
        ConnectingScreen,
        OnlineLobby,
        OnlineCreateGame,
        OnlineFindGame,
        ViewAndJoinGame,
        QuickMatch,
        Settings,
        Achievements,
        CardGallery,
        Credits,
        Rulebook,
        Store,
    }

    public const string k_frontEndScene = "FrontEnd";
    public const string k_gameScene = "Game";

    public static ScreenManager instance;

    // The screen GoToFrontEndScreens opens (over the main menu)
    public static SceneNameRefs s_onStartScreen = SceneNameRefs.MainMenu;

    private List<SceneNameRefs> m_sceneStack = new List<SceneNameRefs>();
    private Network m_network;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        m_network = Network.m_Network;
        if (m_network != null)
        {
            m_network.AddNetworkEventHandler(NetworkEventCallback);
        }
    }

    void OnDestroy()
    {
        if (m_network != null)
        {
            m_network.RemoveNetworkEventHandler(NetworkEventCallback);
            m_network = null;
        }
    }

    private SceneNameRefs GetCurrentScene()
    {
        return m_sceneStack[m_sceneStack.Count - 1];
    }

    public void PushScene(SceneNameRefs scene, string navigationAction)
    {
        if (m_sceneStack.Count > 0)
        {
            ExitPanel(GetCurrentScene(), true);
        }
        m_sceneStack.Add(scene);
        EnterPanel(scene, navigationAction);
    }

    public void PopScene(string navigationAction)
    {
        if (m_sceneStack.Count < 2)
        {
            return;
        }
        ExitPanel(GetCurrentScene(), false);
        m_sceneStack.RemoveAt(m_sceneStack.Count - 1);
        EnterPanel(GetCurrentScene(), navigationAction);
    }

    public void GoToScene(SceneNameRefs scene, string navigationAction)
    {
        ClearStack();
        m_sceneStack.Add(scene);
        EnterPanel(scene, navigationAction);
    }

    public void GoToFrontEndScreens(bool bShowLoadingScreen)
    {
        GoToFrontEndScreens(bShowLoadingScreen, 0, false);
    }

    // bWaitForActivation: the front end comes up only when LoadLevelSplashScreen.TriggerSceneActivation
    // is called (at start, by the end of the logo animation)
    public void GoToFrontEndScreens(bool bShowLoadingScreen, int loadStage, bool bWaitForActivation)
    {
        ClearStack();
        LoadLevelSplashScreen.instance.LoadLevel(k_frontEndScene, bShowLoadingScreen, loadStage, bWaitForActivation, OnFrontEndLoaded);
    }

    public void LoadIntoGameScreen()
    {
        ClearStack();
        LoadLevelSplashScreen.instance.LoadLevel(k_gameScene, true, (int)TwilightLib.ELoadProgressStages.INITIAL_LOAD, false, OnGameSceneLoaded);
    }

    private void OnFrontEndLoaded()
    {
        LoadLevelSplashScreen.instance.MarkLoadComplete(LoadLevelSplashScreen.k_finalLoadStage);

        // The panels active in the scene have woken and started with it; each shows when entered
        foreach (SceneNameRefs scene in Enum.GetValues(typeof(SceneNameRefs)))
        {
            GameObject panel = FindPanel(scene);
            if (panel != null)
            {
                panel.SetActive(false);
            }
        }

        GoToScene(SceneNameRefs.MainMenu, "FrontEnd_Start");
        if (s_onStartScreen != SceneNameRefs.MainMenu)
        {
            PushScene(s_onStartScreen, "FrontEnd_Start");
        }
    }

    private void OnGameSceneLoaded()
    {
        // The game's own load events complete the sequence (MarkLoadComplete(2))
        LoadLevelSplashScreen.instance.MarkLoadComplete(0);
        GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>().Initialize();
        LoadLevelSplashScreen.instance.MarkLoadComplete(1);
    }

    private void ClearStack()
    {
        if (m_sceneStack.Count > 0)
        {
            ExitPanel(GetCurrentScene(), false);
        }
        for (int i = 0; i < m_sceneStack.Count; ++i)
        {
            GameObject panel = FindPanel(m_sceneStack[i]);
            if (panel != null)
            {
                panel.SetActive(false);
            }
        }
        m_sceneStack.Clear();
    }

    private void EnterPanel(SceneNameRefs scene, string navigationAction)
    {
        AnalyticsManager.instance.SetCurrentScreen(scene.ToString(), navigationAction, null);

        GameObject panel = FindPanel(scene);
        if (panel == null)
        {
            Debug.LogWarning("ScreenManager: no panel for " + scene);
            return;
        }
        panel.SetActive(true);
        SendToScreens(panel, "OnEnterMenu", new Type[0], new object[0]);
    }

    // A panel under a pushed one is hidden; its screens hear bUnderPopup = true
    private void ExitPanel(SceneNameRefs scene, bool bUnderPopup)
    {
        GameObject panel = FindPanel(scene);
        if (panel == null)
        {
            return;
        }
        SendToScreens(panel, "OnExitMenu", new Type[] { typeof(bool) }, new object[] { bUnderPopup });
        panel.SetActive(false);
    }

    private GameObject FindPanel(SceneNameRefs scene)
    {
        GameObject frontEnd = GameObject.Find("/" + k_frontEndScene);
        if (frontEnd == null)
        {
            return null;
        }
        Transform panel = frontEnd.transform.Find(scene.ToString());
        return (panel != null) ? panel.gameObject : null;
    }

    // The screen scripts share no base class: each one on the panel object that has the method gets it
    private void SendToScreens(GameObject panel, string method, Type[] argTypes, object[] args)
    {
        foreach (MonoBehaviour screen in panel.GetComponents<MonoBehaviour>())
        {
            MethodInfo info = screen.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, argTypes, null);
            if (info == null)
            {
                continue;
            }
            try
            {
                info.Invoke(screen, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    // The connecting screen waits for the login's answer
    private void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
    {
        if (m_sceneStack.Count == 0 || GetCurrentScene() != SceneNameRefs.ConnectingScreen)
        {
            return;
        }
        if (eventType == NetworkEvent.EventType.Event_Connected)
        {
            GoToScene(SceneNameRefs.OnlineLobby, "Connecting_LoggedIn");
        }
        else if (eventType == NetworkEvent.EventType.Event_LoginFailed)
        {
            PopScene("Connecting_LoginFailed");
        }
    }
}
