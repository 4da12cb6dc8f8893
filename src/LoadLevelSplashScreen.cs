/*
 * The loading screen between scenes. LoadLevel shows it, loads a scene (at start only once
 * TriggerSceneActivation says the logo animation is over) and calls back once the scene's objects
 * have started. The load then runs through stages: 0 scene loaded, 1 game started, 2 game data
 * loaded (the game marks it from its load events, with SetProgressDisplay before). The screen hides
 * when the last stage is marked; IsLoadSequenceComplete tells the game it may go on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLevelSplashScreen : MonoBehaviour
{
    public const int k_finalLoadStage = 2;

    public static LoadLevelSplashScreen instance;

    public GameObject m_loadingScreen;
    public Slider m_progressBar;

    private int m_loadStage = k_finalLoadStage;
    private bool m_bWaitingForActivation;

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
        // The front end loads behind the logo and comes up at the end of its animation
        ScreenManager.instance.GoToFrontEndScreens(false, 0, true);
    }

    public void LoadLevel(string sceneName, bool bShowLoadingScreen, int progressStage, bool bWaitForActivation, Action onLoaded)
    {
        m_loadStage = -1;
        m_bWaitingForActivation = bWaitForActivation;
        if (m_loadingScreen != null)
        {
            m_loadingScreen.SetActive(bShowLoadingScreen);
        }
        SetProgressDisplay(0.0f, progressStage);
        StartCoroutine(LoadSequence(sceneName, onLoaded));
    }

    IEnumerator LoadSequence(string sceneName, Action onLoaded)
    {
        while (m_bWaitingForActivation)
        {
            yield return null;
        }
        SceneManager.LoadScene(sceneName);

        // The scene is built at the end of the frame; its objects have started by the next one
        yield return null;

        onLoaded();
    }

    public void TriggerSceneActivation()
    {
        m_bWaitingForActivation = false;
    }

    public bool IsLoadSequenceComplete()
    {
        return m_loadStage >= k_finalLoadStage;
    }

    public void MarkLoadComplete(int stage)
    {
        if (stage > m_loadStage)
        {
            m_loadStage = stage;
        }
        if (IsLoadSequenceComplete() && m_loadingScreen != null)
        {
            m_loadingScreen.SetActive(false);
        }
    }

    // stage: TwilightLib.ELoadProgressStages; there is one bar for all of them
    public void SetProgressDisplay(float progress, int stage)
    {
        if (m_progressBar != null)
        {
            m_progressBar.value = progress / (float)TwilightLib.EInitLoadSteps.TOTAL_CHECKS;
        }
    }
}
