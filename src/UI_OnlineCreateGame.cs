/*
 * Drives the online "create game" lobby screen: restores the last scenario, card, timer, side and
 * influence choices from PlayerPrefs on entry and saves them again on exit. Purchases reported by
 * InAppPurchaseWrapper lock or clear the paid options. A friend dropped onto the open player slot
 * becomes the invitee, and the side method decides which icons each slot shows. Pressing create
 * shows a wait popup, starts a minimum-display timer and sends the request at once. The server's
 * reply is shown only after that timer has run, so the popup never flashes by.
 */
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UI_OnlineCreateGame : UI_NetworkBase, INotifyParentMenu
{
    /// <summary>
    /// Initialized with HandleClickOnSlot in OnEnterMenu and destroyed in OnExitMenu; its
    /// m_bWasDragSuccessful flag is set when a friend drop is accepted.
    /// </summary>
    public UIC_FriendsList m_friendsList;

    public Toggle m_optionalCards;

    /// <summary>
    /// Together with m_debugLateWar, m_turnZero and m_StandardGame, this selects the scenario;
    /// CreateGame checks them in the order civil war, late war, turn zero, and falls back to
    /// scenario 0.
    /// </summary>
    public Toggle m_chineseCivilWar;
    public Toggle m_debugLateWar;
    public Toggle m_turnZero;
    public Toggle m_StandardGame;

    /// <summary>
    /// These card toggles map to bits 2U, 4U and 8U of additionalCardFlags, the same bits tested
    /// against the purchased card flags.
    /// </summary>
    public Toggle m_promoPackOne;
    public Toggle m_promoPackTwo;
    public Toggle m_alternateSpaceRace;

    public Text m_timerValueText;

    public Toggle m_sidesStandard;
    public Toggle m_sidesRandom;
    public Toggle m_sidesBid;

    public Text m_SidesLabel;
    public Text m_SidesLabelPopup;
    public GameObject m_sidesPopup;

    public Text m_player1Name;
    public Text m_player2Name;

    public Avatar_UI m_player1Avatar;
    public Avatar_UI m_player2Avatar;

    public PlayerNodes m_player1Nodes;
    public PlayerNodes m_player2Nodes;

    public GameObject m_messagePopup;
    public GameObject m_messagePopupCancelButton;
    public GameObject m_gameTypePopup;
    public Text m_messagePopupTitle;
    public Text m_messagePopupText;

    /// <summary>
    /// Minimum time in seconds, measured with Time.time, that the wait popup stays up before a
    /// create reply is acted on.
    /// </summary>
    public float m_minDialogDisplayTime;

    /// <summary>
    /// Signed value: a positive value is bonus influence for the USA side and a negative value is
    /// bonus for the USSR side, as OnAdditionalInfluenceChanged splits it.
    /// </summary>
    public Slider m_AdditionalInfluence;

    public Text m_AdditionalInfluenceLabelUSA;

    public Text m_AdditionalInfluenceLabelUSSR;

    public GameObject m_inviteButton;

    public GameObject m_clearInviteButton;

    public Text m_GameTypeText;

    public Text m_GameTypePopupText;

    public GameObject m_additionalInfluenceBaseUSA;

    public GameObject m_additionalInfluenceBaseUSSR;

    public GameObject m_additionalInfluenceSliderBase;

    public Text m_userNameLabel;

    public Text m_userRatingLabel;

    /// <summary>
    /// Lock overlays shown whenever the matching toggle is made non-interactable because it has not
    /// been purchased.
    /// </summary>
    public GameObject m_promoPackOneLock;
    public GameObject m_promoPackTwoLock;
    public GameObject m_alternateSpaceRaceLock;
    public GameObject m_turnZeroLock;

    /// <summary>
    /// Handle of the running ProcessDelayTime coroutine, kept so it can be stopped on exit or
    /// cancel; null when none is running.
    /// </summary>
    private Coroutine m_delayCoroutine;

    /// <summary>
    /// User ID of the invited friend; 0 means the second slot is open and is sent as such.
    /// </summary>
    private uint m_inviteID;

    /// <summary>
    /// The invitee's two avatar indices: index 0 is shown in player slot 2 and index 1 in player
    /// slot 1, depending on whether the slots are swapped.
    /// </summary>
    private int m_inviteAvatarIndex0;

    private int m_inviteAvatarIndex1;

    /// <summary>
    /// Index into both PlayerTimers.s_playerTimerOptions and s_playerTimerText, so the two arrays
    /// must stay the same length.
    /// </summary>
    private int m_gameTimeIndex;

    /// <summary>
    /// 0 = standard sides, 1 = random, 2 = bid; CreateGame sends it shifted up by one.
    /// </summary>
    private int m_ChooseSidesMethod;

    /// <summary>
    /// Reply code held back while the minimum display time has not yet elapsed; it is valid only
    /// while m_bProcessCreateGameReply is true.
    /// </summary>
    private int m_createGameReplyData;

    private bool m_bMinDialogDisplayTimeReached;

    private bool m_bProcessCreateGameReply;

    /// <summary>
    /// When true, the local player sits in slot 2 and the invitee in slot 1; it only changes
    /// through SetPlayerSlotsSwapped and is reset on entry.
    /// </summary>
    private bool m_bPlayerSlotsSwapped;

    private InAppPurchaseWrapper m_InAppPurchase;

    /// <summary>
    /// m_InAppPurchase is only ever set here; while it stays null, every purchase check in
    /// OnEnterMenu, RetreiveSettings and CreateGame is skipped and all options stay usable.
    /// </summary>
    private void Start() {
        if( m_InAppPurchase == null ) {
            var go = GameObject.Find( "/InAppPurchase Manager" );
            if( go != null ) {
                m_InAppPurchase = go.GetComponent< InAppPurchaseWrapper >();
            }
        }
    }

    public new void OnEnterMenu()
    {
        // Settings must load before the timer label is drawn, because RetreiveSettings is what
        // sets m_gameTimeIndex.
        RetreiveSettings();
        UpdateTimerLabel();
        OnChooseSideButtonPressed();

        // Any previous invite is discarded below, so re-entering the menu always starts with an
        // open second slot.
        m_friendsList.Initialize(Network.m_Network, HandleClickOnSlot, this);

        m_player1Name.text = m_localPlayerProfile.displayName;
        m_player2Name.text = "(Open)";

        m_player1Avatar.SetAvatar(m_localPlayerProfile.userAvatar1);
        m_player2Avatar.SetAvatar(0);

        m_inviteAvatarIndex0 = 0;
        m_inviteAvatarIndex1 = 0;

        m_delayCoroutine = null;
        m_inviteID = 0U;
        m_bMinDialogDisplayTimeReached = false;
        m_bProcessCreateGameReply = false;

        m_gameTypePopup.SetActive(false);
        m_inviteButton.SetActive(true);
        m_clearInviteButton.SetActive(false);
        m_bPlayerSlotsSwapped = false;

        m_userNameLabel.text = UI_NetworkBase.m_localPlayerProfile.displayName;
        m_userRatingLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();

        // Runs after RetreiveSettings, which has already switched off any restored toggle that is
        // not purchased; here the unpurchased toggles are also made non-interactable and their
        // lock overlay is shown.
        if( m_InAppPurchase != null ) {
            var availableScenarios = m_InAppPurchase.GetAvailableScenarioFlags();
            if( m_turnZero != null ) {
                // Scenario flags are tested with 1U << scenario, so Turn Zero (scenario 3) is bit
                // 8U.
                m_turnZero.interactable = ( availableScenarios & 8U ) != 0;
                m_turnZeroLock.SetActive( !m_turnZero.interactable );
            }

            var availableCards = m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if( m_promoPackOne != null ) {
                m_promoPackOne.interactable = ( availableCards & 2U ) != 0;
                m_promoPackOneLock.SetActive( !m_promoPackOne.interactable );
            }
            if( m_promoPackTwo != null ) {
                m_promoPackTwo.interactable = ( availableCards & 4U ) != 0;
                m_promoPackTwoLock.SetActive( !m_promoPackTwo.interactable );
            }
            if( m_alternateSpaceRace != null ) {
                m_alternateSpaceRace.interactable = ( availableCards & 8U ) != 0;
                m_alternateSpaceRaceLock.SetActive( !m_alternateSpaceRace.interactable );
            }
        }
    }

    public void OnExitMenu(bool bUnderPopup)
    {
        // Settings are saved on every exit, so a choice left on screen is what the next visit
        // restores.
        this.m_friendsList.Destroy();
        this.StoreSettings();

        if(this.m_delayCoroutine != null)
        {
            base.StopCoroutine(this.m_delayCoroutine);
            this.m_delayCoroutine = null;
        }
    }

    /// <summary>
    /// Acts only when the state actually changes, so repeated calls with the same value cannot swap
    /// the names back by accident.
    /// </summary>
    public void SetPlayerSlotsSwapped(bool bSwapped)
    {
        if(m_bPlayerSlotsSwapped != bSwapped)
        {
            m_bPlayerSlotsSwapped = bSwapped;
            // Swaps the two name texts rather than rebuilding them, so an invitee name or "(Open)"
            // moves along with its slot.
            string text = m_player1Name.text;
            m_player1Name.text = m_player2Name.text;
            m_player2Name.text = text;
            // Each slot shows a fixed avatar field: slot 1 uses avatar index 1 and slot 2 uses
            // avatar index 0, whichever player sits there.
            if(m_bPlayerSlotsSwapped)
            {
                m_player1Avatar.SetAvatar(m_inviteAvatarIndex1);
                m_player2Avatar.SetAvatar(m_localPlayerProfile.userAvatar0);
            }
            else
            {
                m_player1Avatar.SetAvatar(m_localPlayerProfile.userAvatar1);
                m_player2Avatar.SetAvatar(m_inviteAvatarIndex0);
            }
        }
    }

    /// <summary>
    /// When several scenario toggles are on, the last one checked (Turn Zero) sets the label, and
    /// the popup stays open until exactly one is on.
    /// </summary>
    public void OnGameTypeChanged()
    {
        int enabledCount = 0;
        if(this.m_StandardGame != null && this.m_StandardGame.isOn)
        {
            this.m_GameTypeText.text = "Standard Game";
            enabledCount++;
        }
        if(this.m_chineseCivilWar != null && this.m_chineseCivilWar.isOn)
        {
            this.m_GameTypeText.text = "Chinese Civil War";
            enabledCount++;
        }
        if(this.m_debugLateWar != null && this.m_debugLateWar.isOn)
        {
            this.m_GameTypeText.text = "Late War";
            enabledCount++;
        }
        if(this.m_turnZero != null && this.m_turnZero.isOn)
        {
            this.m_GameTypeText.text = "Turn Zero";
            enabledCount++;
        }
        this.m_GameTypePopupText.text = this.m_GameTypeText.text;
        if(enabledCount == 1)
        {
            this.m_gameTypePopup.SetActive(false);
        }
    }

    /// <summary>
    /// Splits the signed slider into two non-negative bonuses; for example, a value of -2 gives
    /// additionalInfluenceUSA = -2 and additionalInfluenceUSSR = 2, so the labels read USA "+0"
    /// and USSR "+2" and only the USSR base is shown.
    /// </summary>
    public void OnAdditionalInfluenceChanged()
    {
        int additionalInfluenceUSA = (int)this.m_AdditionalInfluence.value;
        int additionalInfluenceUSSR = additionalInfluenceUSA * -1;
        // Bid mode forces both bonuses to zero for display, matching CreateGame, which sends 0
        // influence for bid.
        if(m_ChooseSidesMethod == 2)
        {
            additionalInfluenceUSA = (additionalInfluenceUSSR = 0);
        }
        this.m_AdditionalInfluenceLabelUSA.text = "+" + Math.Max(additionalInfluenceUSA, 0).ToString();
        this.m_AdditionalInfluenceLabelUSSR.text = "+" + Math.Max(additionalInfluenceUSSR, 0).ToString();
        this.m_additionalInfluenceBaseUSA.SetActive(additionalInfluenceUSA > 0);
        this.m_additionalInfluenceBaseUSSR.SetActive(additionalInfluenceUSSR > 0);
    }

    /// <summary>
    /// The drop target is ignored, and the drop is accepted only when the dragged object carries a
    /// UIP_FriendSlot.
    /// </summary>
    public void FriendInviteDropped(UI_DragSource src, UI_DropTarget target)
    {
        if(src != null)
        {
            UIP_FriendSlot friendSlot = src.gameObject.GetComponent<UIP_FriendSlot>();
            if(friendSlot != null)
            {
                // The name goes into whichever slot the local player does not hold, and only that
                // slot's avatar is refreshed.
                m_inviteID = friendSlot.GetUserID();
                (!m_bPlayerSlotsSwapped ? m_player2Name : m_player1Name).text = friendSlot.GetDisplayName();
                m_inviteAvatarIndex0 = friendSlot.GetFriendInfo().userAvatar0;
                m_inviteAvatarIndex1 = friendSlot.GetFriendInfo().userAvatar1;
                if(m_bPlayerSlotsSwapped)
                {
                    m_player1Avatar.SetAvatar(m_inviteAvatarIndex1);
                }
                else
                {
                    m_player2Avatar.SetAvatar(m_inviteAvatarIndex0);
                }
                m_inviteButton.SetActive(false);
                m_clearInviteButton.SetActive(true);
                // Tells the friends list that the drop was consumed.
                m_friendsList.m_bWasDragSuccessful = true;
            }
        }
    }

    /// <summary>
    /// Every notification type is accepted and ignored.
    /// </summary>
    public new void Notified(PopupNotificationType type, string childPopupName, object data = null)
    {
        switch(type)
        {
        case PopupNotificationType.PopupOpened:
            break;
        case PopupNotificationType.PopupClosedConfirm:
            break;
        case PopupNotificationType.PopupClosedCancel:
            break;
        case PopupNotificationType.PopupData:
            break;
        }
    }

    public void OnClearInviteButtonPressed()
    {
        // Undoes FriendInviteDropped: the invite ID goes back to 0 and the non-local slot returns
        // to "(Open)" with avatar 0.
        m_inviteID = 0U;
        (!m_bPlayerSlotsSwapped ? m_player2Name : m_player1Name).text = "(Open)";
        m_inviteAvatarIndex0 = 0;
        m_inviteAvatarIndex1 = 0;
        if(m_bPlayerSlotsSwapped)
        {
            m_player1Avatar.SetAvatar(m_inviteAvatarIndex1);
        }
        else
        {
            m_player2Avatar.SetAvatar(m_inviteAvatarIndex0);
        }
        m_inviteButton.SetActive(true);
        m_clearInviteButton.SetActive(false);
    }

    /// <summary>
    /// Cycles through the timer options and wraps from the last index back to 0; the lower bound
    /// check also recovers from a negative index.
    /// </summary>
    public void OnTimerButtonPressed()
    {
        this.m_gameTimeIndex++;
        if(this.m_gameTimeIndex < 0 || this.m_gameTimeIndex >= PlayerTimers.s_playerTimerOptions.Length)
        {
            this.m_gameTimeIndex = 0;
        }
        this.UpdateTimerLabel();
    }

    /// <summary>
    /// The last toggle that is on wins; if none is on, m_ChooseSidesMethod keeps its previous
    /// value, and the popup closes only when exactly one is on.
    /// </summary>
    public void OnChooseSideButtonPressed()
    {
        int enabledCount = 0;
        if(this.m_sidesStandard.isOn)
        {
            this.m_SidesLabel.text = "Choose Sides";
            this.m_ChooseSidesMethod = 0;
            enabledCount++;
        }
        if(this.m_sidesRandom.isOn)
        {
            this.m_SidesLabel.text = "Random Sides";
            this.m_ChooseSidesMethod = 1;
            enabledCount++;
        }
        if(this.m_sidesBid.isOn)
        {
            this.m_SidesLabel.text = "Bid for Sides";
            this.m_ChooseSidesMethod = 2;
            enabledCount++;
        }
        this.m_SidesLabelPopup.text = this.m_SidesLabel.text;
        if(enabledCount == 1)
        {
            this.m_sidesPopup.SetActive(false);
        }
        // Needed after every method change, because UpdateSidesLabel also shows or hides the
        // influence slider and refreshes its labels.
        this.UpdateSidesLabel();
    }

    /// <summary>
    /// Shows the wait popup without a cancel button and starts the minimum-display timer before the
    /// request is sent, so the reply cannot arrive before the timer exists.
    /// </summary>
    public void OnCreateGameButtonPressed()
    {
        this.m_messagePopupTitle.text = "Please Wait";
        this.m_messagePopupText.text = "Creating game...";
        this.m_messagePopup.SetActive(true);
        this.m_messagePopupCancelButton.SetActive(false);
        // Unity runs the coroutine up to its first yield right away, so with a zero or negative
        // display time the flag is already true when CreateGame sends the request.
        this.m_delayCoroutine = base.StartCoroutine(this.ProcessDelayTime(this.m_minDialogDisplayTime));
        this.CreateGame();
    }

    /// <summary>
    /// Stops the timer and clears both flags, so a reply that arrives later is held but never
    /// shown, because nothing will run the timer again.
    /// </summary>
    public void HandleCreateCanceled()
    {
        if(this.m_delayCoroutine != null)
        {
            base.StopCoroutine(this.m_delayCoroutine);
            this.m_delayCoroutine = null;
        }

        this.m_bMinDialogDisplayTimeReached = false;
        this.m_bProcessCreateGameReply = false;
    }

    protected override void NetworkStart()
    {
    }

    protected override void NetworkOnDestroy()
    {
    }

    /// <summary>
    /// Create replies are either handled at once or parked in m_createGameReplyData until
    /// ProcessDelayTime finishes; a later reply overwrites an earlier parked one.
    /// </summary>
    protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
    {
        base.NetworkEventCallback(eventType, eventData);
        if(eventType == NetworkEvent.EventType.Event_CreateGameReply)
        {
            if(this.m_bMinDialogDisplayTimeReached)
            {
                this.ProcessCreateGameReply(eventData);
            }
            else
            {
                this.m_createGameReplyData = eventData;
                this.m_bProcessCreateGameReply = true;
            }
        }
    }

    /// <summary>
    /// Passed to the friends list as its click handler; clicks on slots do nothing here.
    /// </summary>
    private void HandleClickOnSlot(UIP_FriendSlot slot, UIP_FriendSlot.ClickEventType evt)
    {
    }

    /// <summary>
    /// Keeps exactly one of the four PlayerNodes icons active in each slot for the current side
    /// method.
    /// </summary>
    private void UpdateSidesLabel()
    {
        switch(this.m_ChooseSidesMethod)
        {
            case 0:
                this.m_player1Nodes.avatarUS.SetActive(true);
                this.m_player1Nodes.avatarUSSR.SetActive(false);
                this.m_player1Nodes.avatarBid.SetActive(false);
                this.m_player1Nodes.avatarRandom.SetActive(false);
                this.m_player2Nodes.avatarUS.SetActive(false);
                this.m_player2Nodes.avatarUSSR.SetActive(true);
                this.m_player2Nodes.avatarBid.SetActive(false);
                this.m_player2Nodes.avatarRandom.SetActive(false);
                this.m_additionalInfluenceSliderBase.SetActive(true);
                break;
            case 1:
                this.m_player1Nodes.avatarUS.SetActive(false);
                this.m_player1Nodes.avatarUSSR.SetActive(false);
                this.m_player1Nodes.avatarBid.SetActive(false);
                this.m_player1Nodes.avatarRandom.SetActive(true);
                this.m_player2Nodes.avatarUS.SetActive(false);
                this.m_player2Nodes.avatarUSSR.SetActive(false);
                this.m_player2Nodes.avatarBid.SetActive(false);
                this.m_player2Nodes.avatarRandom.SetActive(true);
                this.m_additionalInfluenceSliderBase.SetActive(true);
                break;
            case 2:
                this.m_player1Nodes.avatarUS.SetActive(false);
                this.m_player1Nodes.avatarUSSR.SetActive(false);
                this.m_player1Nodes.avatarBid.SetActive(true);
                this.m_player1Nodes.avatarRandom.SetActive(false);
                this.m_player2Nodes.avatarUS.SetActive(false);
                this.m_player2Nodes.avatarUSSR.SetActive(false);
                this.m_player2Nodes.avatarBid.SetActive(true);
                this.m_player2Nodes.avatarRandom.SetActive(false);
                // Bid mode hides the slider; the OnAdditionalInfluenceChanged call that follows
                // also zeroes both bonus labels.
                this.m_additionalInfluenceSliderBase.SetActive(false);
                break;
        }
        this.OnAdditionalInfluenceChanged();
    }

    private void UpdateTimerLabel()
    {
        // Throws if m_gameTimeIndex is outside s_playerTimerText; callers keep it within
        // s_playerTimerOptions' range.
        this.m_timerValueText.text = PlayerTimers.s_playerTimerText[this.m_gameTimeIndex];
    }

    /// <summary>
    /// Pending keeps the wait text but enables cancel; success closes the popup and pops the scene
    /// with the "OnlineCreateGame_CreateSuccess" tag; failed and too-many-open show an error with
    /// cancel; any other code changes nothing.
    /// </summary>
    private void ProcessCreateGameReply(int eventData)
    {        
        ECreateGameError ecreateGameError = (ECreateGameError)eventData;
        if(ecreateGameError != ECreateGameError.NETMSG_CREATE_GAME_PENDING)
        {
            if(ecreateGameError != ECreateGameError.NETMSG_CREATE_GAME_SUCCESS)
            {
                if(ecreateGameError != ECreateGameError.NETMSG_CREATE_GAME_FAILED)
                {
                    if(ecreateGameError == ECreateGameError.NETMSG_CREATE_TOO_MANY_OPEN)
                    {
                        this.m_messagePopupTitle.text = "ERROR";
                        this.m_messagePopupText.text = "Creating this game failed.\nToo many games open.";
                        this.m_messagePopupCancelButton.SetActive(true);
                        this.m_messagePopup.SetActive(true);
                    }
                }
                else
                {
                    this.m_messagePopupTitle.text = "ERROR";
                    this.m_messagePopupText.text = "Creating this game failed.";
                    this.m_messagePopupCancelButton.SetActive(true);
                    this.m_messagePopup.SetActive(true);
                }
            }
            else
            {
                // Cleared only on success, so a later ProcessDelayTime run cannot show the same
                // success twice.
                this.m_bProcessCreateGameReply = false;

                m_messagePopup.SetActive( false );
                ScreenManager.instance.PopScene( "OnlineCreateGame_CreateSuccess" );
            }
        }
        else
        {
            this.m_messagePopupTitle.text = "Please Wait";
            this.m_messagePopupText.text = "Creating game...";
            this.m_messagePopupCancelButton.SetActive(true);
            this.m_messagePopup.SetActive(true);
        }
    }

    private void CreateGame()
    {
        GameParameters gameParameters;
        gameParameters = new GameParameters();

        // Built from the card toggles; for example, optional cards plus promo pack two gives 1U |
        // 4U = 5U.
        gameParameters.additionalCardFlags = 0U;
        if(m_optionalCards != null && m_optionalCards.isOn)
        {
            gameParameters.additionalCardFlags |= 1U;
        }
        if(m_promoPackOne != null && m_promoPackOne.isOn)
        {
            gameParameters.additionalCardFlags |= 2U;
        }
        if(m_promoPackTwo != null && m_promoPackTwo.isOn)
        {
            gameParameters.additionalCardFlags |= 4U;
        }
        if(m_alternateSpaceRace != null && m_alternateSpaceRace.isOn)
        {
            gameParameters.additionalCardFlags |= 8U;
        }

        // Only one scenario is sent even if several toggles are on, in the order civil war, late
        // war, turn zero, then standard (0).
        if(m_chineseCivilWar != null && m_chineseCivilWar.isOn)
        {
            gameParameters.scenario = 1;
        }
        else if(m_debugLateWar != null && m_debugLateWar.isOn)
        {
            gameParameters.scenario = 2;
        }
        else if(m_turnZero != null && m_turnZero.isOn)
        {
            gameParameters.scenario = 3;
        }
        else
        {
            gameParameters.scenario = 0;
        }

        if( m_InAppPurchase != null ) {
            // Check if the scenario / special game is selected is allowed.
            uint selectedScenario = ( 1U << gameParameters.scenario );
            if( ( selectedScenario & m_InAppPurchase.GetAvailableScenarioFlags() ) != selectedScenario ) {
                return;
            }
            // Check if the additional cards selected are allowed.
            if( ( gameParameters.additionalCardFlags & m_InAppPurchase.GetAvailableAdditionalCardFlags() ) != gameParameters.additionalCardFlags ) {
                // On either failed check, CreateGame returns without calling Network.CreateGame.
                return;
            }
        }

        // Maps 0/1/2 to 1/2/3; standard sides with swapped slots is sent as 0 instead of 1, so the
        // host can take the other side.
        int choosSides = this.m_ChooseSidesMethod + 1;
        if(choosSides == 1 && m_bPlayerSlotsSwapped) {
            choosSides = 0;
        }
        gameParameters.chooseSidesMethod = choosSides;
        // Bid (3) always sends 0 influence; otherwise the signed slider value is sent, truncated
        // to int.
        gameParameters.additionalInfluence = ( gameParameters.chooseSidesMethod == (int)EChooseSidesMethod.BID ) ? 0 : ( int ) m_AdditionalInfluence.value;

        // Two player slots: the invitee's ID, or 0 when the slot is open, then a second entry that
        // is always 0.
        uint[] invitationIds = new uint[2];
        invitationIds[0] = m_inviteID;
        invitationIds[1] = 0U;
        // The timer is sent as the option value itself, not as its index.
        Network.CreateGame(2U, invitationIds, (uint)(PlayerTimers.s_playerTimerOptions[m_gameTimeIndex]), gameParameters);
    }

    /// <summary>
    /// Sums Time.time deltas once per frame until the total reaches the limit, then sets the flag
    /// and handles any reply that arrived in the meantime.
    /// </summary>
    private IEnumerator ProcessDelayTime(float totalDelayTime)
    {
        float accumulatedTime = 0f;
        float previousTime = Time.time;
        this.m_bMinDialogDisplayTimeReached = false;
        while(accumulatedTime < totalDelayTime)
        {
            accumulatedTime += Time.time - previousTime;
            previousTime = Time.time;
            yield return new WaitForEndOfFrame();
        }
        // After this point NetworkEventCallback handles replies directly instead of parking them.
        this.m_bMinDialogDisplayTimeReached = true;
        if(this.m_bProcessCreateGameReply)
        {
            this.ProcessCreateGameReply(this.m_createGameReplyData);
        }
    }

    /// <summary>
    /// Each setting falls back to a default when the key is absent: standard game and standard
    /// sides default to on, every other toggle to off, and influence to 0.
    /// </summary>
    private void RetreiveSettings()
    {
        int prefValue = PlayerPrefs.GetInt("OnlineCreateGame_OptCards", 0);
        bool isOn = prefValue != 0;
        if(this.m_optionalCards != null)
        {
            this.m_optionalCards.isOn = isOn;
        }
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_PromoPackOne", 0);
        isOn = (prefValue != 0);
        if(this.m_promoPackOne != null)
        {
            this.m_promoPackOne.isOn = isOn;
        }
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_PromoPackTwo", 0);
        isOn = (prefValue != 0);
        if(this.m_promoPackTwo != null)
        {
            this.m_promoPackTwo.isOn = isOn;
        }
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_AlternateSpaceRace", 0);
        isOn = (prefValue != 0);
        if(this.m_alternateSpaceRace != null)
        {
            this.m_alternateSpaceRace.isOn = isOn;
        }
        if(this.m_StandardGame != null)
        {
            prefValue = PlayerPrefs.GetInt("OnlineCreateGame_Standard", 1);
            isOn = (prefValue != 0);
            this.m_StandardGame.isOn = isOn;
        }
        if(this.m_chineseCivilWar != null)
        {
            prefValue = PlayerPrefs.GetInt("OnlineCreateGame_ChineseCivilWar", 0);
            isOn = (prefValue != 0);
            this.m_chineseCivilWar.isOn = isOn;
        }
        if(this.m_debugLateWar != null)
        {
            prefValue = PlayerPrefs.GetInt("OnlineCreateGame_DebugLateWar", 0);
            isOn = (prefValue != 0);
            this.m_debugLateWar.isOn = isOn;
        }
        if(this.m_turnZero != null)
        {
            prefValue = PlayerPrefs.GetInt("OnlineCreateGame_TurnZero", 0);
            isOn = (prefValue != 0);
            this.m_turnZero.isOn = isOn;
        }

        // Restored choices that were never purchased are switched off; if Turn Zero is dropped,
        // Standard Game is switched on so a scenario is still selected.
        if(m_InAppPurchase != null) {
            var availableScenarios = m_InAppPurchase.GetAvailableScenarioFlags();
            if(this.m_turnZero != null && this.m_turnZero.isOn && ( availableScenarios & 8U ) == 0 ) {
                if(this.m_StandardGame != null) {
                    this.m_StandardGame.isOn = true;
                }
                this.m_turnZero.isOn = false;
            }

            var availableCards = m_InAppPurchase.GetAvailableAdditionalCardFlags();
            if(this.m_promoPackOne != null && this.m_promoPackOne.isOn && ( availableCards & 2U ) == 0 )
                this.m_promoPackOne.isOn = false;
            if(this.m_promoPackTwo != null && this.m_promoPackTwo.isOn && ( availableCards & 4U ) == 0 )
                this.m_promoPackTwo.isOn = false;
            if(this.m_alternateSpaceRace != null && this.m_alternateSpaceRace.isOn && ( availableCards & 8U ) == 0 )
                this.m_alternateSpaceRace.isOn = false;
        }

        // Called after the purchase checks so the label and popup reflect the corrected toggles.
        this.OnGameTypeChanged();

        // The saved value is a timer option value, not an index, so it is mapped back to an index
        // through GetClosestValue; an out-of-range result falls back to index 2, the same option
        // that is used as the default value.
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_Timer", PlayerTimers.s_playerTimerOptions[2]);
        this.m_gameTimeIndex = PlayerTimers.GetClosestValue(prefValue, PlayerTimers.s_playerTimerOptions);
        if(this.m_gameTimeIndex < 0 || this.m_gameTimeIndex >= PlayerTimers.s_playerTimerOptions.Length)
        {
            this.m_gameTimeIndex = 2;
        }
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_SidesStandard", 1);
        isOn = (prefValue != 0);
        Debug.Log("Value from OnlineCreateGame_SidesStandard = " + prefValue);
        this.m_sidesStandard.isOn = isOn;
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_SidesRandom", 0);
        isOn = (prefValue != 0);
        Debug.Log("Value from OnlineCreateGame_SidesRandom = " + prefValue);
        this.m_sidesRandom.isOn = isOn;
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_SidesBid", 0);
        isOn = (prefValue != 0);
        Debug.Log("Value from OnlineCreateGame_SidesBid = " + prefValue);
        this.m_sidesBid.isOn = isOn;
        // Sets m_ChooseSidesMethod and icon visibility from the restored side toggles before
        // influence is restored, so bid mode zeroes the labels.
        this.OnChooseSideButtonPressed();
        prefValue = PlayerPrefs.GetInt("OnlineCreateGame_AdditionalInfluence", 0);
        Debug.Log("Value from OnlineCreateGame_AdditionalInfluence = " + prefValue);
        this.m_AdditionalInfluence.value = (float)prefValue;
        this.OnAdditionalInfluenceChanged();
    }

    /// <summary>
    /// Each toggle is saved as 1 when present and on, and as 0 otherwise; the timer is saved as its
    /// option value and influence as a truncated int.
    /// </summary>
    private void StoreSettings()
    {
        string key = "OnlineCreateGame_OptCards";
        int num;
        if(this.m_optionalCards != null && this.m_optionalCards.isOn)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        PlayerPrefs.SetInt(key, num);
        string key2 = "OnlineCreateGame_PromoPackOne";
        int num2;
        if(this.m_promoPackOne != null && this.m_promoPackOne.isOn)
        {
            num2 = 1;
        }
        else
        {
            num2 = 0;
        }
        PlayerPrefs.SetInt(key2, num2);
        string key3 = "OnlineCreateGame_PromoPackTwo";
        int num3;
        if(this.m_promoPackTwo != null && this.m_promoPackTwo.isOn)
        {
            num3 = 1;
        }
        else
        {
            num3 = 0;
        }
        PlayerPrefs.SetInt(key3, num3);
        string key4 = "OnlineCreateGame_AlternateSpaceRace";
        int num4;
        if(this.m_alternateSpaceRace != null && this.m_alternateSpaceRace.isOn)
        {
            num4 = 1;
        }
        else
        {
            num4 = 0;
        }
        PlayerPrefs.SetInt(key4, num4);
        string key5 = "OnlineCreateGame_Standard";
        int num5;
        if(this.m_StandardGame != null && this.m_StandardGame.isOn)
        {
            num5 = 1;
        }
        else
        {
            num5 = 0;
        }
        PlayerPrefs.SetInt(key5, num5);
        string key6 = "OnlineCreateGame_ChineseCivilWar";
        int num6;
        if(this.m_chineseCivilWar != null && this.m_chineseCivilWar.isOn)
        {
            num6 = 1;
        }
        else
        {
            num6 = 0;
        }
        PlayerPrefs.SetInt(key6, num6);
        string key7 = "OnlineCreateGame_DebugLateWar";
        int num7;
        if(this.m_debugLateWar != null && this.m_debugLateWar.isOn)
        {
            num7 = 1;
        }
        else
        {
            num7 = 0;
        }
        PlayerPrefs.SetInt(key7, num7);
        string key8 = "OnlineCreateGame_TurnZero";
        int num8;
        if(this.m_turnZero != null && this.m_turnZero.isOn)
        {
            num8 = 1;
        }
        else
        {
            num8 = 0;
        }
        PlayerPrefs.SetInt(key8, num8);
        PlayerPrefs.SetInt("OnlineCreateGame_Timer", PlayerTimers.s_playerTimerOptions[m_gameTimeIndex]);
        string key9 = "OnlineCreateGame_SidesStandard";
        int num9;
        if(this.m_sidesStandard != null && this.m_sidesStandard.isOn)
        {
            num9 = 1;
        }
        else
        {
            num9 = 0;
        }
        PlayerPrefs.SetInt(key9, num9);
        string key10 = "OnlineCreateGame_SidesRandom";
        int num10;
        if(this.m_sidesRandom != null && this.m_sidesRandom.isOn)
        {
            num10 = 1;
        }
        else
        {
            num10 = 0;
        }
        PlayerPrefs.SetInt(key10, num10);
        string key11 = "OnlineCreateGame_SidesBid";
        int num11;
        if(this.m_sidesBid != null && this.m_sidesBid.isOn)
        {
            num11 = 1;
        }
        else
        {
            num11 = 0;
        }
        PlayerPrefs.SetInt(key11, num11);
        PlayerPrefs.SetInt("OnlineCreateGame_AdditionalInfluence", (int)m_AdditionalInfluence.value);
    }

    /// <summary>
    /// Marked Serializable so each slot's four icon objects can be set in the Unity inspector.
    /// </summary>
    [Serializable]
    public struct PlayerNodes
    {
        public GameObject avatarUS;

        public GameObject avatarUSSR;

        public GameObject avatarBid;

        public GameObject avatarRandom;
    }
}
