/*
 * Sets up the main menu: hides the FAQ button, shows the bundle version through the AutoType
 * component on the version text, quits on the exit button, and reports entering and leaving the
 * cross-promo screen to AnalyticsManager.
 */
using UnityEngine;
using UnityEngine.UI;
using RentaBex.CrossPromo.Plugin.Manager;

public class UI_MainMenu : MonoBehaviour
{
    public GameObject m_QuitGameButton;
    public GameObject m_FaqButton;
    public Text m_versionText;

    // Use this for initialization
    void Start()
    {
        if(m_FaqButton != null)
        {
            m_FaqButton.SetActive(false);
        }

        if (m_versionText != null)
        {
            m_versionText.enabled = true;
            m_versionText.text = WindowsBundleVersionBindings.BundleVersion;
			// The version text object must carry an AutoType component, which receives the same
			// version string.
			m_versionText.GetComponent<AutoType>().SetMessage(m_versionText.text);
        }
    }

    // Button Callbacks
    public void OnExitButtonPress()
    {
        Application.Quit();
    }


    // SWF UI System
    public void OnFaqPressed()
    {
    }

    public void OnMoreGamesEnter()
    {
        AnalyticsManager.instance.SetCurrentScreen("cross_promo", "MainMenu_CrossPromo", null);
    }

    public void OnMoreGamesExit()
    {
        AnalyticsManager.instance.SetCurrentScreen("MainMenu", "CrossPromo_Back", null);
    }
}
