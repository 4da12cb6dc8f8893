/*
 * Lists open online games as slot prefabs and runs a direct join, keeping a "Please Wait" popup up
 * for at least m_minDialogDisplayTime while network requests are pending. OnEnterMenu requests the
 * list. NetworkEventCallback then either builds it at once or sets a deferred flag, and
 * ProcessDelayTime replays the deferred work when its timer ends. Join replies use the same
 * pattern through m_bProcessJoinGameReply and m_joinGameReplyData. A slot click either hands the
 * game to the view-and-join screen or stores the slot and shows a confirm popup, after which
 * HandleJoinConfirmed or HandleJoinCanceled continues. Games are hidden unless the player owns
 * their scenario and card options.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using RapidJSON;

public class UI_OnlineFindGame : UI_NetworkBase
{
    // ------------------------------------------------------------------------
    // Public Members
    // ------------------------------------------------------------------------

    public GameObject m_gameSlotPrefab;
    public Transform m_contentContainer; // Scroll view content container

    public GameObject m_confirmJoinPopup;
    public GameObject m_noGamesMessage;

    public GameObject m_messagePopup;
    public GameObject m_messagePopupCancelButton;
    public Text m_messagePopupTitle;
    public Text m_messagePopupText;
    public float m_minDialogDisplayTime;

    public AudioSource m_slotSelectedAudio;
    public UI_OnlineJoinViewGame m_joinGameScreen;

    public Text m_userNameLabel;
    public Text m_userRatingLabel;

    private Coroutine m_delayCoroutine;
    private List<UIP_GameSlot> m_gameSlots;

    // we need to store the slot that the player is attempting to join during any async process
    private UIP_GameSlot m_joinGameSelectSlot;
    /// <summary>
    /// Reply code from Event_JoinGameReply, held until ProcessDelayTime finishes and replays it
    /// through ProcessJoinGameReply.
    /// </summary>
    private int m_joinGameReplyData;

    /// <summary>
    /// Gate shared by the list request and the join flow: while false, incoming network results are
    /// stored rather than shown, so the wait popup cannot vanish before the minimum time.
    /// </summary>
    private bool m_bMinDialogDisplayTimeReached;
    /// <summary>
    /// Set when a join reply arrived before the minimum display time ended; ProcessDelayTime checks
    /// it to replay m_joinGameReplyData.
    /// </summary>
    private bool m_bProcessJoinGameReply;
    /// <summary>
    /// Set when the refreshed list arrived early; BuildAvailableGameList clears it and hides the
    /// popup on that deferred path.
    /// </summary>
    private bool m_bBuildAvailableGameList;

    /// <summary>
    /// Looked up by scene path in Start; while null, BuildAvailableGameList leaves all scenario and
    /// card flags set, so no game is filtered out.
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

        if (m_confirmJoinPopup != null)
        {
            m_confirmJoinPopup.SetActive(false);
        }

        if (m_messagePopup != null)
        {
            m_messagePopup.SetActive(false);
        }
    }

    // ------------------------------------------------------------------------
    // Public
    // ------------------------------------------------------------------------

    public void OnEnterMenu()
    {
        // Clears state that may linger from an earlier visit, because OnExitMenu only stops the
        // coroutine and destroys the slots.
        m_confirmJoinPopup.SetActive(false);
        m_messagePopup.SetActive(false);

        // The handle is dropped, not stopped, because OnExitMenu already stopped any running
        // coroutine; RequestAvailableGameList sets it again below.
        m_delayCoroutine = null;
        // The list is created lazily here, so ClearAvailableGameList, which OnExitMenu also calls,
        // depends on OnEnterMenu having run at least once.
        if (m_gameSlots == null)
        {
            m_gameSlots = new List<UIP_GameSlot>();
        }
        m_joinGameSelectSlot = null;

        m_bMinDialogDisplayTimeReached = false;
        m_bProcessJoinGameReply = false;
        m_bBuildAvailableGameList = false;

        // Starts the timer and the network refresh; the list itself is built later, from
        // NetworkEventCallback or ProcessDelayTime.
        RequestAvailableGameList();

        m_userNameLabel.text = m_localPlayerProfile.displayName;
        m_userRatingLabel.text = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
    }

    public void OnExitMenu(bool bUnderPopup)
    {
            // Stop waiting for the join game reply since this screen is now closed
            ClearAvailableGameList();
            if (m_delayCoroutine != null)
            {
                StopCoroutine(m_delayCoroutine);
                m_delayCoroutine = null;
            }
    }

    /// <summary>
    /// Precondition: m_joinGameSelectSlot was set by HandleClickOnSlot's confirm-popup branch;
    /// otherwise GetNetworkGameID dereferences null.
    /// </summary>
    public void HandleJoinConfirmed()
    {
        m_messagePopupTitle.text = "Please Wait";
        m_messagePopupText.text = "Joining game...";
        m_messagePopup.SetActive(true);
        m_messagePopupCancelButton.SetActive(false);

        // Keep this message on screen throughout the join process.
        // Coroutines guarantee that this will not return early without checking the flag.
        m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));

        // The reply returns asynchronously as Event_JoinGameReply, and because the slot is stored,
        // NetworkEventCallback accepts it.
        TwilightLib.NetworkJoinGame((int)m_joinGameSelectSlot.GetNetworkGameID());
    }

    public void HandleJoinCanceled()
    {
        // Stop waiting for the join game reply since the message display coroutine no longer needs to wait for the async join process
        if (m_delayCoroutine != null)
        {
            StopCoroutine(m_delayCoroutine);
            m_delayCoroutine = null;
        }
        // Deselects the slot visually and clears it, so any later join reply is ignored by
        // NetworkEventCallback.
        m_joinGameSelectSlot.TurnOnSelectedMode(false);
        m_joinGameSelectSlot = null;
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

        switch (eventType)
        {
            case NetworkEvent.EventType.Event_AvailableGamesRefreshed:
                // If the timer already ended, the popup is hidden here because
                // BuildAvailableGameList only hides it when the deferred flag is set.
                if (m_bMinDialogDisplayTimeReached)
                {
                    m_messagePopup.SetActive(false);

                    BuildAvailableGameList();
                }
                else
                {
                    m_bBuildAvailableGameList = true;
                }

                break;

            case NetworkEvent.EventType.Event_JoinGameReply:
                // Only process this if a join game process is actually waiting for a reply
                if (m_joinGameSelectSlot != null)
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
                break;
        }
    }

    // ------------------------------------------------------------------------
    // Private
    // ------------------------------------------------------------------------

    private void RequestAvailableGameList()
    {
        DisplayNoGamesMessage(false);

        m_messagePopupTitle.text = "Please Wait";
        m_messagePopupText.text = "Updating available game list...";
        m_messagePopup.SetActive(true);
        m_messagePopupCancelButton.SetActive(false);

        // Keep this message on screen throughout the request process.
        // Coroutines guarantee that this will not return early without checking the flag.
        m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));

        // RequestAvailableGameList always pairs a new timer with this refresh; the returned list
        // is read later through Network.GetAvailableGameList.
        Network.RefreshAvailableGames();
    }

    private void ClearAvailableGameList()
    {
        // Destroys each slot's GameObject before emptying the list, so rebuilding never leaves
        // stale rows under m_contentContainer.
        int i;

        for (i = 0; i < m_gameSlots.Count; ++i)
        {
            Destroy(m_gameSlots[i].gameObject);
        }
        m_gameSlots.Clear();
    }

    private void BuildAvailableGameList()
    {
        // Only true on the deferred path from ProcessDelayTime, where the popup is still showing.
        if (m_bBuildAvailableGameList)
        {
            m_messagePopup.SetActive(false);
            m_bBuildAvailableGameList = false;
        }

        ClearAvailableGameList();

        List<ShortSaveStruct> listGames = Network.GetAvailableGameList();

        // Create each game slot
        int i;
        int nGamesCreated = 0;

        // All bits set, so when no purchase wrapper exists every scenario and card combination
        // passes the checks below.
        uint allowedScenarioFlags = uint.MaxValue;
        uint allowedCardFlags = uint.MaxValue;
        if (m_InAppPurchase != null)
        {
            allowedScenarioFlags = m_InAppPurchase.GetAvailableScenarioFlags();
            allowedCardFlags = m_InAppPurchase.GetAvailableAdditionalCardFlags();
        }

        for (i = 0; i < listGames.Count; ++i)
        {
            ShortSaveStruct entryData = listGames[i];

            // Filter games based on which expansions the player has obtained

            // Scenario check
            uint scenarioFlag = 1U << entryData.scenario;
            // A game passes only if its scenario bit is owned. Example: scenario 2 gives flag 4;
            // with allowed flags 3, 4 & 3 = 0, which differs from 4, so the game is skipped.
            if ((scenarioFlag & allowedScenarioFlags) != scenarioFlag)
            {
                continue;
            }

            // Additional card check
            if ((entryData.useOptionalCards & (long)allowedCardFlags) != entryData.useOptionalCards)
            {
                continue;
            }

            GameObject gameSlotObject = Instantiate(m_gameSlotPrefab);

            UIP_GameSlot newGameSlot = gameSlotObject.GetComponent<UIP_GameSlot>();
            newGameSlot.InitializeNetwork(Network.m_Network);
            newGameSlot.SetData(entryData, UIP_GameSlot.ESlotType.Available);
            newGameSlot.SetClickListener(HandleClickOnSlot);
            
            gameSlotObject.transform.SetParent(m_contentContainer);
            gameSlotObject.transform.localScale = Vector3.one;
            // After parenting, the scale is reset to one and only the local z is zeroed, keeping
            // the x and y the prefab and parent produce.
            gameSlotObject.transform.localPosition = new Vector3(gameSlotObject.transform.localPosition.x, gameSlotObject.transform.localPosition.y, 0);
            m_gameSlots.Add(newGameSlot);
            ++nGamesCreated;
        }
        // Counts only slots that passed the purchase filters, so the "no games" message also shows
        // when every listed game was filtered out.
        DisplayNoGamesMessage(nGamesCreated <= 0);
    }

    private void HandleClickOnSlot(UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt)
    {
        // Other click event types are ignored.
        if(evt == UIP_GameSlot.ClickEventType.Evt_Click_NetworkJoinGame)
        {
            // Play slot selected sound
            m_slotSelectedAudio.Play();

            // If the View-and-Join Game screen is available, use that instead
            if (m_joinGameScreen != null)
            {
                // The slot is not stored on this path, so this screen never sends a join; the view
                // screen handles it and gets false for the invited flag.
                m_joinGameScreen.SetGameData(slot.GetGameSlotData(), false);
                ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.ViewAndJoinGame, "FindGame_GameDetails");
            }
            else
            {
                m_joinGameSelectSlot = slot;
                slot.TurnOnSelectedMode(true);
                // The confirm popup leads to HandleJoinConfirmed or HandleJoinCanceled, which both
                // rely on m_joinGameSelectSlot set just above.
                DisplayConfirmJoinPopup();
            }
        }
    }

    private void DisplayConfirmJoinPopup()
    {
        m_confirmJoinPopup.SetActive(true);
    }

    private void ProcessJoinGameReply(int eventData)
    {
        switch ((EJoinGameError)eventData)
        {
            case EJoinGameError.NETMSG_JOIN_GAME_PENDING:
                // This specific message is the only one that we'll be waiting for another NetworkEvent, so it's safe to leave this flag on
                // The other cases will turn off the flag to indicate that we got a definitive result

                m_messagePopupTitle.text = "Please Wait";
                m_messagePopupText.text = "Joining game...";
                m_messagePopupCancelButton.SetActive(true);
                m_messagePopup.SetActive(true);
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_SUCCESS:
                // Nothing to display to the player.
                // The app will transition into the Play Game screen since the player joined a game successfully!
                m_bProcessJoinGameReply = false;
                m_messagePopup.SetActive(false);
                // Pops this scene off the screen stack rather than going to a named scene.
                ScreenManager.instance.PopScene("FindGame_JoinSuccess");
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_MISSING:
                // Error results keep the popup open with the cancel button enabled, so the player
                // dismisses it.
                m_messagePopupTitle.text = "ERROR";
                m_messagePopupText.text = "Joining this game failed.\nThe game no longer exists.";
                m_messagePopupCancelButton.SetActive(true);
                m_messagePopup.SetActive(true);
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_FULL:
                m_messagePopupTitle.text = "ERROR";
                m_messagePopupText.text = "Joining this game failed.\nThe game is full.";
                m_messagePopupCancelButton.SetActive(true);
                m_messagePopup.SetActive(true);
                break;

            case EJoinGameError.NETMSG_JOIN_GAME_DISCONNECTED:
                m_messagePopupTitle.text = "ERROR";
                m_messagePopupText.text = "Joining this game failed.\nNetwork connection was lost.";
                m_messagePopupCancelButton.SetActive(true);
                m_messagePopup.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Waits until at least totalDelayTime seconds have passed, then opens the gate and replays any
    /// result that arrived early. Time.time is scaled game time, so a time scale of zero keeps it
    /// waiting.
    /// </summary>
    private IEnumerator ProcessDelayTime(float totalDelayTime)
    {
        float accumulatedTime = 0;
        float previousTime = Time.time;
        // StartCoroutine runs the body up to the first yield at once, so a zero or negative delay
        // opens the gate before the caller sends its network request.
        m_bMinDialogDisplayTimeReached = false;
        while (accumulatedTime < totalDelayTime)
        {
            // The first pass adds zero; each later pass adds the time between frames. Example:
            // with a 1.0 delay and 0.3 per frame, the gate opens after four passes at 1.2.
            accumulatedTime += Time.time - previousTime;
            previousTime = Time.time;
            yield return new WaitForEndOfFrame();
        }
        
        m_bMinDialogDisplayTimeReached = true;
        // Join replay is checked before list building; each one only runs if its own deferred flag
        // was set.
        if (m_bProcessJoinGameReply)
        {
            ProcessJoinGameReply(m_joinGameReplyData);
        }

        if (m_bBuildAvailableGameList)
        {
            BuildAvailableGameList();
        }
    }
    private void DisplayNoGamesMessage(bool bDisplay)
    {
        m_noGamesMessage.SetActive(bDisplay);
    }
}
