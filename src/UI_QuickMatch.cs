/*
 * Runs a quick-match setup screen. OnEnterMenu loads saved choices from PlayerPrefs, limits them
 * to the option tables and to what the in-app purchase component reports as owned, then pushes
 * them into the toggles, slider and labels. The button handlers cycle indexes into paired value
 * and text arrays. Creating a match shows a wait popup, starts a coroutine that enforces a minimum
 * display time, and sends the request. A network reply that arrives before that time is held until
 * the coroutine finishes. OnExitMenu reads the controls back and writes them to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_QuickMatch : UI_NetworkBase
{
    public Text m_RankingValue = null;
    public Text m_TimerValue = null;
    public Text m_ExpireValue = null;

    public Toggle m_Side_USA = null;
    public Toggle m_Side_USSR = null;
    public Toggle m_Side_Random = null;

    public Toggle m_optionalCards = null;
    public Toggle m_promoPackOne = null;
    public Toggle m_promoPackTwo = null;
    public Toggle m_alternateSpaceRace = null;
    public Toggle m_debugLateWar = null;
    public Toggle m_chineseCivilWar = null;
    public Toggle m_turnZero = null;
    public Toggle m_StandardGame = null;
    public Text m_GameTypeText = null;
    public Text m_GameTypePopupText = null;
    public GameObject m_gameTypePopup = null;
    public Slider m_AdditionalInfluence = null;
    public Text m_AdditionalInfluenceLabelUSA = null;
    public Text m_AdditionalInfluenceLabelUSSR = null;
    public GameObject m_additionalInfluenceBaseUSA = null;
    public GameObject m_additionalInfluenceBaseUSSR = null;

    public GameObject m_messagePopup = null;
    public GameObject m_messagePopupCancelButton = null;
    public Text m_messagePopupTitle = null;
    public Text m_messagePopupText = null;

    public float m_minDialogDisplayTime;

    public Text m_userNameLabel = null;
    public Text m_userRatingLabel = null;

    public GameObject m_promoPackOneLock = null;
    public GameObject m_promoPackTwoLock = null;
    public GameObject m_alternateSpaceRaceLock = null;
    public GameObject m_turnZeroLock = null;

    /// <summary>
    /// Paired by index with the text array below: index 0 holds value 0 and is labelled "Any", and
    /// index 3 holds 300 and is labelled "+/- 300".
    /// </summary>
    private readonly int[] s_QuickMatchRateOptions = new int[] { 0, 100, 200, 300, 400, 500 };
    private readonly string[] s_QuickMatchRateOptionsText = new string[] { "Any", "+/- 100", "+/- 200", "+/- 300", "+/- 400", "+/- 500" };

    /// <summary>
    /// Wait times in seconds, paired by index with s_PlayerWaitTimeText; for example 3 * 24 * 60 *
    /// 60 = 259200 seconds is shown as "3 Days".
    /// </summary>
    private readonly int[] s_PlayerWaitTimeOptions = new int[] { 15 * 60, 60 * 60, 2 * 60 * 60, 12 * 60 * 60, 24 * 60 * 60, 3 * 24 * 60 * 60, 7 * 24 * 60 * 60 };
    private readonly string[] s_PlayerWaitTimeText = new string[] { "15 Minutes", "1 Hour", "2 Hours", "12 Hours", "1 Day", "3 Days", "7 Days" };

    /// <summary>
    /// Handle of the running ProcessDelayTime coroutine, kept so OnExitMenu and
    /// HandleCreateCanceled can stop it.
    /// </summary>
    private Coroutine m_delayCoroutine = null;

    /// <summary>
    /// These hold indexes into the option arrays, not the values themselves; StoreSettings turns
    /// them into values before saving.
    /// </summary>
    private int m_rankSpread = 0;
    private int m_gameTime = 0;
    private int m_waitTime = 0;

    private int m_additionalInfluence = 0;
    /// <summary>
    /// Each of these is 0 or 1, mirroring a toggle; RetreiveSettings resets any other stored number
    /// to 0.
    /// </summary>
    private int m_useOptionalCards = 0;
    private int m_usePromoPackOne = 0;
    private int m_usePromoPackTwo = 0;
    private int m_useAlternateSpaceRace = 0;
    private int m_scenario = 0;
    private int m_sideChooseMethod = 0;

    /// <summary>
    /// Reply code kept when a matchmaking reply arrives before the minimum popup time;
    /// m_bProcessMatchmakingReply marks that it is still waiting to be handled.
    /// </summary>
    private int m_matchmakingReplyData = 0;
    private bool m_bMinDialogDisplayTimeReached = false;
    private bool m_bProcessMatchmakingReply = false;

    private InAppPurchaseWrapper m_InAppPurchase = null;

	// Use this for initialization
	void Start()
    {
        // The component is found by its absolute hierarchy path. If it is not found,
        // m_InAppPurchase stays null and every ownership check in this class is skipped.
        if (m_InAppPurchase == null)
        {
            GameObject iapObject = GameObject.Find("/InAppPurchase Manager");
            if (iapObject != null)
            {
                m_InAppPurchase = iapObject.GetComponent<InAppPurchaseWrapper>();
            }
        }
	}

    public void OnEnterMenu()
    {
        // Must run first, because the three label updates index their text arrays with the indexes
        // this call sets.
        RetreiveSettings();

        UpdateRankingLabel();
        UpdateTimerLabel();
        UpdateWaitTimerLabel();

        if (m_optionalCards != null)
        {
            m_optionalCards.isOn = (m_useOptionalCards > 0);
        }

        if (m_promoPackOne != null)
        {
            m_promoPackOne.isOn = (m_usePromoPackOne > 0);
        }

        if (m_promoPackTwo != null)
        {
            m_promoPackTwo.isOn = (m_usePromoPackTwo > 0);
        }

        if (m_alternateSpaceRace != null)
        {
            m_alternateSpaceRace.isOn = (m_useAlternateSpaceRace > 0);
        }

        if (m_InAppPurchase != null)
        {
            // Each scenario or card set owns one bit, at the position given by its enum value; a
            // clear bit disables the toggle and shows its lock overlay.
            uint availableScenarioFlags = m_InAppPurchase.GetAvailableScenarioFlags();
            if (m_turnZero != null)
            {
                m_turnZero.interactable = ((availableScenarioFlags & (1 << (int)EScenario.TurnZero)) != 0);
                m_turnZeroLock.SetActive(!m_turnZero.interactable);
            }
            uint availableAdditionalCardFlags = m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if (m_promoPackOne != null)
            {
                m_promoPackOne.interactable = ((availableAdditionalCardFlags & (1 << (int)EAdditionalCardFlags.PromoPackOne)) != 0);
                m_promoPackOneLock.SetActive(!m_promoPackOne.interactable);
            }
            if (m_promoPackTwo != null)
            {
                m_promoPackTwo.interactable = ((availableAdditionalCardFlags & (1 << (int)EAdditionalCardFlags.PromoPackTwo)) != 0);
                m_promoPackTwoLock.SetActive(!m_promoPackTwo.interactable);
            }
            if (m_alternateSpaceRace != null)
            {
                m_alternateSpaceRace.interactable = ((availableAdditionalCardFlags & (1 << (int)EAdditionalCardFlags.AlternateSpaceRace)) != 0);
                m_alternateSpaceRaceLock.SetActive(!m_alternateSpaceRace.interactable);
            }
        }

        // Turns on the toggle whose method matches the saved value and turns the others off.
        m_Side_USA.isOn = (m_sideChooseMethod == (int)EChooseSidesMethod.UsaVsUssr);
        m_Side_USSR.isOn = (m_sideChooseMethod == (int)EChooseSidesMethod.UssrVsUsa);
        m_Side_Random.isOn = (m_sideChooseMethod == (int)EChooseSidesMethod.Random);

        m_StandardGame.isOn = (m_scenario == (int)EScenario.Standard);
        m_chineseCivilWar.isOn = (m_scenario == (int)EScenario.ChineseCivilWar);
        m_debugLateWar.isOn = (m_scenario == (int)EScenario.LateWar);
        if (m_turnZero != null)
        {
            m_turnZero.isOn = (m_scenario == (int)EScenario.TurnZero);
        }

        // Resets the wait-popup handshake so a fresh create attempt starts clean.
        m_delayCoroutine = null;
        m_bMinDialogDisplayTimeReached = false;
        m_bProcessMatchmakingReply = false;
        m_userNameLabel.text = UI_NetworkBase.m_localPlayerProfile.displayName;
        m_userRatingLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
        // Refreshes the influence labels from the slider value that RetreiveSettings set.
        // OnGameTypeChanged also recomputes m_scenario from the scenario toggles.
        OnAdditionalInfluenceChanged();
        OnGameTypeChanged();
    }
    public void OnExitMenu(bool bUnderPopup)
    {
        // A flag is only updated when its toggle exists; otherwise it keeps the value loaded in
        // RetreiveSettings.
        if (m_optionalCards != null)
        {
            m_useOptionalCards = m_optionalCards.isOn ? 1 : 0;
        }

        if (m_promoPackOne != null)
        {
            m_usePromoPackOne = m_promoPackOne.isOn ? 1 : 0;
        }

        if (m_promoPackTwo != null)
        {
            m_usePromoPackTwo = m_promoPackTwo.isOn ? 1 : 0;
        }

        if (m_alternateSpaceRace != null)
        {
            m_useAlternateSpaceRace = m_alternateSpaceRace.isOn ? 1 : 0;
        }

        ReadSideChooseMethod();

        StoreSettings();

        // Stopping the timer here keeps it from later calling ProcessMatchmakingReply after the
        // menu has been left.
        if (m_delayCoroutine != null)
        {
            StopCoroutine(m_delayCoroutine);
            m_delayCoroutine = null;
        }
    }
    public void OnGameTypeChanged()
    {
        // Toggles are checked in a fixed order, and each one that is on overwrites the text and
        // m_scenario. If several are on, the last match wins (Turn Zero over Late War over Chinese
        // Civil War over Standard). If none is on, both the text and m_scenario keep their
        // previous values.
        int numEnabledTypes = 0;
        if (m_StandardGame != null && m_StandardGame.isOn)
        {
            m_GameTypeText.text = "Standard Game";
            numEnabledTypes++;
            m_scenario = (int)EScenario.Standard;
        }
        if (m_chineseCivilWar != null && m_chineseCivilWar.isOn)
        {
            m_GameTypeText.text = "Chinese Civil War";
            numEnabledTypes++;
            m_scenario = (int)EScenario.ChineseCivilWar;
        }
        if (m_debugLateWar != null && m_debugLateWar.isOn)
        {
            m_GameTypeText.text = "Late War";
            numEnabledTypes++;
            m_scenario = (int)EScenario.LateWar;
        }
        if (m_turnZero != null && m_turnZero.isOn)
        {
            m_GameTypeText.text = "Turn Zero";
            numEnabledTypes++;
            m_scenario = (int)EScenario.TurnZero;
        }
        m_GameTypePopupText.text = m_GameTypeText.text;

        // The type popup is closed only when exactly one scenario toggle is on.
        if (numEnabledTypes == 1)
        {
            m_gameTypePopup.SetActive(false);
        }
    }
    public void OnAdditionalInfluenceChanged()
    {
        // A single signed slider value serves both sides: a positive value goes to USA and a
        // negative one to USSR. For example, -2 gives USA "+0" and USSR "+2", and only the USSR
        // base is shown; at 0 both bases are hidden.
        int influence = (int)m_AdditionalInfluence.value;
        int influenceUssr = -influence;
        m_AdditionalInfluenceLabelUSA.text = "+" + Mathf.Max(influence, 0).ToString();
        m_AdditionalInfluenceLabelUSSR.text = "+" + Mathf.Max(influenceUssr, 0).ToString();
        m_additionalInfluenceBaseUSA.SetActive(influence > 0);
        m_additionalInfluenceBaseUSSR.SetActive(influenceUssr > 0);
    }
    public void OnRankingButtonPressed()
	{
        // Cycles through the options: from the last index, 5, it wraps back to 0.
        ++m_rankSpread;
        if( (m_rankSpread < 0) || (m_rankSpread >= s_QuickMatchRateOptions.Length) )
        {
            m_rankSpread = 0;
        }

        UpdateRankingLabel();
	}
	
	public void OnTimerButtonPressed()
	{
        // Same wrap-around cycle, over the shared PlayerTimers table.
        ++m_gameTime;
        if( (m_gameTime < 0) || (m_gameTime >= PlayerTimers.s_playerTimerOptions.Length) )
        {
            m_gameTime = 0;
        }

        UpdateTimerLabel();
	}
	
	public void OnWaitTimerButtonPressed()
	{
        // Same wrap-around cycle: after index 6 ("7 Days") comes index 0 ("15 Minutes").
        ++m_waitTime;
        if ((m_waitTime < 0) || (m_waitTime >= s_PlayerWaitTimeOptions.Length))
        {
            m_waitTime = 0;
        }

        UpdateWaitTimerLabel();
	}

    public void OnCreateMatchmakingButtonPressed()
    {
        m_messagePopupTitle.text = "Please Wait";
        m_messagePopupText.text = "Creating a Quick Match game...";
        m_messagePopup.SetActive(true);
        // Cancel is hidden until a reply has been handled, so the first wait cannot be dismissed.
        m_messagePopupCancelButton.SetActive(false);

        // StartCoroutine runs ProcessDelayTime up to its first yield straight away, which clears
        // m_bMinDialogDisplayTimeReached before the request below can produce a reply.
        m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));

        CreateQuickMatchGame();
    }

    /// <summary>
    /// Clears the handshake, so any held reply is dropped and the timer will not process it. The
    /// popup itself is not touched here.
    /// </summary>
    public void HandleCreateCanceled()
    {
        if (m_delayCoroutine != null)
        {
            StopCoroutine(m_delayCoroutine);
            m_delayCoroutine = null;
        }

        m_bMinDialogDisplayTimeReached = false;
        m_bProcessMatchmakingReply = false;
    }

    protected override void NetworkStart()
    {
    }

    protected override void NetworkOnDestroy()
    {
    }

    protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
    {
        base.NetworkEventCallback(eventType, eventData);

        // A reply that comes before the minimum display time is held rather than shown; if several
        // come early, only the latest is kept.
        if (eventType == NetworkEvent.EventType.Event_MatchmakingReply)
        {
            if (m_bMinDialogDisplayTimeReached == true)
            {
                ProcessMatchmakingReply(eventData);
            }
            else
            {
                m_matchmakingReplyData = eventData;
                m_bProcessMatchmakingReply = true;
            }
        }
    }

    private void UpdateRankingLabel()
    {
        m_RankingValue.text = s_QuickMatchRateOptionsText[m_rankSpread].ToString();
    }

    private void UpdateTimerLabel()
    {
        m_TimerValue.text = PlayerTimers.s_playerTimerText[m_gameTime];
    }

    private void UpdateWaitTimerLabel()
    {
        m_ExpireValue.text = s_PlayerWaitTimeText[m_waitTime];
    }

    private void ProcessMatchmakingReply(int eventData)
    {
        // Codes not listed here are ignored. PENDING keeps the wait popup up but enables Cancel.
        // SUCCESS clears the held-reply flag, hides the popup and pops the scene with the given
        // name. FAILED and TOO_MANY_OPEN show an error with Cancel enabled.
        switch ((ECreateMatchmakingError)eventData)
        {
            case ECreateMatchmakingError.NETMSG_MATCHMAKING_PENDING:
                {
                    m_messagePopupTitle.text = "Please Wait";
                    m_messagePopupText.text = "Creating a Quick Match game...";
                    m_messagePopupCancelButton.SetActive(true);
                    m_messagePopup.SetActive(true);

                    break;
                }

            case ECreateMatchmakingError.NETMSG_MATCHMAKING_SUCCESS:
                {
                    m_bProcessMatchmakingReply = false;
                    m_messagePopup.SetActive(false);
                    ScreenManager.instance.PopScene("QuickMatch_CreateSuccess");

                    break;
                }

            case ECreateMatchmakingError.NETMSG_MATCHMAKING_FAILED:
                {
                    m_messagePopupTitle.text = "ERROR";
                    m_messagePopupText.text = "Creating this Quick Match failed.";
                    m_messagePopupCancelButton.SetActive(true);
                    m_messagePopup.SetActive(true);

                    break;
                }

            case ECreateMatchmakingError.NETMSG_MATCHMAKING_TOO_MANY_OPEN:
                {
                    m_messagePopupTitle.text = "ERROR";
                    m_messagePopupText.text = "Creating this Quick Match failed.\nToo many games open.";
                    m_messagePopupCancelButton.SetActive(true);
                    m_messagePopup.SetActive(true);

                    break;
                }
        }
    }

    // The side toggles' choice, kept for the settings and the game parameters
    private void ReadSideChooseMethod()
    {
        // The first toggle found on wins. If none is on, the previous m_sideChooseMethod is kept.
        if (m_Side_USA.isOn)
        {
            m_sideChooseMethod = (int)EChooseSidesMethod.UsaVsUssr;
        }
        else if (m_Side_USSR.isOn)
        {
            m_sideChooseMethod = (int)EChooseSidesMethod.UssrVsUsa;
        }
        else if (m_Side_Random.isOn)
        {
            m_sideChooseMethod = (int)EChooseSidesMethod.Random;
        }
    }

    private void CreateQuickMatchGame()
    {
        ReadSideChooseMethod();
        

        GameParameters data = new GameParameters();
        // The flags are re-read from the toggles here, because a match can be created without
        // leaving the menu.
        m_useOptionalCards = (m_optionalCards != null && m_optionalCards.isOn) ? 1 : 0;
        m_usePromoPackOne = (m_promoPackOne != null && m_promoPackOne.isOn) ? 1 : 0;
        m_usePromoPackTwo = (m_promoPackTwo != null && m_promoPackTwo.isOn) ? 1 : 0;
        m_useAlternateSpaceRace = (m_alternateSpaceRace != null && m_alternateSpaceRace.isOn) ? 1 : 0;

        // Builds a bitmask with one bit per chosen card set. For example, optional cards plus
        // promo pack one sets the Optional and PromoPackOne bits and nothing else.
        data.additionalCardFlags = 0;
        if (m_useOptionalCards > 0)
        {
            data.additionalCardFlags |= (1 << (int)EAdditionalCardFlags.Optional);
        }
        if (m_usePromoPackOne > 0)
        {
            data.additionalCardFlags |= (1 << (int)EAdditionalCardFlags.PromoPackOne);
        }
        if (m_usePromoPackTwo > 0)
        {
            data.additionalCardFlags |= (1 << (int)EAdditionalCardFlags.PromoPackTwo);
        }
        if ( m_useAlternateSpaceRace > 0 )
        {
            data.additionalCardFlags |= (1 << (int)EAdditionalCardFlags.AlternateSpaceRace);
        }

        data.scenario = m_scenario;
        data.chooseSidesMethod = m_sideChooseMethod;
        data.additionalInfluence = (int)m_AdditionalInfluence.value;

        if (m_InAppPurchase != null)
        {
            // The scenario needs the bit at its enum value. ANDing with the owned flags must give
            // back that bit, or the request is abandoned.
            uint requiredScenarioFlags = (uint)(1 << data.scenario);
            if ((requiredScenarioFlags & m_InAppPurchase.GetAvailableScenarioFlags()) != requiredScenarioFlags)
            {
                // scenario isn't available, don't run the request.
                return;
            }

            // Subset test: every requested card bit must also be among the owned bits.
            if ((data.additionalCardFlags & m_InAppPurchase.GetAvailableAdditionalCardFlags()) != data.additionalCardFlags)
            {
                // additional cards are not available.
                return;
            }
        }

        // Sends the option values, not the indexes. For example, timer index 2 sends 7200 seconds
        // for the wait time, and rank index 1 sends a spread of 100.
        Network.RequestMatchmaking((uint)PlayerTimers.s_playerTimerOptions[m_gameTime], (uint)s_QuickMatchRateOptions[m_rankSpread], (uint)s_PlayerWaitTimeOptions[m_waitTime], data);
    }

    /// <summary>
    /// Adds up the change in Time.time (scaled game time) once per frame until the total reaches
    /// totalDelayTime. It then sets the flag and handles any held reply. With a delay of 0 or less,
    /// the loop is skipped and the flag is set during the StartCoroutine call itself.
    /// </summary>
    IEnumerator ProcessDelayTime(float totalDelayTime)
    {
        float accumulatedTime = 0;
        float previousTime = Time.time;
        m_bMinDialogDisplayTimeReached = false;

        while (accumulatedTime < totalDelayTime)
        {
            accumulatedTime += Time.time - previousTime;
            previousTime = Time.time;

            yield return new WaitForEndOfFrame();
        }

        m_bMinDialogDisplayTimeReached = true;
        if (m_bProcessMatchmakingReply == true)
        {
            ProcessMatchmakingReply(m_matchmakingReplyData);
        }
    }

    private void RetreiveSettings()
    {
        // Stored as an actual value, then turned back into an index with
        // PlayerTimers.GetClosestValue. The range check falls back to index 0 if the result is out
        // of range.
        int storedValue = PlayerPrefs.GetInt("matchmaking_RatingSpread", s_QuickMatchRateOptions[0]);
        m_rankSpread = PlayerTimers.GetClosestValue(storedValue, s_QuickMatchRateOptions);
        if ((m_rankSpread < 0) || (m_rankSpread >= s_QuickMatchRateOptions.Length))
        {
            m_rankSpread = 0;
        }

        storedValue = PlayerPrefs.GetInt("matchmaking_Timer", PlayerTimers.s_playerTimerOptions[0]);
        m_gameTime = PlayerTimers.GetClosestValue(storedValue, PlayerTimers.s_playerTimerOptions);
        if ((m_gameTime < 0) || (m_gameTime >= PlayerTimers.s_playerTimerOptions.Length))
        {
            m_gameTime = 0;
        }

        storedValue = PlayerPrefs.GetInt("matchmaking_WaitTime", s_PlayerWaitTimeOptions[0]);
        m_waitTime = PlayerTimers.GetClosestValue(storedValue, s_PlayerWaitTimeOptions);
        if ((m_waitTime < 0) || (m_waitTime >= s_PlayerWaitTimeOptions.Length))
        {
            m_waitTime = 0;
        }

        // Unity's Slider clamps an assigned value to its own min and max, so a stored value
        // outside that range is limited there.
        m_AdditionalInfluence.value = PlayerPrefs.GetInt("matchmaking_AdditionalInfluence", 0);

        m_useOptionalCards = PlayerPrefs.GetInt("matchmaking_UseOptionalCards", 0);
        if((m_useOptionalCards < 0) || (m_useOptionalCards > 1))
        {
            m_useOptionalCards = 0;
        }

        m_usePromoPackOne = PlayerPrefs.GetInt("matchmaking_UsePromoPackOne", 0);
        if((m_usePromoPackOne < 0) || (m_usePromoPackOne > 1))
        {
            m_usePromoPackOne = 0;
        }

        m_usePromoPackTwo = PlayerPrefs.GetInt("matchmaking_UsePromoPackTwo", 0);
        if((m_usePromoPackTwo < 0) || (m_usePromoPackTwo > 1))
        {
            m_usePromoPackTwo = 0;
        }

        m_useAlternateSpaceRace = PlayerPrefs.GetInt("matchmaking_UseAlternateSpaceRace", 0);
        if (( m_useAlternateSpaceRace < 0 ) || ( m_useAlternateSpaceRace > 1 ))
        {
            m_useAlternateSpaceRace = 0;
        }

        m_scenario = PlayerPrefs.GetInt("matchmaking_Scenario", (int)EScenario.Standard);
        // A stored number that is not a value of the enum falls back to Standard.
        if (!System.Enum.IsDefined(typeof(EScenario), m_scenario))
        {
            m_scenario = (int)EScenario.Standard;
        }

        m_sideChooseMethod = PlayerPrefs.GetInt("matchmaking_ChooseSidesMethod", (int)EChooseSidesMethod.UsaVsUssr);
        if (!System.Enum.IsDefined(typeof(EChooseSidesMethod), m_sideChooseMethod))
        {
            m_sideChooseMethod = (int)EChooseSidesMethod.UsaVsUssr;
        }

        // final risk mitigation when retreiving settings - verify the values exist in the available flags.
        if (m_InAppPurchase != null)
        {
            uint availableScenarioFlags = m_InAppPurchase.GetAvailableScenarioFlags();
            if ((availableScenarioFlags & (1 << m_scenario)) == 0)
            {
                m_scenario = (int)EScenario.Standard;
            }

            uint availableAdditionalCardFlags = m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if ((availableAdditionalCardFlags & (1 << (int)EAdditionalCardFlags.PromoPackOne)) == 0)
            {
                m_usePromoPackOne = 0;
            }
            if ((availableAdditionalCardFlags & (1 << (int)EAdditionalCardFlags.PromoPackTwo)) == 0)
            {
                m_usePromoPackTwo = 0;
            }
            if ((availableAdditionalCardFlags & (1 << (int)EAdditionalCardFlags.AlternateSpaceRace)) == 0)
            {
                m_useAlternateSpaceRace = 0;
            }
        }
    }

    private void StoreSettings()
    {
        // Values are saved rather than indexes, so on reload GetClosestValue maps them back to the
        // nearest entry.
        PlayerPrefs.SetInt("matchmaking_RatingSpread", s_QuickMatchRateOptions[m_rankSpread]);
        PlayerPrefs.SetInt("matchmaking_Timer", PlayerTimers.s_playerTimerOptions[m_gameTime]);
        PlayerPrefs.SetInt("matchmaking_WaitTime", s_PlayerWaitTimeOptions[m_waitTime]);
        PlayerPrefs.SetInt("matchmaking_AdditionalInfluence", (int)m_AdditionalInfluence.value);
        PlayerPrefs.SetInt("matchmaking_UseOptionalCards", m_useOptionalCards);
        PlayerPrefs.SetInt("matchmaking_UsePromoPackOne", m_usePromoPackOne);
        PlayerPrefs.SetInt("matchmaking_UsePromoPackTwo", m_usePromoPackTwo);
        PlayerPrefs.SetInt("matchmaking_UseAlternateSpaceRace", m_useAlternateSpaceRace);
        PlayerPrefs.SetInt("matchmaking_Scenario", m_scenario);
        PlayerPrefs.SetInt("matchmaking_ChooseSidesMethod", m_sideChooseMethod);
    }
}
