/*
 * Drives a settings menu. OnEnterMenu loads stored PlayerPrefs values into toggles and sliders,
 * refreshes the summary labels, and disables collector options whose purchasable content is
 * locked. OnExitMenu writes the toggle states back and reports each changed value to the analytics
 * manager. Each On*Changed handler rewrites a setting's label from the toggle that is on and hides
 * that setting's popup once exactly one toggle is selected. Resolution changes run through a chain
 * of popups reported to Notified: picking a size opens a confirm popup, confirming applies it and
 * starts a 15-second countdown, and the countdown's confirm keeps the size while its cancel
 * restores the old one. OnEnterMenu must run before the other handlers because it fetches the
 * analytics manager they call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


// A class for the settings menu logic
public class UI_SettingsMenu : MonoBehaviour, INotifyParentMenu 
{

    // -----------------------------------
    // public vars
    // -----------------------------------

    // screen resolution variables
    public UIC_ScreenResolutionList m_screenResolutionList;
    // conform / list popups
    public RegisterPopup            m_resolutionListPopup;
    /// <summary>
    /// Opened by HandleResolutionSelection once a size different from the current one is picked;
    /// its confirm result is handled in Notified under the name "Confirm Resolution".
    /// </summary>
    public RegisterPopup            m_resolutionConfirmPopup;
    // conform text
    public Text             m_resolutionConfirmPopupText;

    // the window title text
    public Text             m_resoultionTitleText;
    public Text             m_resoultionPopupTitleText;

    public Text             m_animationSpeedPopupTitleText;
    public Text             m_audioBlockPopupTitleText;
    public Text             m_announcementsPopupTitleText;
    public Text             m_cardTypePopupTitleText;
    public Text             m_mapTypePopupTitleText; 

    // countdown popups
    public RegisterPopup    m_resolutionCountdownPopup;
    public Text             m_resolutionCountdownPopupText;
    /// <summary>
    /// Receives the whole seconds left, rewritten every frame by ResolutionCountdownTimerHandler.
    /// </summary>
    public Text             m_resolutionCountdownPopupTextCount;

    // windowed toggle
    public Toggle m_windowedScreenToggle;

    /// <summary>
    /// Stored in PlayerPrefs as 2 for none, 0 for auto and 1 for pause; OnEnterMenu turns on the
    /// one toggle matching the stored code.
    /// </summary>
    public Toggle m_announcementsNone;
    public Toggle m_announcementsAuto;
    public Toggle m_announcementsPause;

    public Toggle m_animSpeedSlow;
    public Toggle m_animSpeedMed;
    public Toggle m_animSpeedFast;

    public Toggle m_audioBlocksAll;
    public Toggle m_audioBlocksClassic;
    public Toggle m_audioBlocksTurnZero;

    public Toggle m_toggleShowHelp;

    public AudioSettingsHandler m_audioSettingsHandler;
    public Slider m_musicVolumeSlider;
    public Slider m_effectsVolumeSlider;
    public Slider m_ambianceVolumeSlider;

    public Text m_AnnouncementsText;
    public GameObject m_AnnouncementsPopup;

    public Text m_AnimationSpeedText;
    public GameObject m_AnimationSpeedPopup;

    public Text m_AudioBlockText;
    public GameObject m_AudioBlockPopup;

    /// <summary>
    /// Played once when a new resolution is confirmed, just before it is applied.
    /// </summary>
    public AudioSource m_screenResolutionSelect;

    public Text m_cardTypeText;
    public Text m_cardTypeCollectorsText;
    public GameObject m_cardTypePopup;
    public Toggle m_cardTypeStandard;
    public Toggle m_cardTypeCollectors;
    /// <summary>
    /// Shown only while the collector card art content is reported as locked; the map collector
    /// option has no matching lock object.
    /// </summary>
    public GameObject m_cardTypeCollectors_Lock;

    public Text m_mapTypeText;
    public Text m_mapTypeCollectorsText;
    public GameObject m_mapTypePopup;
    public Toggle m_mapTypeStandard;
    public Toggle m_mapTypeCollectors;

    public GameObject[] m_ButtonsToDisableOnMobile;

    // -----------------------------------
    private Coroutine m_countdownCoroutine;
    /// <summary>
    /// Filled by HandleResolutionSelection and read when the confirm popup closes; it holds the
    /// size about to be applied.
    /// </summary>
    private Resolution m_pendingResolution;
    /// <summary>
    /// The screen size from before the pending change, kept so a cancelled countdown can restore it
    /// and the analytics event can report the old size.
    /// </summary>
    private int m_currentScreenWidth;
    private int m_currentScreenHeight;
    // -----------------------------------


    private RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager m_analyticsManager;

    // -----------------------------------
    // function defintions
    // -----------------------------------


    // class init
    public void OnEnterMenu()
    {
        // Cached here and used by OnExitMenu, Notified and HandleWindowModeChange, so this method
        // has to run before any of them.
        m_analyticsManager = RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager.instance;

        // get audio slider values
        m_audioSettingsHandler.RetrieveAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);

        // Falls back to 0.5 on first run; the value is saved back under the same key in
        // OnExitMenu.
        m_ambianceVolumeSlider.value = PlayerPrefs.GetFloat("Settings_AmbianceVolume", 0.5f);

        int optionAnnouncements = PlayerPrefs.GetInt("Option_Announcements", 1); // default pause (1)

        // Each toggle of the group is set explicitly on or off, so an unknown stored code such as
        // 5 leaves all three off.
        if (optionAnnouncements == 2)
        {
            m_announcementsNone.isOn = true;
        }
        else
        {
            m_announcementsNone.isOn = false;
        }

        if (optionAnnouncements == 0)
        {
            m_announcementsAuto.isOn = true;
        }
        else
        {
            m_announcementsAuto.isOn = false;
        }

        if (optionAnnouncements == 1)
        {
            m_announcementsPause.isOn = true;
        }
        else
        {
            m_announcementsPause.isOn = false;
        }

        // Refreshes the label text; it only hides the popup when exactly one toggle ended up on.
        OnAnnouncementsChanged();

        int optionSpeeds = PlayerPrefs.GetInt("Option_AnimSpeeds", 0); // default slow (0)

        if (optionSpeeds == 0)
        {
            m_animSpeedSlow.isOn = true;
        }
        else
        {
            m_animSpeedSlow.isOn = false;
        }

        if (optionSpeeds == 1)
        {
            m_animSpeedMed.isOn = true;
        }
        else
        {
            m_animSpeedMed.isOn = false;
        }

        if (optionSpeeds == 2)
        {
            m_animSpeedFast.isOn = true;
        }
        else
        {
            m_animSpeedFast.isOn = false;
        }

        OnAnimSpeedChanged();
 
        int optionAudioBlocks = PlayerPrefs.GetInt("Option_AudioBlocks", 0); // default all (0)

        if (optionAudioBlocks == 0)
        {
            m_audioBlocksAll.isOn = true;
        }
        else
        {
            m_audioBlocksAll.isOn = false;
        }

        if (optionAudioBlocks == 1)
        {
            m_audioBlocksClassic.isOn = true;
        }
        else
        {
            m_audioBlocksClassic.isOn = false;
        }

        if (optionAudioBlocks == 2)
        {
            m_audioBlocksTurnZero.isOn = true;
        }
        else
        {
            m_audioBlocksTurnZero.isOn = false;
        }

        OnAudioBlockChanged();

        GameObject iaobj;
        // A leading slash limits the search to root objects, so the purchase manager must exist at
        // the scene root under this exact name, as GetComponent is called on the result without a
        // check.
        iaobj = GameObject.Find("/InAppPurchase Manager");
        InAppPurchaseWrapper iap;

        iap = iaobj.GetComponent<InAppPurchaseWrapper>();

        int optionCardTypes = PlayerPrefs.GetInt("Option_CardType", 0); // default standard (0)

        // While the content is locked the stored choice is ignored and forced to standard, so an
        // earlier collector choice shows as standard and OnExitMenu later stores 0.
        if(iap.IsUnlockedContent("twilight.collectorcardart") == InAppPurchaseWrapper.CONTENT_LOCKED)
        {
            // collector's
            optionCardTypes = 0;
            m_cardTypeCollectors.interactable = false;
            m_cardTypeCollectorsText.color = Color.gray;
            m_cardTypeCollectors_Lock.SetActive(true);
        }
        else
        {
            // collector's
            m_cardTypeCollectors.interactable = true;
            m_cardTypeCollectorsText.color = Color.white;
            m_cardTypeCollectors_Lock.SetActive(false);
        }

        if (optionCardTypes == 0)
        {
            // standard
            m_cardTypeStandard.isOn = true;
        }
        else
        {
            m_cardTypeStandard.isOn = false;
        }

        if (optionCardTypes == 1)
        {
            m_cardTypeCollectors.isOn = true;
        }
        else
        {
            m_cardTypeCollectors.isOn = false;
        }

        int optionMapTypes = PlayerPrefs.GetInt("Option_MapType", 0); // default standard (0)

        // Same lock rule as the card type: a locked map forces the standard choice and greys out
        // the collector toggle.
        if (iap.IsUnlockedContent("twilight.map_kickstarter") == InAppPurchaseWrapper.CONTENT_LOCKED)
        {
            optionMapTypes = 0;
            m_mapTypeCollectors.interactable = false;
            m_mapTypeCollectorsText.color = Color.gray;
        }
        else
        {
            m_mapTypeCollectors.interactable = true;
            m_mapTypeCollectorsText.color = Color.white;
        }

        if (optionMapTypes == 0)
        {
            // standard
            m_mapTypeStandard.isOn = true;
        }
        else
        {
            m_mapTypeStandard.isOn = false;
        }

        if (optionMapTypes == 1)
        {
            m_mapTypeCollectors.isOn = true;
        }
        else
        {
            m_mapTypeCollectors.isOn = false;
        }
        
        // Called after both IAP checks so the labels reflect any forced reset to standard.
        OnCardTypeChanged();
        OnMapTypeChanged();

        // -----------------
        // screen resolution
        // init the window title to show the current screen width / height
        m_resoultionTitleText.text = "Resolution " + Screen.width + "x" + Screen.height;

        // init the popup title to show the current screen width / height
        m_resoultionPopupTitleText.text = m_resoultionTitleText.text;
        // close popups and clear data
        m_resolutionListPopup.ClosePopupCancel();

        // Any nonzero stored value counts as on; OnExitMenu always writes back 1 or 0.
        int optionShowHelp = PlayerPrefs.GetInt("Option_ShowHelpButton", 1); // default on, disable to hide

        m_toggleShowHelp.isOn = (optionShowHelp != 0);
    }

    // on exiting menu
    public void OnExitMenu(bool bUnderPopup)
    {
        // store audio slider settings
        m_audioSettingsHandler.StoreAudioSliderSettings(m_musicVolumeSlider, m_effectsVolumeSlider);

        PlayerPrefs.SetFloat("Settings_AmbianceVolume", m_ambianceVolumeSlider.value);

        // Pattern repeated for each option: read the stored code, derive the new code from the
        // toggles, send an analytics event only if they differ, then store the new code.
        int targetType = 0;
        // Must be read before the SetInt below overwrites it, since the comparison needs the old
        // value.
        int currentType = PlayerPrefs.GetInt("Option_Announcements", 1); // 2 for none, 1 for pause, 0 for auto
        string currentSetting;
        string targetSetting;

        // If neither pause nor none is on, targetType stays 0 and auto is stored, whatever the
        // state of the auto toggle.
        if (m_announcementsPause.isOn)
        {
            targetType = 1;
        }
        else if (m_announcementsNone.isOn)
        {
            targetType = 2;
        }

        if(targetType != currentType)
        {
            // Codes other than 0 and 1 are labelled "none", so an out-of-range stored value such
            // as 7 is reported as "none".
            currentSetting = currentType == 0 ? "auto" : currentType == 1 ? "pause" : "none";
            targetSetting = targetType == 0 ? "auto" : targetType == 1 ? "pause" : "none";

            m_analyticsManager.SettingChangeEvent("announcements", currentSetting, targetSetting);
        }

        PlayerPrefs.SetInt("Option_Announcements", targetType);


        // Same pattern with 0 slow, 1 medium, 2 fast; medium takes precedence if more than one
        // toggle is on.
        currentType = PlayerPrefs.GetInt("Option_AnimSpeeds", 0);
        targetType = 0;

        if (m_animSpeedMed.isOn)
        {
            targetType = 1;
        }
        else if (m_animSpeedFast.isOn)
        {
            targetType = 2;
        }

        if (targetType != currentType)
        {
            currentSetting = currentType == 0 ? "slow" : currentType == 1 ? "medium" : "fast";
            targetSetting = targetType == 0 ? "slow" : targetType == 1 ? "medium" : "fast";

            m_analyticsManager.SettingChangeEvent("anim_speed", currentSetting, targetSetting);
        }

        PlayerPrefs.SetInt("Option_AnimSpeeds", targetType);


        // Same pattern with 0 all tracks, 1 classic, 2 turn zero.
        currentType = PlayerPrefs.GetInt("Option_AudioBlocks", 0);
        targetType = 0;

        if (m_audioBlocksClassic.isOn)
        {
            targetType = 1;
        }
        else if (m_audioBlocksTurnZero.isOn)
        {
            targetType = 2;
        }

        if (targetType != currentType)
        {
            currentSetting = currentType == 0 ? "all" : currentType == 1 ? "classic" : "turn_zero";
            targetSetting = targetType == 0 ? "all" : targetType == 1 ? "classic" : "turn_zero";

            m_analyticsManager.SettingChangeEvent("audio_block", currentSetting, targetSetting);
        }

        PlayerPrefs.SetInt("Option_AudioBlocks", targetType);

        currentType = PlayerPrefs.GetInt("Option_ShowHelpButton", 1);
        // Written as 1 or 0 only; for example a stored 1 with the toggle off reports "yes" to "no"
        // and stores 0.
        targetType = (m_toggleShowHelp.isOn) ? (1) : (0);

        if(targetType != currentType)
        {
            currentSetting = currentType == 0 ? "no" : "yes";
            targetSetting = targetType == 0 ? "no" : "yes";

            m_analyticsManager.SettingChangeEvent("show_help", currentSetting, targetSetting);
        }

        PlayerPrefs.SetInt("Option_ShowHelpButton", targetType);

        currentType = PlayerPrefs.GetInt("Option_CardType", 0);
        // Card and map types are stored as 1 only when the collector toggle is on, and 0 in every
        // other case.
        targetType = m_cardTypeCollectors.isOn ? 1 : 0;

        if (targetType != currentType)
        {
            currentSetting = currentType == 0 ? "classic" : "collectors";
            targetSetting = targetType == 0 ? "classic" : "collectors";

            m_analyticsManager.SettingChangeEvent("card_set", currentSetting, targetSetting);
        }

        PlayerPrefs.SetInt("Option_CardType", targetType);

        currentType = PlayerPrefs.GetInt("Option_MapType", 0);
        targetType = m_mapTypeCollectors.isOn ? 1 : 0;

        if (targetType != currentType)
        {
            currentSetting = currentType == 0 ? "classic" : "collectors";
            targetSetting = targetType == 0 ? "classic" : "collectors";

            m_analyticsManager.SettingChangeEvent("map_set", currentSetting, targetSetting);
        }

        PlayerPrefs.SetInt("Option_MapType", targetType);
    }

    /// <summary>
    /// Toggles are checked in the order none, auto, pause, and each one that is on overwrites the
    /// label, so with several on the last of them wins.
    /// </summary>
    public void OnAnnouncementsChanged()
    {
        int nActiveToggles = 0;

        if (m_announcementsNone.isOn)
        {
            nActiveToggles += 1;

            m_AnnouncementsText.text = "Announcements - None";
            m_announcementsPopupTitleText.text = "Announcements - None";

        }

        if (m_announcementsAuto.isOn)
        {
            nActiveToggles += 1;

            m_AnnouncementsText.text = "Announcements - Auto";
            m_announcementsPopupTitleText.text = "Announcements - Auto";
        }

        if (m_announcementsPause.isOn)
        {
            nActiveToggles += 1;

            m_AnnouncementsText.text = "Announcements - Pause";
            m_announcementsPopupTitleText.text = "Announcements - Pause";
        }

        // With zero or several toggles on the popup is left as it is; it is hidden only when the
        // selection is unambiguous.
        if(nActiveToggles == 1)
        {
            m_AnnouncementsPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same counting rule as OnAnnouncementsChanged; with slow and fast both on, the label reads
    /// Fast and the popup stays open.
    /// </summary>
    public void OnAnimSpeedChanged()
    {
        int nActiveToggles = 0;

        if (m_animSpeedSlow.isOn)
        {
            nActiveToggles += 1;

            m_AnimationSpeedText.text = "Animation Speed - Slow";
            m_animationSpeedPopupTitleText.text = "Animation Speed - Slow";
        }

        if (m_animSpeedMed.isOn)
        {
            nActiveToggles += 1;

            m_AnimationSpeedText.text = "Animation Speed - Medium";
            m_animationSpeedPopupTitleText.text = "Animation Speed - Medium";
        }

        if (m_animSpeedFast.isOn)
        {
            nActiveToggles += 1;

            m_AnimationSpeedText.text = "Animation Speed - Fast";
            m_animationSpeedPopupTitleText.text = "Animation Speed - Fast";
        }

        if (nActiveToggles == 1)
        {
            m_AnimationSpeedPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same counting rule; the last toggle that is on in the order all, classic, turn zero sets the
    /// label.
    /// </summary>
    public void OnAudioBlockChanged()
    {
        int nActiveToggles = 0;

        if (m_audioBlocksAll.isOn)
        {
            nActiveToggles += 1;

            m_AudioBlockText.text = "Music - All Tracks";
            m_audioBlockPopupTitleText.text = "Music - All Tracks";
        }

        if (m_audioBlocksClassic.isOn)
        {
            nActiveToggles += 1;

            m_AudioBlockText.text = "Music - Original Theme";
            m_audioBlockPopupTitleText.text = "Music - Original Theme";
        }

        if (m_audioBlocksTurnZero.isOn)
        {
            nActiveToggles += 1;

            m_AudioBlockText.text = "Music - Turn Zero Theme";
            m_audioBlockPopupTitleText.text = "Music - Turn Zero Theme";
        }

        if (nActiveToggles == 1)
        {
            m_AudioBlockPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same counting rule over the two card type toggles.
    /// </summary>
    public void OnCardTypeChanged()
    {
        int nActiveToggles = 0;

        if (m_cardTypeStandard.isOn)
        {
            nActiveToggles += 1;
            m_cardTypeText.text = "Card Type - Classic";
            m_cardTypePopupTitleText.text = "Card Type - Classic";
        }

        if (m_cardTypeCollectors.isOn)
        {
            nActiveToggles += 1;
            m_cardTypeText.text = "Card Type - Collector's";
            m_cardTypePopupTitleText.text = "Card Type - Collector's";
        }

        if (nActiveToggles == 1)
        {
            m_cardTypePopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same counting rule over the two map type toggles.
    /// </summary>
    public void OnMapTypeChanged()
    {
        int nActiveToggles = 0;

        if (m_mapTypeStandard.isOn)
        {
            nActiveToggles += 1;
            m_mapTypeText.text = "Map Type - Classic";
            m_mapTypePopupTitleText.text = "Map Type - Classic";
        }

        if (m_mapTypeCollectors.isOn)
        {
            nActiveToggles += 1;
            m_mapTypeText.text = "Map Type - Collector's";
            m_mapTypePopupTitleText.text = "Map Type - Collector's";
        }

        if (nActiveToggles == 1)
        {
            m_mapTypePopup.SetActive(false);
        }
    }

    // a callback used when a popup is launched
    public void Notified(PopupNotificationType type, string childPopupName, object data = null)
    {
        // Popups are matched by name strings, so these must equal the names the popups report;
        // anything else falls through without effect.
        switch (type)
        {
            // --------------
            // opened
            // --------------
            case PopupNotificationType.PopupOpened:
            {
                // The list is rebuilt on every open and the click handler is reattached, so
                // selections always go to HandleResolutionSelection.
                if(childPopupName == "Resolution List Popup")
                {
                    // the list popup has been opened
                    // so populate the screen resolution list using our list controller
                    m_screenResolutionList.PopulateScreenResolutionList();
                    // set the callback function in our hander so we can determine which item the user has selected
                    m_screenResolutionList.SetClickListener(HandleResolutionSelection);
                }
                break;
            }

            // --------------
            // closed confirm
            // --------------
            case PopupNotificationType.PopupClosedConfirm:
            {
                if (childPopupName == "Confirm Resolution")
                {
                    // if the user confirms the resolution change, play some sound, then change the resolution
                    // and open the countdown popup
                    m_screenResolutionSelect.Play();
                    // Fullscreen is the inverse of the windowed toggle, so the size is applied
                    // with the current window mode.
                    Screen.SetResolution(m_pendingResolution.width, m_pendingResolution.height, !m_windowedScreenToggle.isOn);

                    // open the countdown popup and start the coroutine
                    m_resolutionCountdownPopup.OpenPopup();
                    // 15 seconds; if the timer runs out it closes the countdown popup with cancel,
                    // which reaches the cancel branch below and reverts the size.
                    m_countdownCoroutine = StartCoroutine(ResolutionCountdownTimerHandler(15.0f, m_resolutionCountdownPopupTextCount));
                }
                else if(childPopupName == "Countdown Resolution")
                {
                    // if we're closing the resolution countdown confirm, then set windows title
                    // and stop the countdown and close the popup showing the resolution selection list
                    m_resoultionTitleText.text = "Resolution " + Screen.width + "x" + Screen.height;
                    m_resoultionPopupTitleText.text = m_resoultionTitleText.text;

                    // Stopping the timer here keeps it from later closing the popup with cancel
                    // and undoing the confirmed size.
                    StopCoroutine(m_countdownCoroutine);

                    m_resolutionListPopup.ClosePopupConfirm();

                    // Reports the saved pre-change size against the size now in effect, e.g.
                    // "1280x720" to "1920x1080".
                    m_analyticsManager.SettingChangeEvent("resolution",
                        m_currentScreenWidth.ToString() + "x" + m_currentScreenHeight.ToString(),
                        Screen.width.ToString() + "x" + Screen.height.ToString());
                }

                break;
            }

            // --------------
            // closed cancel
            // --------------
            case PopupNotificationType.PopupClosedCancel:
            {
                // Reached both when the user cancels and when the countdown expires, since the
                // timer closes this popup through the cancel path.
                if (childPopupName == "Countdown Resolution")
                {
                    // if closing this 'cancel' popup, then we want to reset the resolution to the
                    // previous one, stop the countdown timer and close the popup that has the list
                    // of screen resolution settings
                    StopCoroutine(m_countdownCoroutine);
                    // Restores the size saved in HandleResolutionSelection, keeping whichever
                    // window mode the toggle currently shows.
                    Screen.SetResolution(m_currentScreenWidth, m_currentScreenHeight, !m_windowedScreenToggle.isOn);
                    m_resolutionListPopup.ClosePopupCancel();

                    m_resoultionTitleText.text = "Resolution " + Screen.width + "x" + Screen.height;
                    m_resoultionPopupTitleText.text = m_resoultionTitleText.text;
                }

                break;
            }

            // --------------
            // data
            // --------------
            case PopupNotificationType.PopupData:
            {
                // Data notifications are accepted but ignored.
                break;
            }

          default:
          {
            // nothing to see here.
            break;
          }
        }
    }

    // when we change the windowed toggle, change the window mode
    public void HandleWindowModeChange()
    {
        // The old value is taken as the negation of the new toggle state, so turning windowed on
        // reports "False" to "True".
        m_analyticsManager.SettingChangeEvent("windowed_mode",
            (!m_windowedScreenToggle.isOn).ToString(),
            m_windowedScreenToggle.isOn.ToString());

        // Keeps the current width and height and changes only the fullscreen flag.
        Screen.SetResolution(Screen.width, Screen.height, !m_windowedScreenToggle.isOn);
    }

    /// <summary>
    /// Aligns the windowed toggle with the actual screen mode when the object first starts.
    /// </summary>
    void Start()
    {
        m_windowedScreenToggle.isOn = !Screen.fullScreen;
    }

    /// <summary>
    /// Invoked by the resolution list when an entry is clicked.
    /// </summary>
    void HandleResolutionSelection(Resolution selectedResolution)
    {
        // Picking the size already in use opens no popup and records nothing.
        if ((Screen.width == selectedResolution.width) && (Screen.height == selectedResolution.height))
        {
            // if the selected resolution is the current resolution, we have nothing to do
            return;
        }

        // if we've selected a different resolution
        // store the current and pending resolution
        m_currentScreenWidth = Screen.width;
        // Saved before anything changes so the cancel path and the analytics event have the
        // original size.
        m_currentScreenHeight = Screen.height;
        m_pendingResolution = selectedResolution;

        // change the text of the popup so the user knows what resolution will be applied
        // if they agree to it
        m_resolutionConfirmPopupText.text = "Change resolution to " + selectedResolution.width + "x" + selectedResolution.height;

        // open the confirm resolution popup
        m_resolutionConfirmPopup.OpenPopup();
    }

    /// <summary>
    /// Accumulates per-frame differences of Time.time and shows the whole seconds remaining until
    /// totalTime has passed, then cancels the countdown popup.
    /// </summary>
    IEnumerator ResolutionCountdownTimerHandler(float totalTime, Text textObject)
    {
        float startTime = 0.0f;
        bool bDoing = true;
        float totalElapsedTime = 0.0f;
        // The cast truncates toward zero, so with totalTime 15 an elapsed 0.4 shows 14 and an
        // elapsed 14.7 shows 0.
        int countDown = 0;

        startTime = Time.time;
        while (bDoing == true)
        {
            totalElapsedTime += Time.time - startTime;
            startTime = Time.time;

            // print out the remaining time
            countDown = (int)(totalTime - totalElapsedTime);

            // An elapsed 15.2 already truncates to 0; the clamp handles larger overshoots such as
            // 16.5, which would give -1.
            if (countDown < 0)
            {
                // overflow
                countDown = 0;
            }

            // Updated every frame, including the final pass, so the last number shown is 0.
            textObject.text = countDown.ToString();

            // The loop ends on the first frame at or past the limit; otherwise it waits for the
            // end of the frame and measures again.
            if (totalElapsedTime >= totalTime)
            {
                bDoing = false;
            }
            else
            {
                // sync with display
                yield return new WaitForEndOfFrame();
            }
        }

        // after the time limit is finished,
        // close off the countdown timer, revert the resolution, and close off the list of resolutions
        m_resolutionCountdownPopup.ClosePopupCancel();
        // Closing with cancel is the only action taken on expiry; the size is restored by the
        // cancel branch in Notified.
        yield break;
    }

    public void OnAchievementsButtonPressed() 
    {
        // Opens the achievements screen by pushing it onto the ScreenManager scene stack.
        ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.Achievements, "Settings_Achievements");
    }
}
