/*
 * Shows one online game read-only and carries out the single action its right button offers.
 * SetGameData must run before OnEnterMenu, which reads the stored ShortSaveStruct and ownership
 * and invite flags to fill labels, toggles, side markers and influence. Both OnEnterMenu and
 * OnJoinGameButtonPressed decide in the same order: owner, then invited, then open second seat,
 * then anything else. That gives delete, accept invite, join, or withdraw; delete and withdraw
 * pass through the confirm popup and OnConfirmPopupConfirmPressed. A join keeps a wait popup up
 * for at least m_minDialogDisplayTime, and NetworkEventCallback buffers replies until
 * ProcessDelayTime opens the gate and ProcessJoinGameReply acts on them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using RapidJSON;

public class UI_OnlineJoinViewGame : UI_NetworkBase, INotifyParentMenu
{
	/// <summary>
	/// Side markers for one player's slot; UpdateSidesLabel turns exactly one of the four on per
	/// player, for the choose-sides method.
	/// </summary>
	[Serializable]
	public struct PlayerNodes
	{
		public GameObject avatarUS;
		public GameObject avatarUSSR;
		public GameObject avatarBid;
		public GameObject avatarRandom;
	}

	// ------------------------------------------------------------------------
	// Public Members
	// ------------------------------------------------------------------------
	// Games Options
	public Toggle m_optionalCards;
	public Toggle m_promoPackOne;
	public Toggle m_promoPackTwo;
	public Toggle m_alternateSpaceRace;

	public Text m_timerValueText;
	public Text m_SidesLabel;

	// Pieces and Sides
	public Text m_player1Name;
	public Text m_player2Name;
	public Avatar_UI m_player1Avatar;
	public Avatar_UI m_player2Avatar;
	public PlayerNodes m_player1Nodes;
	public PlayerNodes m_player2Nodes;

    public GameObject m_messagePopup;
    public GameObject m_messagePopupCancelButton;
    public Text m_messagePopupTitle;
    public Text m_messagePopupText;
    public float m_minDialogDisplayTime;

    // Additional Awards
    public Text m_AdditionalInfluenceLabelUSA;
    public Text m_AdditionalInfluenceLabelUSSR;
    public Text m_GameTypeText;
    public Text m_GameTypePopupText;
    public GameObject m_additionalInfluenceBaseUSA;
    public GameObject m_additionalInfluenceBaseUSSR;

    // Profile Popup
    public UIP_ProfilePopup m_profilePopup;
    public AutoType m_RightButtonText;

    public GameObject m_confirmPopup;
    public Text m_confirmPopupText;

    public Text m_userNameLabel;
    public Text m_userRatingLabel;

    private Coroutine m_delayCoroutine;

	// ------------------------------------------------------------------------
	// Private Members
	// ------------------------------------------------------------------------

	// Game Options
	private int m_ChooseSidesMethod;

    private int m_joinGameReplyData;

    /// <summary>
    /// While false, join replies are stored in m_joinGameReplyData instead of shown, so the wait
    /// popup lasts at least the minimum time.
    /// </summary>
    private bool m_bMinDialogDisplayTimeReached;
    private bool m_bProcessJoinGameReply;

    private ShortSaveStruct m_gameData;
    /// <summary>
    /// True when the game's player1ID equals the local user ID; decides delete versus withdraw and
    /// outranks the invited flag.
    /// </summary>
    private bool m_bIsPlayerOwner;
    private bool m_bIsPlayerInvited;

    /// <summary>
    /// User IDs behind the left and right player slots after any fixed-side swap; OnPlayerPressed
    /// treats values of zero or below as an empty seat.
    /// </summary>
    private Int32 m_playerL_ID;
    private Int32 m_playerR_ID;

    /// <summary>
    /// Looked up by scene path in Start; while null, OnJoinGameButtonPressed skips the ownership
    /// checks entirely.
    /// </summary>
    private InAppPurchaseWrapper m_InAppPurchase;

    // ------------------------------------------------------------------------
    // MonoBehaviour
    // ------------------------------------------------------------------------

    // Use this for initialization
    void Start()
    {
        if (m_InAppPurchase == null)
        {
            GameObject goInApp = GameObject.Find("/InAppPurchase Manager");
            if (goInApp != null)
            {
                m_InAppPurchase = goInApp.GetComponent<InAppPurchaseWrapper>();
            }
        }
    }

    // ------------------------------------------------------------------------
    // Public
    // ------------------------------------------------------------------------
    public void OnEnterMenu()
    {
        // Precedence: owner over invited over an open second seat, where player2ID of zero or
        // below means no second player; it must match OnJoinGameButtonPressed.
        if (m_bIsPlayerOwner)
        {
            m_RightButtonText.SetMessage("DELETE GAME");
        }
        else if (m_bIsPlayerInvited)
        {
            m_RightButtonText.SetMessage("ACCEPT INVITE");
        }
        else if (m_gameData.player2ID <= 0)
        {
            m_RightButtonText.SetMessage("JOIN GAME");
        }
        else
        {
            m_RightButtonText.SetMessage("LEAVE GAME");
        }

        // Each refresh reads only m_gameData, so the screen reflects whatever SetGameData last
        // stored.
        OnGameTypeChanged();
        UpdateTimerLabel();
        OnChooseSideButtonPressed();
        OnAdditionalInfluenceChanged();

        // This screen is view only for all players.
        // Always turn off toggle interaction for this screen
        if (m_optionalCards != null)
        {
            m_optionalCards.interactable = false;
        }
        if (m_promoPackOne != null)
        {
            m_promoPackOne.interactable = false;
        }
        if (m_promoPackTwo != null)
        {
            m_promoPackTwo.interactable = false;
        }
        if (m_alternateSpaceRace != null)
        {
            m_alternateSpaceRace.interactable = false;
        }

        // Resets join state from an earlier visit; OnExitMenu has already stopped any running
        // coroutine.
        m_delayCoroutine = null;
        m_bMinDialogDisplayTimeReached = false;
        m_bProcessJoinGameReply = false;

        m_userNameLabel.text = m_localPlayerProfile.displayName;
        m_userRatingLabel.text = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
    }

    public void OnExitMenu(bool bUnderPopup)
    {
        if (m_delayCoroutine != null)
        {
            StopCoroutine(m_delayCoroutine);
            m_delayCoroutine = null;
        }
    }

    public void SetGameData(ShortSaveStruct data, bool bIsPlayerInvited)
    {
        m_gameData = data;
        // The owner is whoever created the game as player 1.
        m_bIsPlayerOwner = (data.player1ID == m_localPlayerProfile.userID);
        m_bIsPlayerInvited = bIsPlayerInvited;
    }

    public void OnConfirmPopupCancelPressed()
    {
        m_confirmPopup.SetActive(false);
    }

    public void OnConfirmPopupConfirmPressed()
    {
        m_confirmPopup.SetActive(false);

        // The confirm popup is only opened for a delete (owner) or a withdraw, so every non-owner
        // confirmation is a withdraw.
        if (m_bIsPlayerOwner)
        {
            TwilightLib.NetworkDeleteGame((UInt32)m_gameData.gameID);

            // Return to the lobby!
            ScreenManager.instance.GoToScene(ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_DeleteGame");
        }
        else
        {
            TwilightLib.NetworkWithdrawFromGame((UInt32)m_gameData.gameID);

            // Return to the lobby!
            ScreenManager.instance.GoToScene(ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_WithdrawGame");
        }
    }

    public void SetPlayerSlotsSwapped(bool bSwapped)
    {
    }

    public void OnGameTypeChanged()
    {
        if (m_optionalCards != null)
        {
            // useOptionalCards is a bit set: 1 optional cards, 2 promo pack one, 4 promo pack two,
            // 8 alternate space race. Example: 6 turns on both promo packs only.
            m_optionalCards.isOn = ((m_gameData.useOptionalCards & 1) != 0) ? true : false;
            Debug.Log("View Game Data, useOptionalCards = " + m_optionalCards.isOn);
        }
        if (m_promoPackOne != null)
        {
            m_promoPackOne.isOn = ((m_gameData.useOptionalCards & 2) != 0) ? true : false;
            Debug.Log("View Game Data, promoPackOne = " + m_promoPackOne.isOn);
        }
        if (m_promoPackTwo != null)
        {
            m_promoPackTwo.isOn = ((m_gameData.useOptionalCards & 4) != 0) ? true : false;
            Debug.Log("View Game Data, promoPackTwo = " + m_promoPackTwo.isOn);
        }
        if (m_alternateSpaceRace != null)
        {
            m_alternateSpaceRace.isOn = ((m_gameData.useOptionalCards & 8) != 0) ? true : false;
            Debug.Log("View Game Data, alternateSpaceRace = " + m_alternateSpaceRace.isOn);
        }

        if (m_gameData.scenario == (int)EScenarioType.CHINESECIVILWAR)
        {
            m_GameTypeText.text = "Chinese Civil War";
        }
        else if (m_gameData.scenario == (int)EScenarioType.LATEWAR)
        {
            m_GameTypeText.text = "Late War";
        }
        else if (m_gameData.scenario == (int)EScenarioType.TURNZERO)
        {
            m_GameTypeText.text = "Turn Zero";
        }
        else
        {
            // Any scenario value not matched above is shown as the standard game.
            m_GameTypeText.text = "Standard Game";
        }
    }

    public void OnAdditionalInfluenceChanged()
    {
        // One signed value encodes both sides: positive goes to the USA, negative to the USSR.
        // Example: -2 shows USA "+0" with its base hidden and USSR "+2" with its base shown; 0
        // hides both bases.
        int nInfluenceUSA = m_gameData.additionalInfluence;
        int nInfluenceUSSR = (nInfluenceUSA * -1);
        m_AdditionalInfluenceLabelUSA.text = ("+" + Math.Max(nInfluenceUSA, 0));
        m_AdditionalInfluenceLabelUSSR.text = ("+" + Math.Max(nInfluenceUSSR, 0));
        m_additionalInfluenceBaseUSA.SetActive((nInfluenceUSA > 0));
        m_additionalInfluenceBaseUSSR.SetActive((nInfluenceUSSR > 0));
    }

    public void FriendInviteDropped(UI_DragSource src, UI_DropTarget target)
    {
    }

    public void Notified(PopupNotificationType type, string childPopupName, object data = null)
    {
        switch( type )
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
    }

    public void OnTimerButtonPressed()
    {
    }

    public void OnChooseSideButtonPressed()
    {
        // BID and RANDOM place player 1 left and player 2 right; any other method is fixed sides,
        // where the order depends on whether it is CREATORUS.
        EChooseSidesMethod eChooseSidesMethod = (EChooseSidesMethod)m_gameData.chooseSidesMethod;

        if (eChooseSidesMethod == EChooseSidesMethod.BID)
        {
            m_player1Name.text = m_gameData.player1Name;
            m_player2Name.text = m_gameData.player2Name;
            m_player1Avatar.SetAvatar(m_gameData.player1Avatar1);
            m_player2Avatar.SetAvatar(m_gameData.player2Avatar0);
            m_SidesLabel.text = "Bid for Sides";
            m_ChooseSidesMethod = 2;
            m_playerL_ID = m_gameData.player1ID;
            m_playerR_ID = m_gameData.player2ID;
        }
        else if (eChooseSidesMethod == EChooseSidesMethod.RANDOM)
        {
            m_player1Name.text = m_gameData.player1Name;
            m_player2Name.text = m_gameData.player2Name;
            m_player1Avatar.SetAvatar(m_gameData.player1Avatar1);
            m_player2Avatar.SetAvatar(m_gameData.player2Avatar0);
            m_SidesLabel.text = "Random Sides";
            m_ChooseSidesMethod = 1;
            m_playerL_ID = m_gameData.player1ID;
            m_playerR_ID = m_gameData.player2ID;
        }
        else
        {
            if (eChooseSidesMethod == EChooseSidesMethod.CREATORUS)
            {
                m_player1Name.text = m_gameData.player1Name;
                m_player2Name.text = m_gameData.player2Name;
                m_player1Avatar.SetAvatar(m_gameData.player1Avatar1);
                m_player2Avatar.SetAvatar(m_gameData.player2Avatar0);
                m_playerL_ID = m_gameData.player1ID;
                m_playerR_ID = m_gameData.player2ID;
            }
            else
            {
                // For fixed sides that are not CREATORUS, the creator (player 1) is shown on the
                // right, and the left and right IDs are swapped to match.
                m_player1Name.text = m_gameData.player2Name;
                m_player2Name.text = m_gameData.player1Name;
                m_player1Avatar.SetAvatar(m_gameData.player2Avatar1);
                m_player2Avatar.SetAvatar(m_gameData.player1Avatar0);
                m_playerL_ID = m_gameData.player2ID;
                m_playerR_ID = m_gameData.player1ID;
            }
            m_SidesLabel.text = "Fixed Sides";
            m_ChooseSidesMethod = 0;

            // Only the fixed-sides branch replaces a null or empty name with "(OPEN)"; bid and
            // random show the stored name as is.
            if(string.IsNullOrEmpty(m_player1Name.text))
            {
                m_player1Name.text = "(OPEN)";
            }
            if (string.IsNullOrEmpty(m_player2Name.text))
            {
                m_player2Name.text = "(OPEN)";
            }
        }

        // Turns on the side markers for m_ChooseSidesMethod and refreshes the influence labels.
        UpdateSidesLabel();
    }

    public void OnJoinGameButtonPressed()
    {
        // Require player to own the game type and additional card options for this specific game data
        if (m_InAppPurchase != null)
        {
            // The ownership check guards every branch below, including delete and withdraw.
            // Example: scenario 3 needs flag 8 among the owned scenario flags, or the method
            // returns without feedback.
            uint targetScenarioFlag = 0x01U << m_gameData.scenario;
            if ((targetScenarioFlag & m_InAppPurchase.GetAvailableScenarioFlags()) != targetScenarioFlag)
            {
                // Error, cannot join this game
                return;
            }
            // Every optional-card bit the game uses must be owned; otherwise the method returns
            // without feedback.
            if ((m_gameData.useOptionalCards & m_InAppPurchase.GetAvailableAdditionalCardFlags()) != m_gameData.useOptionalCards)
            {
                // Error, cannot join this game
                return;
            }
        }

        if (m_bIsPlayerOwner)
        {
            // User owns this game, pressing the button deletes the game

            // Player is attempting to delete a game
            // Confirm that the player wants to delete this game
            m_confirmPopup.SetActive(true);
            m_confirmPopupText.text = "Do you want to delete this game?";
        }
        else if (m_bIsPlayerInvited)
        {
            // Player is attempting to accept an invite from another player!

            TwilightLib.NetworkAcceptGameInvite((UInt32)m_gameData.gameID);

            // Return to the lobby!
            ScreenManager.instance.GoToScene(ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_AcceptInvite");
        }
        else if (m_gameData.player2ID <= 0)
        {
            // Player is attempting to join an open game; the reply returns to the lobby or shows the error
            m_messagePopupTitle.text = "Please Wait";
            m_messagePopupText.text = "Joining game...";
            m_messagePopup.SetActive(true);
            m_messagePopupCancelButton.SetActive(false);
            m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
            // The result arrives as Event_JoinGameReply in NetworkEventCallback, possibly before
            // ProcessDelayTime has finished.
            TwilightLib.NetworkJoinGame(m_gameData.gameID);
        }
        else
        {
            // Player is attempting to withdraw from this game they are playing
            // Confirm that the player intends to withdraw from the game
            m_confirmPopup.SetActive(true);
            m_confirmPopupText.text = "Are you sure you want\nto withdraw from\nthis game?";
        }
    }

    public void OnPlayerPressed(bool bIsRightPlayer)
    {
        // After a fixed-side swap, the right slot may hold the creator, so the IDs set by
        // OnChooseSideButtonPressed are used instead of the raw game data.
        int userID = (bIsRightPlayer) ? m_playerR_ID : m_playerL_ID;
        Debug.Log("ID Selected: " + userID);

        // An ID of zero or below marks an empty seat, so no profile popup opens; a positive value
        // fits the uint cast.
        if(userID > 0)
        {
            m_profilePopup.gameObject.SetActive(true);
            m_profilePopup.DisplayPlayerProfile((uint)userID);
        }
    }

    /// <summary>
    /// Stops the timer and clears both flags but leaves the popup itself as it is.
    /// </summary>
    public void HandleCreateCanceled()
    {
        // Stop waiting for the join game reply since the message display coroutine no longer needs to wait for the async join process
        if (m_delayCoroutine != null)
        {
            StopCoroutine(m_delayCoroutine);
            m_delayCoroutine = null;
        }
        m_bMinDialogDisplayTimeReached = false;
        m_bProcessJoinGameReply = false;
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

        // This screen handles only join replies, and does so for every Event_JoinGameReply it
        // receives, with no check that it started a join.
        if (eventType == NetworkEvent.EventType.Event_JoinGameReply)
        {
            if (m_bMinDialogDisplayTimeReached)
            {
                ProcessJoinGameReply(eventData);
            }
            else
            {
                m_joinGameReplyData = eventData;
                m_bProcessJoinGameReply = true;
            }
        }
    }

    // ------------------------------------------------------------------------
    // Private
    // ------------------------------------------------------------------------

    private void UpdateSidesLabel()
    {
        // Each case shows one marker per player: US left and USSR right for fixed sides, random on
        // both, or bid on both.
        switch (m_ChooseSidesMethod)
        {
            case 0:
                m_player1Nodes.avatarUS.SetActive( true );
                m_player1Nodes.avatarUSSR.SetActive( false );
                m_player1Nodes.avatarBid.SetActive( false );
                m_player1Nodes.avatarRandom.SetActive( false );


                m_player2Nodes.avatarUS.SetActive( false );
                m_player2Nodes.avatarUSSR.SetActive( true );
                m_player2Nodes.avatarBid.SetActive( false );
                m_player2Nodes.avatarRandom.SetActive( false );
                break;
            case 1:
                m_player1Nodes.avatarUS.SetActive( false );
                m_player1Nodes.avatarUSSR.SetActive( false );
                m_player1Nodes.avatarBid.SetActive( false );
                m_player1Nodes.avatarRandom.SetActive( true );


                m_player2Nodes.avatarUS.SetActive( false );
                m_player2Nodes.avatarUSSR.SetActive( false );
                m_player2Nodes.avatarBid.SetActive( false );
                m_player2Nodes.avatarRandom.SetActive( true );
                break;
            case 2:
                m_player1Nodes.avatarUS.SetActive( false );
                m_player1Nodes.avatarUSSR.SetActive( false );
                m_player1Nodes.avatarBid.SetActive( true );
                m_player1Nodes.avatarRandom.SetActive( false );


                m_player2Nodes.avatarUS.SetActive( false );
                m_player2Nodes.avatarUSSR.SetActive( false );
                m_player2Nodes.avatarBid.SetActive( true );
                m_player2Nodes.avatarRandom.SetActive( false );
                break;
        }
        OnAdditionalInfluenceChanged();
    }

    private void UpdateTimerLabel()
    {
        // updateTime is a number of seconds, formatted for display by PlayerTimers.
        m_timerValueText.text = PlayerTimers.GetTimeStringFromSeconds( m_gameData.updateTime );
    }

    private void ProcessJoinGameReply(int eventData)
    {
        // Cleared first so only PENDING leaves the deferred flag set; an unrecognized code changes
        // nothing else and leaves the flag false.
        m_bProcessJoinGameReply = false;
        switch ((EJoinGameError)eventData)
        {
            case EJoinGameError.NETMSG_JOIN_GAME_PENDING:
                // PENDING keeps the "Joining game..." text and only lets the player cancel,
                // because another reply is still expected.
                m_bProcessJoinGameReply = true;
                m_messagePopupCancelButton.SetActive(true);
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_SUCCESS:
                m_messagePopup.SetActive(false);
                // Return to the lobby!
                ScreenManager.instance.GoToScene(ScreenManager.SceneNameRefs.OnlineLobby, "GameDetails_JoinGame");
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_MISSING:
                ShowJoinError("Joining this game failed.\nThe game no longer exists.");
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_FULL:
                ShowJoinError("Joining this game failed.\nThe game is full.");
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_DISCONNECTED:
                ShowJoinError("Joining this game failed.\nNetwork connection was lost.");
                break;
        }
    }

    /// <summary>
    /// Reuses the wait popup for errors and enables its cancel button so the player can dismiss it.
    /// </summary>
    private void ShowJoinError(string text)
    {
        m_messagePopupTitle.text = "ERROR";
        m_messagePopupText.text = text;
        m_messagePopupCancelButton.SetActive(true);
        m_messagePopup.SetActive(true);
    }

    /// <summary>
    /// Same minimum-display timer as the game list screen, but it only replays a buffered join
    /// reply. A zero or negative delay opens the gate during StartCoroutine, before NetworkJoinGame
    /// is called.
    /// </summary>
    private IEnumerator ProcessDelayTime(float totalDelayTime)
    {
        float accumulatedTime = 0;
        float previousTime = Time.time;
        m_bMinDialogDisplayTimeReached = false;
        while (accumulatedTime < totalDelayTime)
        {
            // Sums scaled frame deltas; the first pass adds zero, so the total reaches
            // totalDelayTime after enough end-of-frame yields.
            accumulatedTime += Time.time - previousTime;
            previousTime = Time.time;
            yield return new WaitForEndOfFrame();
        }
        
        m_bMinDialogDisplayTimeReached = true;
        if (m_bProcessJoinGameReply)
        {
            ProcessJoinGameReply(m_joinGameReplyData);
        }
    }
}
