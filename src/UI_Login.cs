/*
 * Runs the login screen: fills the email, password and remember-password fields from PlayerPrefs
 * when the menu opens, saves them back when it closes, and hands valid credentials to Network
 * before pushing the connecting screen. Submission happens from the login button, or automatically
 * on entry when a network session was paused and the password is remembered. Empty fields instead
 * raise the connection popup with a message. Update adds Tab and Shift+Tab focus movement between
 * input fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;

public class UI_Login : MonoBehaviour
{
    public InputField m_emailPrompt;
    public InputField m_passwordPrompt;
    public Toggle m_rememberPasswordCheckBox;
    public GameObject m_connectionPopup;
    public GameObject m_connectionPopupBackButton;
    public Text m_connectionPopupMessage;

    /// <summary>
    /// Cached in Start; Update reads the current selection from it.
    /// </summary>
    EventSystem m_system;

    // Use this for initialization
    void Start()
    {
        m_system = EventSystem.current;

        if (m_connectionPopup != null)
        {
            m_connectionPopup.SetActive(false);
        }

        if (m_connectionPopupBackButton != null)
        {
            m_connectionPopupBackButton.SetActive(false);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // With nothing selected there is no starting point to navigate from.
            if (m_system.currentSelectedGameObject == null)
            {
                return;
            }

            // If we are pressing shift, go backwards in the selector.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                // Movement follows the Selectable's up neighbour, and only a target with an
                // InputField is activated, through a synthetic pointer click so it takes focus.
                var selectable = m_system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                if (selectable != null)
                {
                    var input = selectable.GetComponent<InputField>();
                    if (input != null)
                    {
                        input.OnPointerClick(new PointerEventData(m_system));
                    }
                }
                return;
            }

            // Else we want to go forwards
            var selectableDown = m_system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            if (selectableDown != null)
            {
                var inputField = selectableDown.GetComponent<InputField>();

                if (inputField != null)
                {
                    inputField.OnPointerClick(new PointerEventData(m_system));
                }
            }
        }
    }

    // Button Callbacks
    public void OnEnterMenu()
    {
        RetreiveSettings();

        if (m_connectionPopup != null)
        {
            m_connectionPopup.SetActive(false);
        }

        if(m_connectionPopupBackButton != null)
        {
            m_connectionPopupBackButton.SetActive(false);
        }

        // RetreiveSettings has just restored the checkbox, so this auto-login uses the saved
        // choice; the flag is cleared afterwards so re-entering the menu does not submit again.
        if (m_rememberPasswordCheckBox.isOn && Network.m_bPausedDuringNetworkSession)
        {
            Submit();
        }

        Network.m_bPausedDuringNetworkSession = false;
    }

    public void OnExitMenu(bool bUnderPopup)
    {
        StoreSettings();
        
        if (m_connectionPopup != null)
        {
            m_connectionPopup.SetActive(false);
        }

        if (m_connectionPopupBackButton != null)
        {
            m_connectionPopupBackButton.SetActive(false);
        }
    }

    public void OnClickLoginButton()
    {
        Submit();
    }

    public void OnClickForgotPasswordButton()
    {

        string startUrl = "http://accounts.games-support.example/reset_password.php?lang=";
        // The loaded language name is appended as the lang query value.
        string fullURL = startUrl + LanguageManager.Instance.LoadedLanguage;
        Application.OpenURL(fullURL);
    }

    // Private functions that handle putting the stored login values in the appropriate places and usage
    void RetreiveSettings()
    {
        bool bRememberPassword = (PlayerPrefs.GetInt("Login_RememberPassword", 0) != 0);
        m_rememberPasswordCheckBox.isOn = bRememberPassword;
        m_emailPrompt.text = PlayerPrefs.GetString("Login_LastUsername", string.Empty);
        m_passwordPrompt.text = (bRememberPassword) ?
            PlayerPrefs.GetString("Login_LastPassword", string.Empty) :
            string.Empty;
    }

    void StoreSettings()
    {
        PlayerPrefs.SetString("Login_LastUsername", m_emailPrompt.text);
        // Leaving remember-password unchecked overwrites any saved password with an empty string.
        PlayerPrefs.SetString("Login_LastPassword", (m_rememberPasswordCheckBox.isOn) ? m_passwordPrompt.text : string.Empty);
        PlayerPrefs.SetInt("Login_RememberPassword", (m_rememberPasswordCheckBox.isOn) ? 1 : 0);
    }

    void Submit()
    {
        if (ValidatedAccountInput())
        {
            Network.SetLogin(m_emailPrompt.text, m_passwordPrompt.text);
            ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.ConnectingScreen, "Login_Connecting");
        }
    }

    bool ValidatedAccountInput()
    {
        // Only emptiness is checked, and the email is tested first, so a single message is shown
        // at a time.
        if (string.IsNullOrEmpty(m_emailPrompt.text))
        {
            m_connectionPopupMessage.text = "Please enter a valid e-mail address.";
            m_connectionPopup.SetActive(true);
            m_connectionPopupBackButton.SetActive(true);
            return false;
        }
        else if(string.IsNullOrEmpty(m_passwordPrompt.text))
        {
            m_connectionPopupMessage.text = "Please enter a password.";
            m_connectionPopup.SetActive(true);
            m_connectionPopupBackButton.SetActive(true);
            return false;
        }

        return true;
    }
}
