/*
 * Runs in-game network handling. Start registers a callback that shows a connection-lost popup,
 * and OnDestroy unregisters it. While connected, Update polls each frame for the next waiting
 * game, filtered by the owned-content flags read once in Start, and toggles the next-game button
 * and the waiting icon. Both ways of leaving, after a disconnect or to the next game, first report
 * the current game as abandoned to analytics with a reason.
 */
using System;
using RentaBex.CrossPromo.Plugin.Manager;
using UnityEngine;
using UnityEngine.UI;

public class InGameNetworkListener : MonoBehaviour {
    public GameObject m_nextGameButton;
    public GameObject m_gameWaitingIcon;
    public GameObject m_networkMessagePopup;
    public GameObject m_base; // The root object within the object prefab.
    public Text m_networkMessageText;

    /// <summary>
    /// Refreshed every frame while connected; 0 means no next game is available.
    /// </summary>
    private uint m_nextGameWaitingID;
    /// <summary>
    /// Owned-content flags, read once in Start. They stay 0 if the purchase manager is not found.
    /// </summary>
    private uint m_AvailableScenarioFlags;
    private uint m_AvailableAdditionalCardFlags;

    public void HandleExitAfterNetworkDisconnect () {
		m_networkMessagePopup.SetActive (false);
        // The front end is set to open on the online lobby before the game is exited and the
        // screens change.
        ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;
        HandleLeaveGameAnalytics("network_error");
        TwilightLib.ExitCurrentGame ();
        ScreenManager.instance.GoToFrontEndScreens(false, 0, false);
    }

    // Resume the next waiting network game
    public void HandleNextGameButtonPressed() {
        // Does nothing while no waiting game was found.
        if (m_nextGameWaitingID != 0) {
            HandleLeaveGameAnalytics("next_game");
            TwilightLib.NetworkResumeGame((int)m_nextGameWaitingID);
            ScreenManager.instance.LoadIntoGameScreen();
        }
    }

    private void HandleLeaveGameAnalytics(string reason) {
        AnalyticsManager analyticsManager = AnalyticsManager.instance;
        ShortSaveStruct latestData = TwilightStruggle.GetLastSavedState();
        string side = String.Empty;
        // The local player counts as player 1 when the ids match and as player 2 otherwise. If
        // that seat has no fixed side yet, the side is reported by how sides are chosen: "Random"
        // when randomized, otherwise "Bid".
        if (TwilightLib.NetworkGetLocalID() == latestData.player1ID) {
            if (latestData.player1Side == ShortSaveStruct.PLAYER_SIDE_USSR) {
                side = "USSR";
            } else if (latestData.player1Side == ShortSaveStruct.PLAYER_SIDE_US) {
                side = "USA";
            } else if (latestData.chooseSidesMethod == ShortSaveStruct.CHOOSE_SIDES_RANDOMIZE) {
                side = "Random";
            } else {
                side = "Bid";
            }
        } else {
            if (latestData.player2Side == ShortSaveStruct.PLAYER_SIDE_USSR) {
                side = "USSR";
            } else if (latestData.player2Side == ShortSaveStruct.PLAYER_SIDE_US) {
                side = "USA";
            } else if (latestData.chooseSidesMethod == ShortSaveStruct.CHOOSE_SIDES_RANDOMIZE) {
                side = "Random";
            } else {
                side = "Bid";
            }
        }
        // Reported as an abandoned online game with the round number and saved data size. The id
        // is prefixed, so game 42 becomes "TS_42".
        analyticsManager.StopGameEvent(
                "TS_" + TwilightLib.GetCurrentGameID().ToString(),
                Time.timeSinceLevelLoad,
                (int)EndGameStatus.Abandoned,
                reason,
                String.Empty,
                true,
                "online",
                latestData.roundNumber,
                side,
                latestData.savedDataSize
                );
    }

    void Start () {
        // If no network instance exists, nothing is registered and no connection-lost popup can
        // appear.
        if (Network.m_Network != null)
            Network.m_Network.AddNetworkEventHandler (new Network.NetworkEventDelegate (NetworkEventCallback));

        // Initially hide the button to go to the next network game.
        m_nextGameButton.SetActive (false);
        m_gameWaitingIcon.SetActive (false);
        m_networkMessagePopup.SetActive (false);

        // With the id at 0, the next-game button does nothing until Update finds a waiting game.
        m_nextGameWaitingID = 0;

        // Get the available content for the player.
        m_AvailableScenarioFlags = 0;
        m_AvailableAdditionalCardFlags = 0;
        // The lookup uses an absolute path from the scene root. If the object or its wrapper is
        // missing, both flags stay 0 and are passed that way to the next-game query.
        GameObject iap_holder_object = GameObject.Find ("/InAppPurchase Manager");
        if (iap_holder_object != null) {
            InAppPurchaseWrapper iap_holder = iap_holder_object.GetComponent<InAppPurchaseWrapper> ();
            if (iap_holder != null) {
                m_AvailableScenarioFlags = iap_holder.GetAvailableScenarioFlags ();
                m_AvailableAdditionalCardFlags = iap_holder.GetAvailableAdditionalCardFlags ();
            }
        }
    }

    private void OnDestroy () {
        // Removes the handler with a new delegate for the same method and instance that Start
        // registered.
        if (Network.m_Network != null)
            Network.m_Network.RemoveNetworkEventHandler (new Network.NetworkEventDelegate (NetworkEventCallback));
    }

    // Update is called once per frame
    private void Update () {
        // With no network both indicators are hidden. With a network that is not connected,
        // neither indicator changes, so both keep their last state.
        if (Network.m_Network == null) {
            m_gameWaitingIcon.SetActive (false);
            m_nextGameButton.SetActive (false);
		} else if (Network.m_Network.m_bConnectedToServer == true) {
            // Enable the next game button if there is a game waiting.
            m_nextGameWaitingID = TwilightLib.NetworkGetNextActiveGameID (m_AvailableScenarioFlags, m_AvailableAdditionalCardFlags);
            m_nextGameButton.SetActive (m_nextGameWaitingID != 0);

            // Light up the game waiting icon if there are any games waiting.
            int gameWaitingCount = TwilightLib.NetworkGetGameWaitingCount ();
            // The icon shows when more than one game is waiting, or else only when a next game was
            // found. For example, a count of 1 with a next-game id of 0 leaves the icon hidden.
            if (gameWaitingCount > 1) {
                m_gameWaitingIcon.SetActive (true);
            } else {
                m_gameWaitingIcon.SetActive (m_nextGameWaitingID != 0);
            }
        }
    }

    private void NetworkEventCallback (NetworkEvent.EventType eventType, int eventData) {
        // Only a lost connection is handled. The popup and m_base are both activated, whatever
        // state they were in.
        if (eventType == NetworkEvent.EventType.Event_ConnectionLost)
        {
            m_networkMessageText.text = "Network Connection Lost.";
            m_networkMessagePopup.SetActive(true);
            m_base.SetActive(true);
        }
    }
}
