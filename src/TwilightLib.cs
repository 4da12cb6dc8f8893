/*
 * Declares the managed P/Invoke bindings to the native TwilightLib library, which covers game
 * setup, play, save data and online play. Data comes back in three ways: buffers the caller
 * allocates and passes in with their capacity, event arrays filled by UpdateGame and
 * NetworkUpdate, and callbacks registered through SetGameOptionsListener and SetSaveDataFunc.
 * Choices go back to the library through SelectGameOption and SelectGameOptionWithData. The nested
 * constants and enums hold numbers that callers share with the library's data.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class TwilightLib
{
    /// <summary>
    /// This is the same module name that TwilightDebug binds, so both classes load one native
    /// library, and renaming it means changing both.
    /// </summary>
    private const string DLL_NAME = "TwilightLib";

    // Bits of GameEvent.OutputEventAnimationCard.animation_event_hint; bits 8-15 hold the card state
    public static class EAnimationDestinationHint
    {
        /// <summary>
        /// Worked example: for a hint of 0x0306, flags 0x2 and 0x4 are set, 0x1 and 0x8 are clear,
        /// and (0x0306 &amp; ANIMATE_CARD_EVENT_MASK) &gt;&gt; 8 gives a card state of 3. The flags
        /// use only bits 0 to 3.
        /// </summary>
        public const int ANIMATION_DELAY_BEFORE_CARD_BACK = 0x1;
        public const int ANIMATION_ANIMATE_CARD_BACK = 0x2;
        public const int ANIMATION_ANIMATE_OPPONENT_CARD = 0x4;
        public const int ANIMATE_CARD_ANNOUNCE_PLAY = 0x8;
        public const int ANIMATE_CARD_EVENT_MASK = 0xFF00;
    }

    public enum EChoosePlayerSideMethod
    {
        RANDOM = EChooseSidesMethod.RANDOM,
    }

    public enum EDataStates
    {
        MAX_HANDSIZE = 32,
    }

    // GameEvent.LoadProgress.progress reaches TOTAL_CHECKS when the game is loaded
    public enum EInitLoadSteps
    {
        TOTAL_CHECKS = 10,
    }

    public enum ELoadProgressStages
    {
        INITIAL_LOAD = 0,
    }

    /// <summary>
    /// The library passes the prompt and the option array as raw pointers, together with
    /// numOptions. The delegate handed to SetGameOptionsListener has to stay referenced from
    /// managed code for as long as the library may call it; otherwise the garbage collector can
    /// reclaim it and a later native call lands on a freed thunk.
    /// </summary>
    public delegate void GameOptionsListenerDelegate(int playerID, System.IntPtr pOptionPrompt,
                                                     int numOptions, System.IntPtr pOptions);
    [DllImport(DLL_NAME)]
    public static extern void SetGameOptionsListener(GameOptionsListenerDelegate pGameOptionsListenerFunc);

    [DllImport(DLL_NAME)]
    public static extern void SelectGameOption(int optionIndex);
    /// <summary>
    /// This works like SelectGameOption but also sends a 32-bit selectionData value along with the
    /// chosen index.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void SelectGameOptionWithData(int optionIndex, uint selectionData);

    [DllImport(DLL_NAME)]
    public static extern void ResendGameOptionsList();

    /// <summary>
    /// Returns a raw pointer, so nothing is marshalled; reading it needs Marshal calls with a
    /// layout that matches the native data.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern System.IntPtr GetGameParameters();

    /// <summary>
    /// The Get functions that take pData and maxDataSize follow one pattern: the caller provides an
    /// unmanaged buffer and states its size in bytes, and the library writes into that buffer. The
    /// caller owns the buffer and must free it.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerInfo(int playerID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerTimer(int playerID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerHandState(int playerID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerSpaceRaceState(int playerID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerAIState(int playerID, System.IntPtr pData, int maxDataSize);
    /// <summary>
    /// The coup, realignment and war queries also take a countryID, so each call describes a single
    /// country for the given player.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerCoupCountryState(int playerID, int countryID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerRealignmentCountryState(int playerID, int countryID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerWarCountryState(int playerID, int countryID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGamePlayerTrapState(int playerID, System.IntPtr pData, int maxDataSize);
    /// <summary>
    /// Unlike its neighbours, this returns the score directly as an int and needs no buffer.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int GetGameCurrentScore();
    [DllImport(DLL_NAME)]
    public static extern int GetGameRegionScoreState(int regionIndex, int scoreCardNumber, System.IntPtr pData, int maxDataSize);
    /// <summary>
    /// By default P/Invoke marshals a bool as a 4-byte Win32 BOOL, so bFinalScoring and every bool
    /// return in this class cross the boundary at that width.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int GetGameFinalScoreState(bool bFinalScoring, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetCrisisCardResolutionState(System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGameTurnLogCount();
    /// <summary>
    /// Each log entry is read by index into the caller's buffer; GetGameTurnLogCount gives the
    /// number of entries available.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int GetGameTurnLogBuffer(int logIndex, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGameTurnPlayedCards(int turnNumber, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetGameDeckCounts(System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern int GetPendingDefconLevel(int playerID);
    [DllImport(DLL_NAME)]
    public static extern int GetCardsInPlay(System.IntPtr pData, int maxDataSize);
    /// <summary>
    /// The instance ID is written through pInstanceID rather than returned, so the pointer must
    /// refer to writable memory large enough for that value.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern bool GetHeadlineInstance(int instanceType, System.IntPtr pInstanceID);
    [DllImport(DLL_NAME)]
    public static extern bool GetCardEventResolveState(int cardCount, System.IntPtr pCardData);
    /// <summary>
    /// Fills the caller's array with up to maxEvents instance IDs of one type; GetInstanceData then
    /// reads one of those IDs, using the same instanceType.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int GetInstanceList(int playerID, int instanceType, System.IntPtr pInstanceIDs, int maxEvents);
    [DllImport(DLL_NAME)]
    public static extern int GetInstanceData(int instanceType, int instanceID, System.IntPtr pData, int maxDataSize);
    
    /// <summary>
    /// data_path is marshalled from a managed string on each call, and processorCount is passed as
    /// a plain int.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void Initialize(string data_path, int processorCount);
    [DllImport(DLL_NAME)]
    public static extern void Shutdown();
    [DllImport(DLL_NAME)]
    public static extern void StartGame(System.IntPtr pGameParameters, int numPlayers, AppPlayerData[] pAppPlayerData, uint randomSeed);
    /// <summary>
    /// Each array comes paired with a count, because the native side receives only a pointer and
    /// cannot see the array's length; no count may exceed the length of its array, or the library
    /// reads past the end.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void StartTutorial(System.IntPtr pGameParameters, int numPlayers, AppPlayerData[] pAppPlayerData, uint randomSeed,
                                            int tutorialSetupStepCount, TutorialAIStep[] tutorialSetupSteps,
                                            int tutorialAIStepCount, TutorialAIStep[] tutorialAISteps,
                                            int drawDeckOrderCount, ushort[] drawDeckOrder,
                                            int randomDieResultCount, byte[] randomDieResults);
    /// <summary>
    /// Takes a saved world as a raw blob, along with its size and a WorldDataVersion number,
    /// instead of a marshalled structure.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void ResumeGame(System.IntPtr pGameWorldData, int size, int WorldDataVersion);
    [DllImport(DLL_NAME)]
    public static extern void ExitCurrentGame();
    /// <summary>
    /// The caller supplies room for up to maxEvents game events. ForceUpdateStateMachineInput has
    /// the same signature and buffer rule.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int UpdateGame(System.IntPtr pGameEvents, int maxEvents);
    [DllImport(DLL_NAME)]
    public static extern int ForceUpdateStateMachineInput(System.IntPtr pGameEvents, int maxEvents);
    /// <summary>
    /// HasTemporaryMoveBuffer, CommitTemporaryMoveBuffer and RevertTemporaryMoveBuffer work as a
    /// set: callers check whether a temporary move buffer exists and then either commit it or
    /// revert it.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern bool HasTemporaryMoveBuffer();
    [DllImport(DLL_NAME)]
    public static extern void CommitTemporaryMoveBuffer();
    [DllImport(DLL_NAME)]
    public static extern void RevertTemporaryMoveBuffer();
    [DllImport(DLL_NAME)]
    public static extern uint GetCurrentGameID();
    [DllImport(DLL_NAME)]
    public static extern int GetLocalPlayerIndex();
    [DllImport(DLL_NAME)]
    public static extern int GetLocalPlayerInstanceID();
    [DllImport(DLL_NAME)]
    public static extern int GetLocalOpponentPlayerIndex(int opponent_index);
    [DllImport(DLL_NAME)]
    public static extern int GetLocalOpponentInstanceID(int opponent_index);
    [DllImport(DLL_NAME)]
    public static extern bool GetIsOnlineGame();
    [DllImport(DLL_NAME)]
    public static extern bool GetIsTutorialGame();
    [DllImport(DLL_NAME)]
    public static extern bool GetIsHotseatGame();    
    [DllImport(DLL_NAME)]
    public static extern int GetNewLocalPlayerID();

    /// <summary>
    /// Save data arrives as a raw pointer with a size, along with a second pointer. The pointers
    /// refer to library memory, so a handler that needs the bytes after the call copies them into a
    /// managed array. As with the options listener, the delegate must stay referenced.
    /// </summary>
    public delegate void SaveWorldDataDelegate(System.IntPtr pSaveData, int size, System.IntPtr pShortSave);
    [DllImport(DLL_NAME)]
    public static extern void SetSaveDataFunc(SaveWorldDataDelegate pOutputMessageFunc);


    /// <summary>
    /// NetworkCreate, NetworkConnect, NetworkDisconnect and NetworkDestroy bracket the online
    /// session that the other Network functions use.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void NetworkCreate();
    /// <summary>
    /// The email and password are passed as managed strings and marshalled on every call, and the
    /// library keeps no managed reference to them.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void NetworkLogin(string pLoginEmail, string pLoginPassword);
    [DllImport(DLL_NAME)]
    public static extern void NetworkCreateAccount(string pLoginEmail, string pLoginPassword, string pLoginUsername);
    [DllImport(DLL_NAME)]
    public static extern void NetworkConnectNewsletter(string pNewsletterEmail, uint newsletterFlags);
    [DllImport(DLL_NAME)]
    public static extern void NetworkSetLoginPassword(string pLoginEmail, string pLoginPassword);
    [DllImport(DLL_NAME)]
    public static extern void NetworkSetCreateAccount(string pLoginEmail, string pLoginPassword, string pLoginUsername);
    [DllImport(DLL_NAME)]
    public static extern void NetworkSetNewsletter(string pNewsletterEmail, uint newsletterFlags);
    [DllImport(DLL_NAME)]
    public static extern void NetworkConnect();
    /// <summary>
    /// Uses the same buffer rule as UpdateGame: the caller provides space for maxEvents network
    /// events.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int NetworkUpdate(System.IntPtr pNetworkEvents, int maxEvents);
    [DllImport(DLL_NAME)]
    public static extern void NetworkDisconnect();
    [DllImport(DLL_NAME)]
    public static extern void NetworkDestroy();
    [DllImport(DLL_NAME)]
    public static extern void NetworkResumeGame(int gameIndex);
    [DllImport(DLL_NAME)]
    public static extern void NetworkGameFinished();
    /// <summary>
    /// The game-list functions fill a caller buffer with at most maxGames entries.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetActiveGames(System.IntPtr pGames, int maxGames);
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetCompletedGames(System.IntPtr pGames, int maxGames);    
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetGameStartingTimer(uint gameID);
    /// <summary>
    /// pTimers comes with no size argument, so the caller's buffer has to be large enough for
    /// whatever the library writes.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetGamePlayerTimers(uint gameID, System.IntPtr pTimers);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkGetGameResultData(uint gameID, System.IntPtr pData, int maxDataSize);
    [DllImport(DLL_NAME)]
    public static extern void NetworkRefreshAvailableGames();
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetAvailableGames(System.IntPtr pGames, int maxGames);
    [DllImport(DLL_NAME)]
    public static extern void NetworkJoinGame(int gameIndex);
    /// <summary>
    /// invitationIds has no count argument, but the game parameters come with paramSize, their size
    /// in bytes.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern bool NetworkCreateGame(uint maxPlayerCount, System.IntPtr invitationIds, uint startPlayerTime, System.IntPtr pGameParameters, int paramSize);
    [DllImport(DLL_NAME)]
    public static extern int NetworkSetNotifyDeviceId(System.IntPtr pId, int idLen);

    [DllImport(DLL_NAME)]
    public static extern void NetworkSendLocalAvatarIndex(uint avatarIndex0, uint avatarIndex1);
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetFriendsList(System.IntPtr pFriendsBuffer, int maxFriends);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkAddFriendFromUserId(uint friendID);
    [DllImport(DLL_NAME)]
    public static extern int NetworkAddFriendFromUsername(string userName);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkRemoveFriendWithUserId(uint exFriendID);
    [DllImport(DLL_NAME)]
    public static extern void NetworkAddFriendFromEmail(string pEmail);
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetUserOnlineStatus(uint userId);
    [DllImport(DLL_NAME)]
    public static extern void NetworkRequestUsersOnlineStatus(System.IntPtr pUsers, int numUsers);
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetLocalID();
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetLocalAvatar();
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetLocalRating();
    /// <summary>
    /// Returns a pointer to a native string instead of a string, so the marshaller neither converts
    /// nor frees it; callers build the managed string with a Marshal.PtrToString method.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern System.IntPtr NetworkGetLocalName();
    [DllImport(DLL_NAME)]
    public static extern int GetIsVariantGame(uint scenario, uint additionalCards);
    
    [DllImport(DLL_NAME)]
    public static extern void NetworkRemotePlayerProfile(int userID, System.IntPtr c);
    [DllImport(DLL_NAME)]
    public static extern void NetworkLocalPlayerProfile(System.IntPtr c);
    [DllImport(DLL_NAME)]
    public static extern void NetworkRequestPlayerProfile(uint userID);
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetGameFriends(System.IntPtr pFriendsBuffer, int maxFriends);
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetNumGameFriends();    
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetMatchmakingGames(System.IntPtr pGameBuffer, int maxGames);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkDeleteMatchmakingGame(uint requestID);
    /// <summary>
    /// Takes the matchmaking limits as unsigned values and passes the parameter block with its size
    /// in bytes.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern bool NetworkRequestMatchmaking(uint startPlayerTimer, uint maxRatingRange, uint maxWaitTime, System.IntPtr pGameParameters, uint gameParameterSize);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkForfeitGame(uint gameID, bool bLastPlayer);
    [DllImport(DLL_NAME)]
    public static extern void NetworkSetMonitorGame(uint gameID);
    [DllImport(DLL_NAME)]
    public static extern void NetworkClearMonitorGame();
    [DllImport(DLL_NAME)]
    public static extern void NetworkRequestGameMonitor(uint gameID);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkDeleteGame(uint gameID);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkWithdrawFromGame(uint gameID);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkLaunchGame(uint gameID);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkAcceptGameInvite(uint gameID);
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetChatChannelMessageCount(uint channelID);
    /// <summary>
    /// Reads at most maxMessageCount messages starting at firstMessageIndex into a buffer of
    /// maxDataSize bytes; NetworkGetChatChannelMessageCount gives the total for the channel.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetChatChannelMessageList(uint channelID, uint firstMessageIndex, uint maxMessageCount, System.IntPtr pData, int maxDataSize);
    /// <summary>
    /// chatLength is passed separately from the string, so the two have to agree for the library to
    /// read the message correctly.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern void NetworkSubmitChatMessage(uint channelID, uint chatLength, string chatMessage);
    [DllImport(DLL_NAME)]
    public static extern void NetworkSubmitChatPosition(uint channelID, uint chatPositionIndex);    
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetChatPosition(uint channelID);
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetLastChatMessageIndex(uint channelID);
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetGameWaitingCount();
    /// <summary>
    /// The scenario and additional-card arguments are passed as bit masks of allowed values.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern uint NetworkGetNextActiveGameID(uint allowedScenarioFlags, uint allowedAdditionalCardFlags);
    [DllImport(DLL_NAME)]
    public static extern void NetworkRematchGame(uint gameID);
    [DllImport(DLL_NAME)]
    public static extern void NetworkSendPlayerParameters(System.IntPtr pGameParameters, uint gameParameterSize);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkIsConnectedToServer();
    [DllImport(DLL_NAME)]
    public static extern bool NetworkIsCreatingAccount();
    [DllImport(DLL_NAME)]
    public static extern bool NetworkIsRetreiveAvailableGameList();

    /// <summary>
    /// Notification settings are read and written by index, and the getter also receives a raw
    /// pointer to game parameters.
    /// </summary>
    [DllImport(DLL_NAME)]
    public static extern int NetworkGetNotificationSetting(System.IntPtr pGameParameters, int index);
    [DllImport(DLL_NAME)]
    public static extern bool NetworkSetNotificationSetting(int index, bool bEnabled);
}
