/*
 * Runs the game scene on top of a native simulation reached through TwilightLib. Each frame Update
 * asks the simulation for a batch of binary events and HandleEvent decodes them one at a time into
 * GameWorld state, HUD refreshes, popups and card or marker animations. The event buffer stays
 * pinned across frames until the whole batch is used up. Player choices go back through
 * GameOptions and a temporary move buffer that the player can undo or commit. Update holds the
 * simulation back while the game is paused, a popup blocks, an animation runs, a card is
 * magnified, a hotseat hand-over is pending or a tutorial step waits. Initialize must run before
 * Update does any work. The same component drives tutorial steps, writes save files from a native
 * callback, and records achievements, offline profile stats and analytics when a game ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Runtime.InteropServices;
using RentaBex.CrossPromo.Plugin.Manager;
using RentaBex.CrossPromo.Plugin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake reads the PopupManager with GetComponent and most handlers use m_PopupManager without a
/// null check, so the attribute keeps that component on the same GameObject.
/// </summary>
[RequireComponent(typeof(PopupManager))]
public class TwilightStruggle : MonoBehaviour {
    /// <summary>
    /// Byte size of the scratch buffers pinned for native structs read in Update, in scoring-card
    /// handling and in RebuildCrisisCardResolution. The same value goes to the native call as the
    /// buffer length. Other reads in this class use 256-byte buffers instead.
    /// </summary>
    public const int k_maxDataSize = 512;

    // tutorial step flag: wait until no animation is heading to the hinted destination
    private const uint k_TutorialWaitForAnimationsToFinish = 8192u;

    /// <summary>
    /// Created in Initialize, so it is null until then; Update does not touch it before
    /// m_bInitialized is set.
    /// </summary>
    [HideInInspector]
    public GameWorld m_GameWorld;

    /// <summary>
    /// Used by SetupTutorialStep to find the card to magnify. Other handlers fetch the
    /// TwilightCardManager on this GameObject with GetComponent instead.
    /// </summary>
    [SerializeField]
    public TwilightCardManager m_CardManager;
    [SerializeField]
    private DragManager m_DragManager;
    [SerializeField]
    private AnimationManager m_AnimationManager;

    public GameObject m_Prefab_LogItem;
    public GameObject m_PauseScreen;
    public GameObject m_PauseForfeitConfirm;
    public Text m_pauseForfeitConfirmText;

    /// <summary>
    /// Trays and locators below are registered with the AnimationManager under EAnimateLocator
    /// indices in SetLocalSuperpowerAppearance. The discard and removed trays also get
    /// CustomSortDiscardedCards as their sort comparer in Initialize.
    /// </summary>
    public AnimationLocator m_CardLimbo;
    public AnimationLocator m_LocalPlayerHandTray;
    public AnimationLocator m_DiscardedCardsTray;
    public AnimationLocator m_DiscardedCardsLocator;
    public AnimationLocator m_RemovedCardsTray;
    public AnimationLocator m_RemovedCardsLocator;
    public AnimationLocator m_ResolvingCardsTray;
    public AnimationLocator m_RevealedCardsTray;
    [SerializeField]
    private AnimationLocator m_DrawPileLocator;

    /// <summary>
    /// The two headline locators receive headline cards. The marker animations also use them as a
    /// fallback start point when an event names no source card: the USSR one for USSR actions and
    /// the US one otherwise.
    /// </summary>
    public AnimationLocator m_HeadlineLocatorUSSR;
    [SerializeField]
    private AnimationLocator m_OpponentHandLocatorUSSR;
    public GameObject m_CardsInPlayDisplayUSSR;
    public GameObject m_CardsInPlayTurnDisplayUSSR;
    [SerializeField]
    private AnimationLocator m_CardsInPlayAnnounceLocatorUSSR;
    [SerializeField]
    private AnimationLocator m_CardsInPlayDiscardLocatorUSSR;

    public AnimationLocator m_HeadlineLocatorUS;
    [SerializeField]
    private AnimationLocator m_OpponentHandLocatorUS;
    public GameObject m_CardsInPlayDisplayUS;
    public GameObject m_CardsInPlayTurnDisplayUS;
    [SerializeField]
    private AnimationLocator m_CardsInPlayAnnounceLocatorUS;
    [SerializeField]
    private AnimationLocator m_CardsInPlayDiscardLocatorUS;

    /// <summary>
    /// Registered as LOCATOR_CARD_ANIMATION with instance 0, the stop that cards and card backs
    /// pass through before their final destination in HandleEventAnimationCard.
    /// </summary>
    [SerializeField]
    private AnimationLocator m_AnnouncementCardLocator;
    [SerializeField]
    private GameObject m_AnnouncementCardStatePrefab;
    /// <summary>
    /// Instantiated once per add or remove influence event. The copy is destroyed after its
    /// animation, or at once if no animation starts.
    /// </summary>
    [SerializeField]
    private GameObject m_AnimateInfluenceMarkerPrefab;
    [SerializeField]
    private GameObject m_AnimateTargetCountryPrefab;
    [SerializeField]
    public GameObject m_AnimateVictoryPointsPrefab;
    [SerializeField]
    public GameObject m_MarkerAnimationLayer;

    [SerializeField]
    private CrisisCardResultPanel m_CrisisCardResultPanel;

    /// <summary>
    /// Its Text shows GameOptions.m_OptionPrompt after each options refresh. Update hides the bar
    /// whenever PopupManager.BlockGameUpdate reports true.
    /// </summary>
    public GameObject m_OptionPromptBar;
    public GameObject m_ActionConfirmButton_None;
    public Text m_ActionConfirmButton_None_Text;
    /// <summary>
    /// While the Continue button is active in the hierarchy, Update stops passing updates to the
    /// engine. A PauseForRevealedCards event shows it and OnActionButtonContinuePressed hides it.
    /// </summary>
    public GameObject m_ActionConfirmButton_Continue;
    public Text m_ActionConfirmButton_Continue_Text;
    public GameObject m_ActionConfirmButton_Undo;
    /// <summary>
    /// Shown by a CommitPlayerDecision event. While it is active Update feeds no more updates to
    /// the engine, until the player commits or undoes.
    /// </summary>
    public GameObject m_ActionConfirmButton_Commit;
    public GameObject m_ActionConfirmButton_DefconWarning;
    public GameObject m_ActionConfirmButton_VictoryUSSR;
    public GameObject m_ActionConfirmButton_VictoryUSA;

    public GameObject m_TutorialPanelText;
    public Text m_TutorialPanelText_Label;
    public GameObject m_TutorialPanelText_ButtonConfirm;
    public GameObject m_TutorialPanelControl;
    public GameObject m_TutorialPanelControl_ButtonConfirm;
    public GameObject m_TutorialPanelBattleground;
    public GameObject m_TutorialPanelBattleground_ButtonConfirm;
    public GameObject m_Tutorial_Display_USSR;
    public GameObject m_Tutorial_Display_USA;

    public AnimationLocator m_TutorialMagnifyCardLocator;
    public GameObject m_TutorialMagnifyCardPanel;
    public GameObject m_TutorialCalloutCountryPrefab;
    /// <summary>
    /// Indexed by a callout's type minus TutorialCallout.CALLOUT_INTERFACE. Types past the end of
    /// the array are ignored.
    /// </summary>
    public GameObject[] m_TutorialInterfaceCallouts;

    public GameObject m_Popup_Chat;
    public GameObject m_Popup_ProfileView;
    public MusicHandler_Twilight m_musicHandler;

    public GameObject m_HelpCCW;
    public GameObject m_HelpLateWar;
    public GameObject m_HelpTurnZero;
    public GameObject m_HelpStandard;
    public HotseatOverlay m_HotseatScreen;

    [SerializeField]
    private HUD_Lower m_lowerHUD;
    [SerializeField]
    private ColorBySuperPower[] m_colorizers;
    public bool m_bHideSuperpowerBanners = false;

    /// <summary>
    /// Disabled in Awake and enabled in Initialize and after a load only when the game is not
    /// hotseat.
    /// </summary>
    [HideInInspector]
    public AchievementManagerWrapper m_achievementManager;
    
    // Start magnified card control
    [SerializeField]
    private GameObject m_MagnifyCardPanel;
    public AnimationLocator m_MagnifyCardLocator;
    public AnimationLocator m_MagnifyCardIconLocatorUSSR;
    public AnimationLocator m_MagnifyCardIconLocatorUSA;
    [SerializeField]
    private GameObject m_MagnifiedCardButtonLeft;
    [SerializeField]
    private GameObject m_MagnifiedCardButtonRight;
    [SerializeField]
    private GameObject m_MagnifiedCardActionButtonPanel;
    [SerializeField]
    private GameObject[] m_MagnifiedCardActionButtons;
    /// <summary>
    /// While a card is magnified Update returns at its first check, so the simulation is frozen for
    /// as long as the magnify view is open.
    /// </summary>
    private TwilightCard m_MagnifiedCard;
    [HideInInspector]
    public bool m_MagnifiedForTutorial = false;
    /// <summary>
    /// Cards to the left and right of the magnified card in its parent's child order. The arrow
    /// buttons step to them and they are null when there is no neighbour.
    /// </summary>
    private TwilightCard m_MagnifiedCardNeighborLeft;
    private TwilightCard m_MagnifiedCardNeighborRight;
    // End magnified card control

    // Start help popup control
    public Help_Popups m_HelpPopups;
    // End help popup control

    // Start tutorial control
    private Tutorial m_Tutorial;
    /// <summary>
    /// When true, UpdateTutorial advances one step on the next frame and does nothing else that
    /// frame.
    /// </summary>
    private bool m_bAdvanceTutorial;
    private List<GameObject> m_TutorialElementsActive;   // these are disabled tutorial elements to be made active
    private List<GameObject> m_TutorialElementsMagnify;  // these are disabled tutorial elements to be made active after the magnified card is closed (only used if m_MagnifiedForTutorial is true)
    private List<GameObject> m_TutorialElementsCreated;  // these are instantiated prefabs that need to be destroyed to clean up the tutorial elements
    // End tutorial control

    // Start stats for achievements
    private int m_Stats_MaxVpUSSR = 0;
    /// <summary>
    /// These two hold the largest lead each side has reached on the VP track, taken from VPTrack
    /// events: positive values count for the USA and the absolute value of negative ones for the
    /// USSR. A win after the opponent reached 18 or more earns an achievement.
    /// </summary>
    private int m_Stats_MaxVpUSA = 0;
    /// <summary>
    /// Counts space race rolls made by the local player. A win with this still at zero earns an
    /// achievement.
    /// </summary>
    private int m_Stats_SpaceRaceAttemps = 0;
    private bool m_Stats_bPlayedChinaCard = false;
    // End stats for achievements

    [HideInInspector]
    public int m_RevealCardPlayerIndex = -1;

    [HideInInspector]
    public PopupManager m_PopupManager;

    /// <summary>
    /// Refreshed in Update when the native side reports a different local player, which happens in
    /// hotseat games. The instance IDs are the keys the AnimationManager uses for the local and
    /// opposing hand, headline, announce and discard locators.
    /// </summary>
    private int m_LocalPlayerIndex;
    private int m_LocalPlayerInstanceID;
    private int m_LocalOpponentPlayerIndex;
    private int m_LocalOpponentInstanceID;

    /// <summary>
    /// Set by SetHeadlineCardRevealed events. SetLocalSuperpowerAppearance uses them to decide
    /// whether the opponent's headline locator shows its card face to the local player.
    /// </summary>
    [HideInInspector]
    public bool m_RevealedHeadlineCardUSSR = false;
    [HideInInspector]
    public bool m_RevealedHeadlineCardUS = false;

    /// <summary>
    /// While true, Update passes nothing to the engine. It is set for a hotseat hand-over and
    /// cleared when the hotseat screen is pressed.
    /// </summary>
    private bool m_bWaitingAfterTurn;
    /// <summary>
    /// Set after a hotseat load that happens before sides are chosen; the AssignSides event then
    /// shows the hotseat screen.
    /// </summary>
    private bool m_bShowHoteatAfterSidesAssigned;

    /// <summary>
    /// m_EventBuffer walks through m_Buffer while it is pinned by m_hGameEvents. The pin is taken
    /// when a new batch is fetched and released once the batch is used up, or on undo, so the
    /// native-written bytes stay at a fixed address across frames.
    /// </summary>
    private IntPtr m_EventBuffer = IntPtr.Zero;
    private byte[] m_Buffer;
    private const int m_EventBufferLength = 16384;
    private GCHandle m_hGameEvents;

    /// <summary>
    /// Number of events left in the current batch. Any value above zero makes Update continue the
    /// same batch on later frames instead of calling UpdateGame again.
    /// </summary>
    private int m_EventsRemainingToProcess;
    /// <summary>
    /// Set by events whose animation or decision must finish before later events are applied; it
    /// ends the current frame's event loop early.
    /// </summary>
    private bool m_bBreakFromEventLoop;

    private bool m_bPaused;
    private bool m_bInitialized;

    /// <summary>
    /// An EAnnouncementType value stored as an int. OFF suppresses announcement popups, and
    /// AUTOMATIC makes each popup receive true from SetDisplayAutomatic.
    /// </summary>
    private int m_announcementType;

    /// <summary>
    /// Seven scoring panels, one per region in the order of s_ScoringBoxes in Initialize. The two
    /// arrays cache the last score state read for each region, with -1 meaning none read yet.
    /// </summary>
    private ScorePanel[] m_scoringPanels;
    private int[] m_lastScoreStateUSA;
    private int[] m_lastScoreStateUSSR;

    /// <summary>
    /// Marker animations whose placeholder must follow a moving map point. LateUpdate repositions
    /// each one every frame, and EndMapAnimationCallback removes an entry when its animation ends.
    /// </summary>
    private List<MapAnimation> m_MapAnimationList = new List<MapAnimation>();
         
    /// <summary>
    /// Set when the final scoring popup opens and cleared by its Done button.
    /// </summary>
    [HideInInspector]
    public bool m_bFinalScoring;

    public Tutorial GetTutorial() { return m_Tutorial; }
    public AnimationManager GetAnimationManager() { return m_AnimationManager; }
    public DragManager GetDragManager() { return m_DragManager; }
    public int GetLocalPlayerIndex() { return m_LocalPlayerIndex; }
    public int GetLocalPlayerInstanceID() { return m_LocalPlayerInstanceID; }
    public int GetLocalOpponentPlayerIndex() { return m_LocalOpponentPlayerIndex; }
    public int GetLocalOpponentInstanceID() { return m_LocalOpponentInstanceID; }
    public bool GetIsPaused() { return m_bPaused; }

    /// <summary>
    /// Returns whatever the last OnSaveData call recorded, or the default-constructed value if no
    /// save has happened in this process.
    /// </summary>
    public static ShortSaveStruct GetLastSavedState() { return m_lastSavedState; }

    /// <summary>
    /// The native library calls this whenever it saves, with a pointer to the full world blob of
    /// the given size and a pointer to a short summary struct. It writes the summary to the short
    /// save file and the blob to the full save file. MonoPInvokeCallback marks the static method as
    /// callable from native code under ahead-of-time compilation.
    /// </summary>
    [MonoPInvokeCallback(typeof(TwilightLib.SaveWorldDataDelegate))]
    public static void OnSaveData(System.IntPtr pSaveData, int size, System.IntPtr pShortSaveStruct)
    {
        // Mono reads this variable to choose its reflection-based serializer path. It is set
        // before the BinaryFormatter below is used.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        // When either filename is empty nothing is written and m_lastSavedState keeps its earlier
        // value.
        if (ScreenTransitions.s_shortFilename == String.Empty || ScreenTransitions.s_fullFilename == String.Empty)
        {
            return;
        }

        // marshal IL2CPP pointer into a managed array
        byte[] managed_array = new byte[size];
        // Copies exactly size bytes out of native memory, so the native buffer must hold at least
        // that many.
        Marshal.Copy(pSaveData, managed_array, 0, size);

        // PtrToStructure copies the native summary into a managed ShortSaveStruct using its
        // declared layout.
        ShortSaveStruct short_save_struct = (ShortSaveStruct)Marshal.PtrToStructure(pShortSaveStruct, typeof(ShortSaveStruct));

        // A fresh struct is filled field by field instead of writing the marshalled one directly.
        // It adds the fixed header and footer markers and file version 1, and stores the blob's
        // byte count so the short file describes the full file beside it.
        ShortSaveStruct saveStruct = new ShortSaveStruct();
        saveStruct.bellevoHeader = "BELLEVO";
        saveStruct.saveFileVersionNumber = 1;
        saveStruct.player1Name = short_save_struct.player1Name;
        saveStruct.player2Name = short_save_struct.player2Name;
        saveStruct.player1ID = short_save_struct.player1ID;
        saveStruct.player2ID = short_save_struct.player2ID;
        saveStruct.player1Side = short_save_struct.player1Side;
        saveStruct.player2Side = short_save_struct.player2Side;
        saveStruct.player1State = short_save_struct.player1State;
        saveStruct.player2State = short_save_struct.player2State;
        saveStruct.gameID = short_save_struct.gameID;
        saveStruct.useOptionalCards = short_save_struct.useOptionalCards;
        saveStruct.scenario = short_save_struct.scenario;
        saveStruct.chooseSidesMethod = short_save_struct.chooseSidesMethod;
        saveStruct.additionalInfluence = short_save_struct.additionalInfluence;
        saveStruct.roundNumber = short_save_struct.roundNumber;
        saveStruct.decisionPlayerFlags = short_save_struct.decisionPlayerFlags;
        saveStruct.currentTurnPlayerIndex = short_save_struct.currentTurnPlayerIndex;
        saveStruct.worldDataVersion = short_save_struct.worldDataVersion;
        saveStruct.savedDataSize = size;
        saveStruct.bellevoFooter = "BELLEVO";

        // save out the saved short state always
        BinaryFormatter bf = new BinaryFormatter();
        FileStream fileStream = File.Create(ScreenTransitions.s_shortFilename);
        bf.Serialize(fileStream, saveStruct);
        fileStream.Close();

        // and save out the full saved state
        File.WriteAllBytes(ScreenTransitions.s_fullFilename, managed_array);

        // The in-memory copy then has savedDataSize replaced by the current game score.
        // HandleLeaveGameAnalytics forwards that field, so analytics receive the score, not the
        // byte count.
        m_lastSavedState = saveStruct;
        m_lastSavedState.savedDataSize = TwilightLib.GetGameCurrentScore();
    }

    /// <summary>
    /// Static, so the game log found in Initialize is shared by every instance and outlives this
    /// component.
    /// </summary>
    static private GameLog m_GameLog = null;
    static private ShortSaveStruct m_lastSavedState = new ShortSaveStruct();
    /// <summary>
    /// The delegate handed to SetSaveDataFunc is kept in a static field so it stays reachable for
    /// as long as native code may call it.
    /// </summary>
    static private TwilightLib.SaveWorldDataDelegate s_SaveWorldDataDelegate = OnSaveData;

    // Use this for initialization
    void Awake()
    {
        // Update bails out until Initialize sets this flag.
        m_bInitialized = false;

        m_PopupManager = GetComponent<PopupManager>();
        if (m_PopupManager != null) {
            // Popup changes and animation ends can advance tutorial wait steps, so both callbacks
            // are hooked before any game starts.
            m_PopupManager.AddOnCurrentPopupChangedCallback(OnCurrentPopupChanged);
        }
        if (m_AnimationManager != null)
        {
            m_AnimationManager.AddOnBeginAnimationCallback(OnBeginAnimationCallback);
            m_AnimationManager.AddOnEndAnimationCallback(OnEndAnimationCallback);
        }

        // One slot per region, matching the seven scoring panels; -1 marks "no state read yet"
        // until Update copies in the final score state.
        m_lastScoreStateUSA = new int[7];
        m_lastScoreStateUSSR = new int[7];

        for (int i = 0; i < 7; ++i)
        {
            m_lastScoreStateUSA[i] = -1;
            m_lastScoreStateUSSR[i] = -1;
        }

        // Defaults to 1 when the preference was never saved. ResumeButtonPressed reads it again.
        m_announcementType = PlayerPrefs.GetInt("Option_Announcements", 1);

        // Achievements stay off until the game type is known; Initialize and the load-complete
        // event turn them on only for non-hotseat games.
        m_achievementManager = GameObject.Find("/ScreenManager").GetComponent<AchievementManagerWrapper>();
        if (m_achievementManager != null)
        {
            m_achievementManager.SetEnabled(false);
        }

    }
    
    /// <summary>
    /// Sets up a game scene once the native game exists. The order matters: the save callback and
    /// event buffer come first, then the world and map, then the player indices that SwitchToPlayer
    /// and the locators depend on, then m_bInitialized, which lets Update start pumping events.
    /// </summary>
    public void Initialize()
    {
        // Set here as well as in OnSaveData so the setting is in place before any serialization in
        // this session.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        GameOptions.Initialize();

        // Registered before m_bInitialized is set and before Update's first UpdateGame call, so
        // any save the simulation makes lands in OnSaveData.
        TwilightLib.SetSaveDataFunc(s_SaveWorldDataDelegate);

        // A 16384-byte array reused for every event batch; it is pinned only while a batch is
        // being drained.
        m_Buffer = new byte[m_EventBufferLength];
        
        m_GameWorld = new GameWorld(this);
        m_bPaused = false;

        m_Popup_ProfileView.SetActive(false);
        
        // The map objects must exist before SwitchToPlayer rebuilds the world and the locators are
        // registered.
        m_GameWorld.CreateMap();

        uint gameID = TwilightLib.GetCurrentGameID();

        m_LocalPlayerIndex = TwilightLib.GetLocalPlayerIndex();
        m_LocalPlayerInstanceID = TwilightLib.GetLocalPlayerInstanceID();
        m_LocalOpponentPlayerIndex = TwilightLib.GetLocalOpponentPlayerIndex(1);
        m_LocalOpponentInstanceID = TwilightLib.GetLocalOpponentInstanceID(1);
        // The discard and removed trays share one comparer, so both list cards by type, faction,
        // operations points, then name.
        if (m_DiscardedCardsTray != null)
        {
            TwilightAnimationLocatorSorted discard_tray_sorted = m_DiscardedCardsTray.GetComponent<TwilightAnimationLocatorSorted>();
            if (discard_tray_sorted != null)
            {
                discard_tray_sorted.SetSortCompateFunction(CustomSortDiscardedCards);
            }
        }
        if(m_RemovedCardsTray != null)
        {
            TwilightAnimationLocatorSorted removed_tray_sorted = m_RemovedCardsTray.GetComponent<TwilightAnimationLocatorSorted>();
            if (removed_tray_sorted != null)
            {
                removed_tray_sorted.SetSortCompateFunction(CustomSortDiscardedCards);
            }
        }

        // The panels are looked up by fixed scene paths and numbered from 1, so Europe gets
        // m_index 1 and SouthEastAsia gets 7. Update relies on the same order: indices 0 to 5 use
        // the normal bars and index 6 uses the southeast Asia bars.
        m_scoringPanels = new ScorePanel[7];

        GameObject obj;
        string[] s_ScoringBoxes = new string[]
        {
            "Europe",
            "Asia",
            "MiddleEast",
            "Africa",
            "CentralAmerica",
            "SouthAmerica",
            "SouthEastAsia"
        };
        for (int i = 0; i < 7; i++)
        {
            obj = GameObject.Find("/MapCanvas/Map/GameMap/RegionScoring/Scoring_" + s_ScoringBoxes[i]);
            m_scoringPanels[i] = obj.GetComponent<ScorePanel>();
            m_scoringPanels[i].m_index = i + 1;
        }

        m_bFinalScoring = false;
        // Confirm buttons start hidden; CommitPlayerDecision events and Update show them later.
        m_ActionConfirmButton_Undo.SetActive(false);
        m_ActionConfirmButton_Commit.SetActive(false);
        if (m_ActionConfirmButton_DefconWarning != null)
        {
            m_ActionConfirmButton_DefconWarning.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSSR != null)
        {
            m_ActionConfirmButton_VictoryUSSR.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSA != null)
        {
            m_ActionConfirmButton_VictoryUSA.SetActive(false);
        }

        DetailsPopup_TurnTrack detailsPopup = (DetailsPopup_TurnTrack)m_PopupManager.GetPopup(EPopups.DETAILS_TURN_TRACK);
        if (detailsPopup != null){
            detailsPopup.Setup(this);
        }

        GameObject objLog = GameObject.Find("/uGui_HUD/HUD_Lower/LogTray");
        if (objLog != null)
        {
            m_GameLog = objLog.GetComponent<GameLog>();
        }

        // Runs after m_GameLog is found, because SwitchToPlayer refreshes the log, rebuilds world
        // and popups for the local player, and resends the options list to the native side.
        SwitchToPlayer(m_LocalPlayerIndex);

        if(m_achievementManager != null)
        {
            // Hotseat games share one device between two people, so they never record
            // achievements.
            m_achievementManager.SetEnabled(!TwilightLib.GetIsHotseatGame());
        }

        // From here on Update processes frames.
        m_bInitialized = true;

        if (m_Popup_Chat != null)
        {
            // Chat exists only for online games; it is hidden for every other game type.
            if (TwilightLib.GetIsOnlineGame())
            {
                m_Popup_Chat.GetComponent<Popup_Chat>().UpdateDisplay(gameID);
                m_Popup_Chat.SetActive(true);
            }
            else
            {
                m_Popup_Chat.SetActive(false);
            }
        }

        if (m_TutorialPanelText != null)
        {
            m_TutorialPanelText.SetActive(false);
        }
        if (m_TutorialPanelControl != null)
        {
            m_TutorialPanelControl.SetActive(false);
        }
        if (m_TutorialPanelBattleground != null)
        {
            m_TutorialPanelBattleground.SetActive(false);
        }
        
        // The tutorial begins with the world already built. It forces announcements back on,
        // because the tutorial needs them.
        if(TwilightLib.GetIsTutorialGame())
        {
            StartTutorial();

            // the tutorial relies on the announcements, so turn them back on when starting the tutorial
            if (m_announcementType == (int)EAnnouncementType.OFF) { m_announcementType = (int)EAnnouncementType.AUTOMATIC; }
        }
    }

    /// <summary>
    /// Creates the three element lists, starts a fresh Tutorial and applies its first step. The
    /// list fields stay null outside tutorial games, which is why the clearing code checks them.
    /// </summary>
    void StartTutorial()
    {
        m_TutorialElementsActive = new List<GameObject>();
        m_TutorialElementsMagnify = new List<GameObject>();
        m_TutorialElementsCreated = new List<GameObject>();

        m_Tutorial = new Tutorial();
        m_Tutorial.Start();

        SetupTutorialStep();
    }

    private bool PauseSimulationForTutorial()
    {
        // Returns true when Update must stop feeding the engine for the current tutorial step;
        // with no tutorial it never pauses.
        if (m_Tutorial == null)
        {
            return false;
        }

        TutorialStep current_step = m_Tutorial.GetCurrentStep();
        // An explicit PAUSE_SIMULATION flag always pauses, whatever the step type.
        if ((current_step.m_StepFlags & TutorialStep.PAUSE_SIMULATION) != 0)
        {
            return true;
        }
        else if (current_step.m_StepType == TutorialStepType.TextPopup)
        {
            // A text popup the player confirms holds the simulation until Confirm is pressed. One
            // flagged CANNOT_ADVANCE_MANUALLY lets the simulation keep running, so a game event,
            // popup change or animation callback can advance it instead.
            return (current_step.m_StepFlags & TutorialStep.CANNOT_ADVANCE_MANUALLY) == 0;
        }

        return false;
    }

    private void ClearActiveTutorialElements()
    {
        // Hides every element shown for the step, including ones still waiting for the magnify
        // view to close, and destroys the prefabs made for it, leaving all three lists empty for
        // the next step.
        if (m_TutorialElementsActive != null)
        {
            foreach (GameObject element in m_TutorialElementsActive)
            {
                element.SetActive(false);
            }
            m_TutorialElementsActive.Clear();
        }
        if (m_TutorialElementsMagnify != null)
        {
            foreach (GameObject element in m_TutorialElementsMagnify)
            {
                element.SetActive(false);
            }
            m_TutorialElementsMagnify.Clear();
        }
        if (m_TutorialElementsCreated != null)
        {
            foreach (GameObject element in m_TutorialElementsCreated)
            {
                // DestroyImmediate removes the callout objects at once, so none is still in the
                // hierarchy when the next step builds its own.
                GameObject.DestroyImmediate(element);
            }
            m_TutorialElementsCreated.Clear();
        }
    }

    private void ShowTutorialPanel(TutorialStep current_step, bool bActivateConfirmButton)
    {
        // One panel per step, chosen in order: the controls panel, then the battleground panel,
        // then the general text panel. Every variant shows the USA display and hides the USSR one,
        // and each is added to m_TutorialElementsActive so the next step hides it.
        if((current_step.m_StepFlags & TutorialStep.TEXT_POPUP_CONTROLS) != 0)
        {
            if (m_TutorialPanelControl != null)
            {
                m_TutorialPanelControl.SetActive(true);

                if (m_Tutorial_Display_USSR != null) { m_Tutorial_Display_USSR.SetActive(false); }
                if (m_Tutorial_Display_USA != null) { m_Tutorial_Display_USA.SetActive(true); }

                m_TutorialElementsActive.Add(m_TutorialPanelControl);
            }
            if (m_TutorialPanelControl_ButtonConfirm != null)
            {
                // The confirm button appears only when the caller allows it (text popup steps) and
                // the step is not flagged CANNOT_ADVANCE_MANUALLY. User action steps therefore
                // never show it.
                m_TutorialPanelControl_ButtonConfirm.SetActive(bActivateConfirmButton && (current_step.m_StepFlags & TutorialStep.CANNOT_ADVANCE_MANUALLY) == 0);
            }
        }
        else if ((current_step.m_StepFlags & TutorialStep.TEXT_POPUP_BATTLEGROUND) != 0)
        {
            if (m_TutorialPanelBattleground != null)
            {
                m_TutorialPanelBattleground.SetActive(true);

                if (m_Tutorial_Display_USSR != null) { m_Tutorial_Display_USSR.SetActive(false); }
                if (m_Tutorial_Display_USA != null) { m_Tutorial_Display_USA.SetActive(true); }

                m_TutorialElementsActive.Add(m_TutorialPanelBattleground);
            }
            if (m_TutorialPanelBattleground_ButtonConfirm != null)
            {
                m_TutorialPanelBattleground_ButtonConfirm.SetActive(bActivateConfirmButton && (current_step.m_StepFlags & TutorialStep.CANNOT_ADVANCE_MANUALLY) == 0);
            }
        }
        else
        {
            if (m_TutorialPanelText != null)
            {
                RectTransform panelText_recttransform = m_TutorialPanelText.GetComponent<RectTransform>();
                if (panelText_recttransform != null)
                {
                    // Each step may give its own anchors, position and size for the text panel.
                    // Without one the panel is centred at 500 by 250 units.
                    TutorialPanelLayout panelLayout = m_Tutorial.GetTutorialPanelLayout();
                    if (panelLayout != null)
                    {
                        panelText_recttransform.anchorMin = panelLayout.m_AnchorMin;
                        panelText_recttransform.anchorMax = panelLayout.m_AnchorMax;
                        panelText_recttransform.anchoredPosition = panelLayout.m_AnchoredPosition;
                        panelText_recttransform.sizeDelta = panelLayout.m_SizeDelta;
                    }
                    else
                    {
                        panelText_recttransform.anchorMin = new Vector2(0.5f, 0.5f);
                        panelText_recttransform.anchorMax = new Vector2(0.5f, 0.5f);
                        panelText_recttransform.anchoredPosition = new Vector2(0.0f, 0.0f);
                        panelText_recttransform.sizeDelta = new Vector2(500, 250);
                    }
                }
                m_TutorialPanelText.SetActive(true);

                if(m_Tutorial_Display_USSR != null ){ m_Tutorial_Display_USSR.SetActive(false); }
                if (m_Tutorial_Display_USA != null) { m_Tutorial_Display_USA.SetActive(true); }

                if (m_TutorialPanelText_Label != null)
                {
                    m_TutorialPanelText_Label.text = current_step.m_TutorialText;
                }
                m_TutorialElementsActive.Add(m_TutorialPanelText);
            }
            if (m_TutorialPanelText_ButtonConfirm != null)
            {
                m_TutorialPanelText_ButtonConfirm.SetActive(bActivateConfirmButton && (current_step.m_StepFlags & TutorialStep.CANNOT_ADVANCE_MANUALLY) == 0);
            }
        }
    }

    void ShowTutorialCallouts(TutorialStep current_step)
    {
        if (current_step.m_Callouts == null)
        {
            return;
        }

        foreach (TutorialCallout callout in current_step.m_Callouts)
        {
            // Country callouts cover callout types from CALLOUT_TARGET_USSR through
            // CALLOUT_TARGET_US. Each one creates a marker at the country's map position, parented
            // to the map so it moves with it.
            if (callout.m_CalloutType >= TutorialCallout.CALLOUT_TARGET_USSR &&
                callout.m_CalloutType <= TutorialCallout.CALLOUT_TARGET_US)
            {
                if (m_TutorialCalloutCountryPrefab != null)
                {
                    int country_index = callout.m_CalloutIndex;
                    string path_name = Country.GetPathName(country_index, false);

                    GameObject countryObject = GameObject.Find(path_name);
                    if (countryObject != null)
                    {
                        GameObject mapGameObject = GameObject.Find("/MapCanvas/Map/GameMap");
                        if (mapGameObject != null)
                        {
                            GameObject calloutCountry = GameObject.Instantiate(m_TutorialCalloutCountryPrefab);
                            calloutCountry.transform.SetParent(mapGameObject.transform, false);
                            calloutCountry.transform.position = countryObject.transform.position;
                            calloutCountry.SetActive(true);

                            // highlight one of the hover targets to indicate to the player which country is being selected
                            Transform hover_target = calloutCountry.transform.Find(Tutorial.m_TutorialCalloutCountryArrowNames[callout.m_CalloutType - TutorialCallout.CALLOUT_TARGET_USSR]);
                            if (hover_target != null)
                            {
                                hover_target.gameObject.SetActive(true);
                            }

                            m_TutorialElementsCreated.Add(calloutCountry);
                        }
                    }
                }
            }
            // Interface callouts reuse scene objects rather than instantiating. For example a type
            // of CALLOUT_INTERFACE plus 2 shows m_TutorialInterfaceCallouts[2].
            if(callout.m_CalloutType >= TutorialCallout.CALLOUT_INTERFACE)
            {
                int interfaceIndex = callout.m_CalloutType - TutorialCallout.CALLOUT_INTERFACE;
                if(m_TutorialInterfaceCallouts != null && interfaceIndex < m_TutorialInterfaceCallouts.Length)
                {
                    GameObject calloutInterface = m_TutorialInterfaceCallouts[interfaceIndex];
                    if(calloutInterface != null)
                    {
                        // A callout inside the tutorial magnify panel cannot be shown while a card
                        // is still magnifying. It is parked in m_TutorialElementsMagnify until
                        // ActivateTutorialElementsMagnify runs.
                        if (m_TutorialMagnifyCardPanel != null &&
                            calloutInterface.transform.parent == m_TutorialMagnifyCardPanel.transform &&
                            m_MagnifiedCard != null && m_MagnifiedCard.IsMagnifying())
                        {
                            calloutInterface.SetActive(false);
                            m_TutorialElementsMagnify.Add(calloutInterface);
                        }
                        else
                        {
                            calloutInterface.SetActive(true);
                            m_TutorialElementsActive.Add(calloutInterface);
                        }
                    }
                }
            }
        }
    }

    public void ActivateTutorialElementsMagnify()
    {
        // Shows every parked callout and moves it into the active list, so the next
        // ClearActiveTutorialElements hides it again.
        if (m_TutorialElementsMagnify != null)
        {
            foreach (GameObject element in m_TutorialElementsMagnify)
            {
                element.SetActive(true);
                m_TutorialElementsActive.Add(element);
            }
            m_TutorialElementsMagnify.Clear();
        }
    }

    private void SetupTutorialStep()
    {
        // Applies the current tutorial step to the scene. When the tutorial has finished, the
        // options are refreshed one last time without tutorial filtering and m_Tutorial is
        // dropped, which turns off every tutorial path in this class.
        if (m_Tutorial == null)
        {
            return;
        }

        if (m_Tutorial.IsCompleted())
        {
            UpdateGameOptions();
            m_Tutorial = null;
            m_bAdvanceTutorial = false;
            return;
        }

        m_bAdvanceTutorial = false;

        // Everything from the previous step is removed before the new step's panel and callouts
        // are built.
        ClearActiveTutorialElements();

        // this sets the m_TempMoveBuffer in the simulation to the state specific to the new tutorial step
        UpdateGameOptions();

        TutorialStep current_step = m_Tutorial.GetCurrentStep();

        if (m_PopupManager != null)
        {
            // Lets the popup manager react to the step's flags before any panel or magnify change
            // is made.
            m_PopupManager.HandleTutorialFlags(current_step.m_StepFlags);
        }

        // Only user action and text popup steps get a panel. Opponent action and wait steps show
        // nothing and advance through events, popup changes or animation callbacks.
        if (current_step.m_StepType == TutorialStepType.UserAction)
        {
            ShowTutorialPanel(current_step, false);
        }
        else if (current_step.m_StepType == TutorialStepType.OpponentAction)
        {
        }
        else if (current_step.m_StepType == TutorialStepType.TextPopup)
        {
            ShowTutorialPanel(current_step, true);
        }
        else if (current_step.m_StepType == TutorialStepType.Wait)
        {
        }

        // Magnifies the step's card, found by instance ID, unless it is already the magnified
        // card. Any other magnified card is closed first so only one is open at a time.
        if ((current_step.m_StepFlags & TutorialStep.MAGNIFY_SELECTED_CARD) != 0)
        {
            GameObject gameObject = m_CardManager.GetCardFromInstanceID(current_step.m_SelectionID, false);
            if (gameObject != null)
            {
                TwilightCard twilightCard = gameObject.GetComponent<TwilightCard>();
                if (twilightCard != null && m_MagnifiedCard != twilightCard)
                {
                    if(m_MagnifiedCard != null)
                    {
                        m_MagnifiedCard.Unmagnify(true, true);
                    }
                    twilightCard.Magnify(true);
                }
            }
        }
        // Closes the magnified card only if the tutorial opened it, leaving a card the player
        // magnified alone.
        if ((current_step.m_StepFlags & TutorialStep.UNMAGNIFY_SELECTED_CARD) != 0)
        {
            if (m_MagnifiedCard != null && m_MagnifiedForTutorial)
            {
                m_MagnifiedCard.Unmagnify(true, true);
            }
        }

        // Both map moves look up TransformMap by scene path and do nothing if it is missing.
        if((current_step.m_StepFlags & TutorialStep.AUTO_ANIMATE_TO_REGION) != 0)
        {
            TransformMap map_transform = GameObject.Find("/MapCanvas/Map").GetComponent<TransformMap>();
            if (map_transform != null)
            {
                map_transform.AutoAnimateToRegion(current_step.m_AutoAnimateRegionMap, false);
            }
        }
        if((current_step.m_StepFlags & TutorialStep.AUTO_ANIMATE_TO_ZOOM_OUT) != 0)
        {
            TransformMap map_transform = GameObject.Find("/MapCanvas/Map").GetComponent<TransformMap>();
            if (map_transform != null)
            {
                map_transform.AutoAnimateToZoomOut();
            }
        }

        // Callouts come last so ShowTutorialCallouts sees whether a card is now magnifying and can
        // park callouts that belong to the magnify panel.
        ShowTutorialCallouts(current_step);
    }

    public void AdvanceTutorial()
    {
        // Clears the current step's elements even when no tutorial is running, so stray elements
        // never survive.
        ClearActiveTutorialElements();

        if (m_Tutorial == null)
        {
            m_bAdvanceTutorial = false;
            return;
        }

        TutorialStep current_step = m_Tutorial.GetCurrentStep();
        // Some steps close the open popup as they finish; the flag is read before Advance so it
        // belongs to the step being left.
        if ((current_step.m_StepFlags & TutorialStep.CLOSE_TEXT_POPUP) != 0)
        {
            if (m_PopupManager != null)
            {
                m_PopupManager.SetPopup(EPopups.NONE);
            }
        }

        // Advance moves the step index and SetupTutorialStep applies the new step, which may also
        // finish the tutorial.
        m_Tutorial.Advance();
        SetupTutorialStep();
    }
    
    public void BackupTutorial()
    {
        // Steps the tutorial back one step and rebuilds it. RemoveMagnifiedCard calls this after a
        // cancel so the tutorial returns to the step before the card was selected.
        ClearActiveTutorialElements();

        if (m_Tutorial == null)
        {
            return;
        }

        m_Tutorial.Backup();
        SetupTutorialStep();
    }

    void UpdateTutorial()
    {
        if (m_Tutorial == null)
        {
            return;
        }

        // A pending advance takes the whole frame; the wait checks resume on the next frame.
        if(m_bAdvanceTutorial)
        {
            AdvanceTutorial();
            return;
        }

        TutorialStep current_step = m_Tutorial.GetCurrentStep();
        if (current_step.m_StepType == TutorialStepType.Wait)
        {
            // Polled every frame: the step advances as soon as no animation is heading to the
            // locator index held in m_SelectionHint.
            if ((current_step.m_StepFlags & k_TutorialWaitForAnimationsToFinish) != 0)
            {
                // automatically advance to the next step if the animation is complete
                if (m_AnimationManager != null)
                {
                    if(m_AnimationManager.IsAnimationToDestination(current_step.m_SelectionHint) == false)
                    {
                        AdvanceTutorial();
                    }
                }
            }
            else if((current_step.m_StepFlags & TutorialStep.WAIT_FOR_ENABLED_OPTION) != 0)
            {
                // Advances once the option list holds at least one option, meaning the simulation
                // is waiting for player input again.
                if(GameOptions.m_OptionCount > 0)
                {
                    AdvanceTutorial();
                }
            }
        }
    }

    public void OnActionConfirmButtonTutorialPressed()
    {
        // Confirm works only for text popup steps that can be advanced manually; it is ignored in
        // every other case.
        if (m_Tutorial == null || m_Tutorial.IsCompleted())
        {
            return;
        }

        TutorialStep current_step = m_Tutorial.GetCurrentStep();
        if ((current_step.m_StepFlags & TutorialStep.CANNOT_ADVANCE_MANUALLY) != 0)
        {
            return;
        }

        if (current_step.m_StepType == TutorialStepType.TextPopup)
        {
            AdvanceTutorial();
        }
    }
    // End tutorial control

    public void PauseButtonPressed()
    {
        // Pausing shows the popup base and the pause screen with its forfeit confirmation hidden.
        // Update stops all processing while m_bPaused is set.
        if (!m_bPaused)
        {
            m_bPaused = true;
            m_PopupManager.m_base.SetActive(true);
            if (m_PauseScreen != null)
            {
                m_PauseScreen.SetActive(true);
                m_PauseForfeitConfirm.SetActive(false);
            }
        }
    }

    public void ResumeButtonPressed()
    {
        if (m_bPaused)
        {
            m_bPaused = false;
            // The popup base stays visible if a game popup is active or hidden behind the pause
            // screen.
            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                m_PopupManager.m_base.SetActive(false);
            }
            if (m_PauseScreen != null)
            {
                m_PauseScreen.SetActive(false);
                m_PauseForfeitConfirm.SetActive(false);
            }

            // Reads the announcement preference again so a change saved while paused takes effect.
            m_announcementType = PlayerPrefs.GetInt("Option_Announcements", 1);
        }
    }

    private void HandleLeaveGameAnalytics(string reason, int winner)
    {
        // Reports why and how the player left a game. It works out the local side and the outcome,
        // then sends one StopGameEvent shaped for online, tutorial, or solo and hotseat games.
        AnalyticsManager analyticsManager = AnalyticsManager.instance;

        // Round number and the last field passed below come from the last saved state, not from
        // live world data.
        ShortSaveStruct ss = TwilightStruggle.GetLastSavedState();

        string side = string.Empty;
        string outcome = string.Empty;

        // Online games take the side from the saved summary, matching the local network ID against
        // player 1 and using player 2 otherwise.
        if (TwilightLib.GetIsOnlineGame())
        {
            // the saved side is 0 while undecided, 1 for USSR, otherwise USA
            int player_side = ss.player1ID == (int)TwilightLib.NetworkGetLocalID() ? ss.player1Side : ss.player2Side;

            // an undecided side is either set to random, or bidding
            if(player_side == 0)
            {
                // The player chose no side yet, so the label names how sides will be assigned.
                side = (ss.chooseSidesMethod == (int)TwilightLib.EChoosePlayerSideMethod.RANDOM ? "Random" : "Bid");
            }
            else
            {
                side = (player_side == ShortSaveStruct.PLAYER_SIDE_USSR ? "USSR" : "USA");
            }
        }
        else if (!TwilightLib.GetIsHotseatGame())
        {
            // Solo games read the local superpower; NONE means sides are still undecided and falls
            // back to the assignment method. Hotseat games leave the side empty.
            if(GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
            {
                side = "USA";
            }
            else if(GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST)
            {
                side = "USSR";
            }
            else
            {
                side = (ss.chooseSidesMethod == (int)TwilightLib.EChoosePlayerSideMethod.RANDOM ? "Random" : "Bid");
            }
        }

        // The outcome stays empty for hotseat games and for any winner value other than the three
        // listed, such as the -1 passed on exit.
        if(!TwilightLib.GetIsHotseatGame())
        {
            if(winner == (int)EAnalyticsWinner.VICTORY)
            {
                outcome = "victory";
            }
            else if(winner == (int)EAnalyticsWinner.DRAW)
            {
                outcome = "draw";
            }
            else if(winner == (int)EAnalyticsWinner.GAME_OVER)
            {
                outcome = "defeat";
            }
        }

        // Online matches use "TS_" plus the game ID as the match key. Offline matches use the
        // stored ActiveOfflineMatchID preference, which is empty if it was never set.
        if (TwilightLib.GetIsOnlineGame())
        {
            analyticsManager.StopGameEvent("TS_" + TwilightLib.GetCurrentGameID().ToString(), Time.timeSinceLevelLoad, (int)EAnalyticsResult.DEFEAT, reason, outcome, true, "online", ss.roundNumber, side, ss.savedDataSize);
        }
        else if (TwilightLib.GetIsTutorialGame())
        {
            analyticsManager.StopGameEvent(PlayerPrefs.GetString("ActiveOfflineMatchID", string.Empty), Time.timeSinceLevelLoad, (int)EAnalyticsResult.FAIL, reason, outcome, false, "tutorial", ss.roundNumber, side, ss.savedDataSize);
        }
        else
        {
            analyticsManager.StopGameEvent(PlayerPrefs.GetString("ActiveOfflineMatchID", string.Empty), Time.timeSinceLevelLoad, TwilightLib.GetIsHotseatGame() ? (int)EAnalyticsResult.DEFEAT : (int)EAnalyticsResult.FAIL, reason, outcome, false, TwilightLib.GetIsHotseatGame() ? "hotseat" : "solo", ss.roundNumber, side, ss.savedDataSize);
        }
    }

    public void MainMenuButtonPressed()
    {
        // Leaving is allowed only from the pause screen.
        if (m_bPaused)
        {
            m_bPaused = false;

            if(m_achievementManager != null)
            {
                // Queued achievements from this session are dropped, not submitted.
                m_achievementManager.ClearQueue();
            }

            ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.MainMenu;
            Network.Disconnect();

            m_PopupManager.m_base.SetActive(true);
            m_PauseScreen.SetActive(false);
            m_PauseForfeitConfirm.SetActive(false);

            // Analytics run before ExitCurrentGame because HandleLeaveGameAnalytics still queries
            // the current game's type and ID.
            HandleLeaveGameAnalytics("game_exit", -1);

            TwilightLib.ExitCurrentGame();

            ScreenManager.instance.GoToFrontEndScreens(false);
        }
    }

    public void OnGameOverButtonPressed()
    {
        // Runs only while the game over popup is active. Online games record results and open the
        // rematch popup. Offline games update profile stats, delete the save and leave the scene.
        // The win achievements at the end apply to both, unless the online game ended in forfeit
        // or the offline game was the tutorial.
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_GAME_OVER)
        {
            DetailsPopup_GameOver gameOverPopup = (DetailsPopup_GameOver)m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER);
            // True when the winning side is the local one. For example a USA winner with the local
            // player as US gives true == true, and a USSR winner with the local player as USSR
            // gives false == false; both are true.
            bool localSideWins = (gameOverPopup.GetIsWinnerUSA() == (GameWorld.m_LocalPlayerSuperpower == EPlayer.US));
            bool bSubmitOfflineACheevos = true;

            if (TwilightLib.GetIsOnlineGame())
            {
                // When the game ended by forfeit, the forfeit is reported to the server and the
                // shared win achievements below are skipped.
                if (gameOverPopup != null && gameOverPopup.GetEndType() == (int)GameOverData.EGameOverEndType.GAME_OVER_END_TYPE_FORFEIT)
                {
                    TwilightLib.NetworkForfeitGame(TwilightLib.GetCurrentGameID(), true);
                    bSubmitOfflineACheevos = false;
                }
                else if(localSideWins && m_achievementManager != null)
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinAnOnlineGame, 1);
                }

                // The rating popup is refreshed before its old ratings are read for the rating-gap
                // achievement.
                DetailsPopup_OnlinePlayerRating ratingPopup = (DetailsPopup_OnlinePlayerRating)m_PopupManager.GetPopup(EPopups.DETAILS_REMATCH);
                if (ratingPopup != null)
                {
                    ratingPopup.UpdateDisplay();
                    
                    if(localSideWins)
                    {
                        // The winner must have started at least 300 points below the loser. For
                        // example a US winner at 1200 against a USSR player at 1500 qualifies,
                        // since 1200 + 300 <= 1500.
                        if((GameWorld.m_LocalPlayerSuperpower == EPlayer.US && ratingPopup.m_USA_OldRating + 300 <= ratingPopup.m_USSR_OldRating) ||
                            (GameWorld.m_LocalPlayerSuperpower != EPlayer.US && ratingPopup.m_USSR_OldRating + 300 <= ratingPopup.m_USA_OldRating))
                        {
                            m_achievementManager.IncrementAchievement(EAchievements.WinAnOnlineGameWith300RatingDiff, 1);
                        }
                    }

                    m_PopupManager.SetPopup(EPopups.DETAILS_REMATCH);
                }
            }
            else
            {
                // Tutorial wins count only toward the tutorial achievement. Tutorial losses record
                // nothing.
                if (localSideWins)
                {
                    if (TwilightLib.GetIsTutorialGame())
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinTutorial, 1);
                        bSubmitOfflineACheevos = false;
                    }
                    else
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinAgainstAI, 1);
                    }
                }
                else if(!TwilightLib.GetIsTutorialGame())
                {
                    m_achievementManager.IncrementAchievement(EAchievements.LoseToAI, 1);
                    if (gameOverPopup.GetEndType() == (int)GameWorld.EWinReason.WIN_BY_FINAL_SCORING)
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.LoseToAIByFinalScoring, 1);
                    }
                }

                ProfileManager profileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();

                // Checks both players of the game against the offline profiles.
                for(int i = 0; i < 2; ++i)
                {
                    int playerID = m_GameWorld.m_PlayerID[i];

                    byte[] data = new byte[256];
                    // The native call writes player info into the pinned 256-byte array;
                    // PtrToStructure copies it out before the handle is freed.
                    GCHandle hGamePlayerInfo = GCHandle.Alloc(data, GCHandleType.Pinned);
                    IntPtr pGamePlayerInfo = hGamePlayerInfo.AddrOfPinnedObject();

                    TwilightLib.GetGamePlayerInfo(playerID, pGamePlayerInfo, 256);

                    GamePlayerInfo player_info = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));

                    ProfileManager.OfflineProfileEntry profileEntry = profileManager.GetProfile(player_info.displayName);
                    hGamePlayerInfo.Free();

                    // Entries with avatarIndex0 of zero, or with no profile stored under their
                    // display name, are skipped.
                    if (player_info.avatarIndex0 == 0 || profileEntry == null)
                    {
                        continue;
                    }

                    // Standard scenario games update the plain counters; every other scenario
                    // updates the _var counters.
                    bool bStandard = (m_GameWorld.m_GameParameters.scenario == (int)EGameParameterScenario.STANDARD);

                    // update vs. AI
                    if (gameOverPopup != null)
                    {
                        if (bStandard)
                        {
                            profileEntry.completed++;
                            if (gameOverPopup.GetIsWinnerUSA())
                            {
                                if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                {
                                    profileEntry.USA_wins++;
                                }
                                else
                                {
                                    profileEntry.USSR_losses++;
                                }
                            }
                            else
                            {
                                if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                {
                                    profileEntry.USA_losses++;
                                }
                                else
                                {
                                    profileEntry.USSR_wins++;
                                }
                            }
                        }
                        else
                        {
                            profileEntry.completed_var++;
                            if (gameOverPopup.GetIsWinnerUSA())
                            {
                                if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                {
                                    profileEntry.USA_wins_var++;
                                }
                                else
                                {
                                    profileEntry.USSR_losses_var++;
                                }
                            }
                            else
                            {
                                if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
                                {
                                    profileEntry.USA_losses_var++;
                                }
                                else
                                {
                                    profileEntry.USSR_wins_var++;
                                }
                            }
                        }
                    }
                }

                profileManager.Save();

                {
                    // A finished offline game's save files are deleted so it cannot be resumed,
                    // and the front end opens on the offline resume screen.
                    if (ScreenTransitions.s_shortFilename != String.Empty && ScreenTransitions.s_fullFilename != String.Empty)
                    {
                        File.Delete(ScreenTransitions.s_shortFilename);
                        File.Delete(ScreenTransitions.s_fullFilename);
                    }

                    ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;
                }

                // Analytics are sent before ExitCurrentGame tears down the native game that
                // HandleLeaveGameAnalytics queries.
                HandleLeaveGameAnalytics("game_completed", localSideWins ? (int)EAnalyticsWinner.VICTORY : (int)EAnalyticsWinner.GAME_OVER); // DRAW shouldn't technically be possible here

                TwilightLib.ExitCurrentGame();
                ScreenManager.instance.GoToFrontEndScreens(false);

                // Offline queued achievements are submitted after the scene change has been
                // requested.
                if(m_achievementManager != null)
                {
                    m_achievementManager.CommitQueue();
                }
            }

            if(localSideWins && bSubmitOfflineACheevos)
            {
                // Won as USA or won as USSR
                m_achievementManager.IncrementAchievement((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? EAchievements.WinAsUSA : EAchievements.WinAsUSSR, 1);
                // Earns an achievement when the opponent's largest VP lead during the game reached
                // 18 or more.
                if((GameWorld.m_LocalPlayerSuperpower == EPlayer.US && m_Stats_MaxVpUSSR >= 18) ||
                    (GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST && m_Stats_MaxVpUSA >= 18))
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinAfterOppHas18VP, 1);
                }
                
                // m_Turn below 4 means the game ended within turns 1 to 3.
                if(m_GameWorld.m_Turn < 4) // End of turn 3 - Early War
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinInEarlyWar, 1);
                }

                // The local side's space race marker at 8 or more.
                if((GameWorld.m_LocalPlayerSuperpower == EPlayer.US && m_GameWorld.m_SpaceRaceTrack[(int)EPlayer.US] >= 8) ||
                    (GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST && m_GameWorld.m_SpaceRaceTrack[(int)EPlayer.FIRST] >= 8))
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinAfterMaxingSpaceRace, 1);
                }

                if(m_Stats_SpaceRaceAttemps == 0)
                {
                    m_achievementManager.IncrementAchievement(EAchievements.WinWithoutSpaceRaceAttempt, 1);
                }

                // Asks the native side for the final score state into a pinned 256-byte array. A
                // zero return means no state was written and the check is skipped.
                byte[] data = new byte[256];
                GCHandle hGameFinalScoreState = GCHandle.Alloc(data, GCHandleType.Pinned);
                IntPtr pGameFinalScoreState = hGameFinalScoreState.AddrOfPinnedObject();
                int success = TwilightLib.GetGameFinalScoreState(true, pGameFinalScoreState, 256);
                
                if(success != 0)
                {
                    GameData.GameFinalScoreState final_score_state = (GameData.GameFinalScoreState)Marshal.PtrToStructure(pGameFinalScoreState, typeof(GameData.GameFinalScoreState));

                    int local_score_state_checker = 0;
                    // Checks the first six regions and reads the opponent's state in each, the
                    // USSR's when the local player is US. Four or more regions above PRONE earn
                    // the achievement.
                    for (int i = 0; i < 6; ++i)
                    {
                        int local_score = (GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? final_score_state.region[i].player_score_state_ussr : final_score_state.region[i].player_score_state_usa;
                        if (local_score > (int)GameData.EVictoryPoints.PRONE)
                        {
                            ++local_score_state_checker;
                        }
                    }

                    if(local_score_state_checker >= 4)
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.WinByVPWhenOppDominates4Regions, 1);
                    }
                }

                hGameFinalScoreState.Free();

                // The popup's end type is read as a win reason; each listed reason has its own
                // achievement and any other value adds none.
                GameWorld.EWinReason win_reason = (GameWorld.EWinReason)gameOverPopup.GetEndType();

                switch(win_reason)
                {
                case GameWorld.EWinReason.WIN_BY_CMC:
                    m_achievementManager.IncrementAchievement(EAchievements.WinByCubanMissileCrisis, 1);
                    break;
                case GameWorld.EWinReason.WIN_BY_DEFCON_ONE:
                    m_achievementManager.IncrementAchievement(EAchievements.WinByDEFCON1, 1);
                    break;
                case GameWorld.EWinReason.WIN_BY_EUROPE_DOMINANCE:
                    m_achievementManager.IncrementAchievement(EAchievements.WinByEuropeControl, 1);
                    break;
                case GameWorld.EWinReason.WIN_BY_FINAL_SCORING:
                    m_achievementManager.IncrementAchievement(EAchievements.WinByFinalScoring, 1);
                    break;
                case GameWorld.EWinReason.WIN_BY_VP_LIMIT:
                    m_achievementManager.IncrementAchievement(EAchievements.WinBy20VP, 1);
                    break;
                case GameWorld.EWinReason.WIN_BY_WARGAMES:
                    m_achievementManager.IncrementAchievement(EAchievements.WinByWargames, 1);
                    break;
                }

                // Online games submit the queue from the network game over and rematch handlers
                // instead.
                if (!TwilightLib.GetIsOnlineGame())
                {
                    m_achievementManager.CommitQueue();
                }
            }
        }
    }

    public void OnNetworkGameOverButtonPressed()
    {
        // Accepted from either the game over or the rematch popup. It tells the server the game is
        // finished, sends analytics and returns to the online lobby.
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_GAME_OVER || m_PopupManager.GetActivePopup() == EPopups.DETAILS_REMATCH)
        {
            if (TwilightLib.GetIsOnlineGame())
            {
                TwilightLib.NetworkGameFinished();

                DetailsPopup_GameOver gameOverPopup = (DetailsPopup_GameOver)m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER);
                bool localSideWins = (gameOverPopup.GetIsWinnerUSA() == (GameWorld.m_LocalPlayerSuperpower == EPlayer.US));

                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;

                HandleLeaveGameAnalytics("game_completed", localSideWins ? (int)EAnalyticsWinner.VICTORY : (int)EAnalyticsWinner.GAME_OVER); // DRAW shouldn't technically be possible here

                TwilightLib.ExitCurrentGame();
                ScreenManager.instance.GoToFrontEndScreens(false);
            }

            // The achievement queue is submitted even when the game is not online.
            if(m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }
        }
    }

    public void OnNetworkRematchButtonPressed()
    {
        // Asks the server for a rematch, then leaves for the online lobby as a finished game
        // would.
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_REMATCH)
        {
            if (TwilightLib.GetIsOnlineGame())
            {
                TwilightLib.NetworkRematchGame(TwilightLib.GetCurrentGameID());

                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;

                DetailsPopup_GameOver gameOverPopup = (DetailsPopup_GameOver)m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER);
                bool localSideWins = (gameOverPopup.GetIsWinnerUSA() == (GameWorld.m_LocalPlayerSuperpower == EPlayer.US));

                HandleLeaveGameAnalytics("game_completed", localSideWins ? (int)EAnalyticsWinner.VICTORY : (int)EAnalyticsWinner.GAME_OVER); // DRAW shouldn't technically be possible here

                TwilightLib.ExitCurrentGame();
                ScreenManager.instance.GoToFrontEndScreens(false);
            }

            if(m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }
        }
    }

    public void OnOnlineLobbyButtonPressed()
    {
        // Exits to the lobby when connected to the server, otherwise to the offline resume screen,
        // after dropping queued achievements.
        if (m_bPaused)
        {
            // guarantee that no achievements will be submitted since we're exiting to somewhere else
            if(m_achievementManager != null)
            {
                m_achievementManager.ClearQueue();
            }

            m_PopupManager.m_base.SetActive(true);
            m_PauseForfeitConfirm.SetActive(false);

            m_bPaused = false;
            m_PauseScreen.SetActive(false);
            if (Network.m_Network != null && Network.m_Network.m_bConnectedToServer)
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;
            }
            else
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;
            }

            HandleLeaveGameAnalytics("game_exit", -1);

            TwilightLib.ExitCurrentGame();
            ScreenManager.instance.GoToFrontEndScreens(false);
        }
    }

    public void OnForfeitButtonPressed()
    {
        // Shows the forfeit confirmation, with a warning about rating for online games and about
        // removal from the game list otherwise.
        if (m_bPaused)
        {
            m_PauseForfeitConfirm.SetActive(true);

            m_pauseForfeitConfirmText.text = TwilightLib.GetIsOnlineGame() ? "\nForfeiting a game will count against your <i>Player Rating</i>" : "This will remove the game\nfrom your Game List";
        }
    }

    public void OnForfeitConfirmationPopupPressed(bool bConfirm)
    {
        // Confirming forfeits the game. Online games go back to the lobby. Tutorials go to offline
        // resume. Other offline games also record a forfeit on the local player's profile (except
        // hotseat) and delete their save files. Cancelling only hides the confirmation.
        m_PauseForfeitConfirm.SetActive(false);

        if (bConfirm)
        {
            if(m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }

            // A live server connection decides the destination before the game type does.
            if (Network.m_Network != null && Network.m_Network.m_bConnectedToServer)
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OnlineLobby;
            }
            else if (TwilightLib.GetIsTutorialGame())
            {
                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;
            }
            else
            {
                if (!TwilightLib.GetIsHotseatGame())
                {
                    ProfileManager profileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();

                    // Looks up the player ID of whichever side the local player holds, to find
                    // their offline profile by display name.
                    int playerID = GameWorld.m_LocalPlayerSuperpower == EPlayer.US ? m_GameWorld.m_PlayerID[(int)EPlayer.US] : m_GameWorld.m_PlayerID[(int)EPlayer.FIRST];

                    byte[] data = new byte[256];
                    GCHandle hGamePlayerInfo = GCHandle.Alloc(data, GCHandleType.Pinned);
                    IntPtr pGamePlayerInfo = hGamePlayerInfo.AddrOfPinnedObject();

                    TwilightLib.GetGamePlayerInfo(playerID, pGamePlayerInfo, 256);

                    GamePlayerInfo player_info = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));

                    ProfileManager.OfflineProfileEntry profileEntry = profileManager.GetProfile(player_info.displayName);

                    // Standard scenario forfeits go to the plain counter and all other scenarios
                    // to the _var counter.
                    if (m_GameWorld.m_GameParameters.scenario == (int)EGameParameterScenario.STANDARD)
                    {
                        profileEntry.forfeits++;
                    }
                    else
                    {
                        profileEntry.forfeits_var++;
                    }

                    profileManager.Save();
                    hGamePlayerInfo.Free();
                }

                ScreenManager.s_onStartScreen = ScreenManager.SceneNameRefs.OfflineResume;

                if (ScreenTransitions.s_shortFilename != String.Empty && ScreenTransitions.s_fullFilename != String.Empty)
                {
                    File.Delete(ScreenTransitions.s_shortFilename);
                    File.Delete(ScreenTransitions.s_fullFilename);
                }
            }

            // NetworkForfeitGame is called for every game type on this path, not only online ones.
            TwilightLib.NetworkForfeitGame(TwilightLib.GetCurrentGameID(), false);

            m_PopupManager.m_base.SetActive(true);
            m_PauseScreen.SetActive(false);

            if(m_achievementManager != null)
            {
                m_achievementManager.CommitQueue();
            }

            // Recorded with the defeat outcome and the forfeit reason.
            HandleLeaveGameAnalytics("game_forfeit", (int)EAnalyticsWinner.GAME_OVER);

            TwilightLib.ExitCurrentGame();
            ScreenManager.instance.GoToFrontEndScreens(false);
        }
    }

    public void GameListButtonPressed()
    {
        // Leaves to the front end from the pause screen without touching the achievement queue.
        if (m_bPaused)
        {
            m_bPaused = false;

            HandleLeaveGameAnalytics("game_exit", -1);

            TwilightLib.ExitCurrentGame();
            ScreenManager.instance.GoToFrontEndScreens(false);
        }
    }

    public void OnMapScorePanelPressed(int index)
    {
        // Opens the scoring popup for a region without a card, and only when no popup is already
        // active.
        if (!m_PopupManager.HasActivePopup())
        {
            ActionPopup_Scoring scoringPopup = (ActionPopup_Scoring)m_PopupManager.GetPopup(EPopups.SCORING);
            if (scoringPopup != null)
            {
                scoringPopup.UpdateDisplayNoCard(index, this);

                m_PopupManager.SetPopup(EPopups.SCORING);
                m_musicHandler.PlaySoundEffect(SoundEffects.OpenScore);
            }
        }
    }

    public void OnMapDetailsPopupFinalScoringRegionPressed(int index)
    {
        // Region buttons inside the final scoring popup open the same scoring popup for that
        // region.
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_FINAL_SCORING)
        {
            ActionPopup_Scoring scoringPopup = (ActionPopup_Scoring)m_PopupManager.GetPopup(EPopups.SCORING);
            if (scoringPopup != null)
            {
                scoringPopup.UpdateDisplayNoCard(index, this);

                m_PopupManager.SetPopup(EPopups.SCORING);
                m_musicHandler.PlaySoundEffect(SoundEffects.OpenScore);
            }
        }
    }

    public void OnMapDetailsPopupFinalScoringDonePressed(int index)
    {
        // Closing final scoring clears m_bFinalScoring and dismisses the popup.
        if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_FINAL_SCORING)
        {
            m_bFinalScoring = false;
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    public void OnHotseatScreenPressed()
    {
        // Only acts when a hand-over is pending. It rebuilds the view for the new local player and
        // hides the screen, and clearing the flag lets Update feed the engine again.
        if (m_bWaitingAfterTurn)
        {
            SwitchToPlayer(m_LocalPlayerIndex);
            m_HotseatScreen.SetIsVisible(false);
            m_bWaitingAfterTurn = false;
        }
    }

    public void OnHUDSpaceRacePressed()
    {
        // The HUD buttons for space race, DEFCON and turn track all work as toggles. Each opens
        // its details popup when nothing is open, closes it when it is the active one, and does
        // nothing while a different popup is showing.
        if (!m_PopupManager.HasActivePopup())
        {
            m_PopupManager.SetPopup(EPopups.DETAILS_SPACE_RACE);
        }
        else if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_SPACE_RACE)
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    public void OnHUDDefconPressed()
    {
        if (!m_PopupManager.HasActivePopup())
        {
            m_PopupManager.SetPopup(EPopups.DETAILS_DEFCON);
        }
        else if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_DEFCON)
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    public void OnHUDTurnTrackPressed()
    {
        if (!m_PopupManager.HasActivePopup())
        {
            m_PopupManager.SetPopup(EPopups.DETAILS_TURN_TRACK);
        }
        else if (m_PopupManager.GetActivePopup() == EPopups.DETAILS_TURN_TRACK)
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    public void OnActionButtonNonePressed()
    {
        // The "none" option is selected only if it is still selectable. The button is hidden
        // either way.
        if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_ACTION_NONE))
        {
            GameOptions.SelectOptionByHint((ushort)GameOptions.OptionHint.BUTTON_ACTION_NONE);
        }
        m_ActionConfirmButton_None.SetActive(false);
    }

    public void OnActionButtonContinuePressed()
    {
        // Hiding the Continue button is enough to let Update resume feeding the engine on the next
        // frame.
        if (m_ActionConfirmButton_Continue != null)
        {
            m_ActionConfirmButton_Continue.SetActive(false);
        }
    }

    public void OnActionConfirmButtonUndoPressed()
    {
        // Undo throws away the uncommitted move and rebuilds everything shown from the reverted
        // simulation state.
        m_PopupManager.SetPopup(EPopups.NONE);
        m_ActionConfirmButton_Undo.SetActive(false);
        m_ActionConfirmButton_Commit.SetActive(false);
        if (m_ActionConfirmButton_DefconWarning != null)
        {
            m_ActionConfirmButton_DefconWarning.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSSR != null)
        {
            m_ActionConfirmButton_VictoryUSSR.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSA != null)
        {
            m_ActionConfirmButton_VictoryUSA.SetActive(false);
        }

        // Any events left in the batch belonged to the move being undone, so the pin is released
        // and the rest are dropped.
        if (m_EventsRemainingToProcess != 0)
        {
            m_hGameEvents.Free();
            m_EventBuffer = IntPtr.Zero;
            m_EventsRemainingToProcess = 0;
        }
        // GameOptions is reset before the native buffer is reverted so no stale option refers to
        // the discarded move.
        GameOptions.Reset();
        TwilightLib.RevertTemporaryMoveBuffer();

        // Reveal state is reset to its defaults; the rebuild below and later events set it again
        // from the reverted state.
        m_RevealCardPlayerIndex = -1;
        m_RevealedHeadlineCardUSSR = false;
        m_RevealedHeadlineCardUS = false;

        // The rebuild follows the same sequence as SwitchToPlayer and the AssignSides event, apart
        // from the log reset below.
        m_GameWorld.Rebuild(m_LocalPlayerIndex);
        m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);
        SetLocalSuperpowerAppearance();
        RebuildCrisisCardResolution();
        if (m_PopupManager != null)
        {
            m_PopupManager.RebuildPopups();
        }

        if (m_GameLog != null)
        {
            m_GameLog.ResetGameLog(); // don't update with new data because we're getting our old data back
        }

        // Achievements queued during the undone move are dropped along with it.
        if(m_achievementManager != null)
        {
            m_achievementManager.ClearQueue(); // undo trying to set any achievements
        }
    }

    public void OnActionConfirmButtonCommitPressed()
    {
        // Commit hides every confirm button, makes the temporary move permanent on the native
        // side, shows the waiting message and then submits achievements queued during the move.
        m_ActionConfirmButton_Undo.SetActive(false);
        m_ActionConfirmButton_Commit.SetActive(false);
        if (m_ActionConfirmButton_DefconWarning != null)
        {
            m_ActionConfirmButton_DefconWarning.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSSR != null)
        {
            m_ActionConfirmButton_VictoryUSSR.SetActive(false);
        }
        if (m_ActionConfirmButton_VictoryUSA != null)
        {
            m_ActionConfirmButton_VictoryUSA.SetActive(false);
        }
        TwilightLib.CommitTemporaryMoveBuffer();
        GameOptions.SetWaitingMessage();

        if(m_achievementManager != null)
        {
            m_achievementManager.CommitQueue();
        }
    }

    public void OnTurnZeroHelpPressed()
    {
        // Toggles the crisis card result panel between shown and hidden.
        if (m_CrisisCardResultPanel != null)
        {
            m_CrisisCardResultPanel.gameObject.SetActive(!m_CrisisCardResultPanel.gameObject.activeSelf);
        }
    }

    public void OnCurrentPopupChanged(EPopups newPopup, EPopups oldPopup)
    {
        // Action banners are disabled whenever any popup is open and enabled again when it closes
        // to NONE.
        ActionBannerManager actionBanners = this.gameObject.GetComponent<ActionBannerManager>();
        if (actionBanners != null)
        {
            actionBanners.SetDisableAllActionBanners(newPopup != EPopups.NONE);
        }

        if (m_Tutorial != null)
        {
            TutorialStep current_step = m_Tutorial.GetCurrentStep();
            if ((current_step.m_StepType == TutorialStepType.Wait))
            {
                // WAIT_FOR_POPUP steps advance when the popup whose ID is in m_SelectionHint
                // opens, or when the one whose ID is in m_SelectionID closes. For example, with
                // m_SelectionID set to SCORING, closing the scoring popup moves the tutorial on.
                if ((current_step.m_StepFlags & TutorialStep.WAIT_FOR_POPUP) != 0)
                {
                    if (((newPopup != EPopups.NONE) && (current_step.m_SelectionHint == (ushort)newPopup)) ||
                        ((oldPopup != EPopups.NONE) && (current_step.m_SelectionID == (ushort)oldPopup)))
                    {
                        AdvanceTutorial();
                    }
                }
            }
        }
    }

    public void OnBeginAnimationCallback(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
    }
    public void OnEndAnimationCallback(AnimateObject animateObject, int sourceLocatorIndex, int sourceLocatorInstanceID, int destinationLocatorIndex, int destinationLocatorInstanceID)
    {
        // WAIT_FOR_MOVE_TO_COMPLETE steps advance when an animation matching the step ends.
        if (m_Tutorial != null)
        {
            TutorialStep current_step = m_Tutorial.GetCurrentStep();
            if ((current_step.m_StepType == TutorialStepType.Wait) && ((current_step.m_StepFlags & TutorialStep.WAIT_FOR_MOVE_TO_COMPLETE) != 0))
            {
                bool advance_step = false;
                // A zero m_SelectionHint matches any destination locator, and a zero m_SelectionID
                // matches any destination instance. Otherwise both must equal the ended
                // animation's destination index and instance ID.
                if (current_step.m_SelectionHint == 0)
                {
                    if ((current_step.m_SelectionID == 0) || (current_step.m_SelectionID == destinationLocatorInstanceID))
                    {
                        advance_step = true;
                    }
                }
                else if (current_step.m_SelectionHint == destinationLocatorIndex)
                {
                    if ((current_step.m_SelectionID == 0) || (current_step.m_SelectionID == destinationLocatorInstanceID))
                    {
                        advance_step = true;
                    }
                }
                if (advance_step)
                {
                    AdvanceTutorial();
                }
            }
        }
    }

    // Start magnified card control
    public void SetMagnifiedCard(TwilightCard magnify, bool bTutorialMagnify)
    {
        // Records the card being magnified and opens the matching panel; tutorial magnifies use
        // their own panel. Neighbours and action buttons are worked out only for magnifies the
        // player started.
        m_MagnifiedCard = magnify;
        m_MagnifiedForTutorial = bTutorialMagnify;

        GameObject magnifyCardPanel = (m_MagnifiedForTutorial ? m_TutorialMagnifyCardPanel : m_MagnifyCardPanel);
        if (magnifyCardPanel != null)
        {
            magnifyCardPanel.SetActive(true);
        }
        // The action panel starts hidden and is shown further down only if the card has options.
        if (m_MagnifiedCardActionButtonPanel != null)
        {
            m_MagnifiedCardActionButtonPanel.SetActive(false);
        }

        // Neighbours are cleared first so a tutorial magnify, which skips the search below, leaves
        // no stale arrows.
        m_MagnifiedCardNeighborLeft = null;
        m_MagnifiedCardNeighborRight = null;

        if (!bTutorialMagnify)
        {
            GameObject magnifyGameObject = magnify.gameObject;
            Transform parentTransform = magnifyGameObject.transform.parent;
            // Neighbours are the siblings directly before and after the card in its parent's child
            // order.
            int index = magnify.transform.GetSiblingIndex();

            // the placeholder might be swapping with the magnified card, so look at the placeholder for the AnimateObject
            if (index > 0)
            {
                // A sibling with no TwilightCard may be an animation placeholder; its owning
                // AnimateObject's card is used instead.
                Transform siblingTransformLeft = parentTransform.GetChild(index - 1);
                if (siblingTransformLeft != null)
                {
                    GameObject siblingGameObjectLeft = siblingTransformLeft.gameObject;
                    if (siblingGameObjectLeft != null)
                    {
                        m_MagnifiedCardNeighborLeft = siblingGameObjectLeft.GetComponent<TwilightCard>();
                        if (m_MagnifiedCardNeighborLeft == null)
                        {
                            AnimatePlaceholder placeholder = siblingGameObjectLeft.GetComponent<AnimatePlaceholder>();
                            if(placeholder != null)
                            {
                                AnimateObject owner = placeholder.GetOwner();
                                if (owner != null)
                                {
                                    m_MagnifiedCardNeighborLeft = owner.GetComponent<TwilightCard>();
                                }
                            }
                        }
                    }
                }
            }
            // The right neighbour exists only when the card is not its parent's last child.
            if ((index + 1) < parentTransform.childCount)
            {
                Transform siblingTransformRight = parentTransform.GetChild(index + 1);
                if (siblingTransformRight != null)
                {
                    GameObject siblingGameObjectRight = siblingTransformRight.gameObject;
                    if (siblingGameObjectRight != null)
                    {
                        m_MagnifiedCardNeighborRight = siblingGameObjectRight.GetComponent<TwilightCard>();
                        if (m_MagnifiedCardNeighborRight == null)
                        {
                            AnimatePlaceholder placeholder = siblingGameObjectRight.GetComponent<AnimatePlaceholder>();
                            if (placeholder != null)
                            {
                                AnimateObject owner = placeholder.GetOwner();
                                if (owner != null)
                                {
                                    m_MagnifiedCardNeighborRight = owner.GetComponent<TwilightCard>();
                                }
                            }
                        }
                    }
                }
            }

            // Each arrow button is shown only when a neighbour was found on that side.
            if (m_MagnifiedCardButtonLeft != null)
            {
                m_MagnifiedCardButtonLeft.SetActive(m_MagnifiedCardNeighborLeft != null);
            }
            if (m_MagnifiedCardButtonRight != null)
            {
                m_MagnifiedCardButtonRight.SetActive(m_MagnifiedCardNeighborRight != null);
            }

            // Action buttons are built only when no popup is active or hidden, since a popup
            // decides the next input.
            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                ushort card_instance_id = (ushort)(magnify.GetCardInstanceID());

                // Hints are the option kinds the simulation currently offers for this card
                // instance; an empty list leaves the action panel hidden.
                List<ushort> hints = GameOptions.GetSelectionHints(card_instance_id);
                if (hints.Count > 0)
                {
                    // if it's one of these, the card isn't actually selected yet so do it now
                    // this will guarantee "hints" is updated and show the correct action banners
                    if (hints.Contains((ushort)GameOptions.OptionHint.CHECKBUTTON_PLAY_AS_OPERATIONS) ||
                        hints.Contains((ushort)GameOptions.OptionHint.BUTTON_SPACE_EVENT) ||
                        hints.Contains((ushort)GameOptions.OptionHint.BUTTON_SPACE_OPERATIONS) ||
                        hints.Contains((ushort)GameOptions.OptionHint.BUTTON_SPACE_BOTH))
                    {
                        // Selecting the card and then forcing a state machine update with no input
                        // runs the selection through the simulation. GameOptions and the
                        // tutorial's option filter are refreshed, and the hints are read again for
                        // the card's follow-up options.
                        magnify.SelectCard();

                        TwilightLib.ForceUpdateStateMachineInput(IntPtr.Zero, 0);
                        GameOptions.Update();
                        if (m_Tutorial != null)
                        {
                            m_Tutorial.UpdateGameOptions();
                        }

                        hints = GameOptions.GetSelectionHints(card_instance_id);
                    }

                    // One button per hint, filled in hint order; hints beyond the number of
                    // buttons get no button.
                    if (m_MagnifiedCardActionButtonPanel != null)
                    {
                        m_MagnifiedCardActionButtonPanel.SetActive(true);
                    }
                    int actionButtonCount = 0;
                    foreach (ushort hint in hints)
                    {
                        if (actionButtonCount >= m_MagnifiedCardActionButtons.Length)
                        {
                            break;
                        }
                        GameObject actionButton = m_MagnifiedCardActionButtons[actionButtonCount++];
                        actionButton.SetActive(true);

                        // Each button's label comes from the option prompt for this card and hint.
                        string promptText = GameOptions.GetOptionPromptFromIDAndHint(card_instance_id, hint);

                        Transform textPromptTransform = actionButton.transform.Find("Button/Text");
                        if (textPromptTransform != null)
                        {
                            Text textPrompt = textPromptTransform.gameObject.GetComponent<Text>();
                            if (textPrompt != null)
                            {
                                textPrompt.text = promptText;
                            }
                        }

                        Transform textWarningTransform = actionButton.transform.Find("Button/Opp_Event");
                        if (textWarningTransform != null)
                        {
                            // The opponent-event warning shows on the "play opponent event"
                            // button. It also shows on an operations button when that hint is
                            // selectable for this card.
                            bool activate = false;
                            switch(hint)
                            {
                            case (ushort)GameOptions.OptionHint.BUTTON_PLAY_OPPONENT_EVENT:
                                activate = true;
                                break;
                            case (ushort)GameOptions.OptionHint.BUTTON_PLAY_OPERATIONS:
                            case (ushort)GameOptions.OptionHint.BUTTON_PLAY_OPERATIONS_WAIVE_EVENT:
                            case (ushort)GameOptions.OptionHint.BUTTON_PLAY_OPERATIONS_COUP:
                                activate = GameOptions.IsSelectableInstanceIDWithHint(card_instance_id, (ushort)GameOptions.OptionHint.BUTTON_PLAY_OPPONENT_EVENT, true);
                                break;
                            }
                            textWarningTransform.gameObject.SetActive(activate);
                        }
                    }

                    // Leftover buttons are hidden so none keeps a previous card's action.
                    while (actionButtonCount < m_MagnifiedCardActionButtons.Length)
                    {
                        GameObject actionButton = m_MagnifiedCardActionButtons[actionButtonCount++];
                        actionButton.SetActive(false);
                    }
                }
            }
        }
    }
    public void RemoveMagnifiedCard(TwilightCard magnify, bool bAllowCancelOption = true)
    {
        // Ignores requests for any card other than the one currently magnified.
        if (m_MagnifiedCard != magnify)
        {
            return;
        }

        // Closing a card the player magnified selects the cancel option if one is offered. The
        // state machine update lets the simulation take it, and the tutorial steps back, doing
        // nothing when no tutorial runs.
        if (!m_MagnifiedForTutorial && bAllowCancelOption)
        {
            if (GameOptions.SelectOptionByHint((ushort)GameOptions.OptionHint.BUTTON_ACTION_CANCEL))
            {
                TwilightLib.ForceUpdateStateMachineInput(IntPtr.Zero, 0);
                BackupTutorial();
            }
        }

        // The panel to hide is chosen before m_MagnifiedForTutorial is cleared, so the tutorial
        // panel closes for tutorial magnifies.
        GameObject magnifyCardPanel = (m_MagnifiedForTutorial ? m_TutorialMagnifyCardPanel : m_MagnifyCardPanel);
        if (magnifyCardPanel != null)
        {
            magnifyCardPanel.SetActive(false);
        }
        if (m_MagnifiedCardActionButtonPanel != null)
        {
            m_MagnifiedCardActionButtonPanel.SetActive(false);
        }

        // Arrow buttons are only ever shown for player magnifies, so only those hide them.
        if (!m_MagnifiedForTutorial)
        {
            if (m_MagnifiedCardButtonLeft != null)
            {
                m_MagnifiedCardButtonLeft.SetActive(false);
            }
            if (m_MagnifiedCardButtonRight != null)
            {
                m_MagnifiedCardButtonRight.SetActive(false);
            }
        }

        // With m_MagnifiedCard null, Update resumes processing on the next frame.
        m_MagnifiedCard = null;
        m_MagnifiedForTutorial = false;

        m_MagnifiedCardNeighborLeft = null;
        m_MagnifiedCardNeighborRight = null;
    }
    public void OnMagnifiedCardButtonLeftPressed()
    {
        // Steps to the left neighbour by closing the current card and magnifying that one. The
        // right arrow does the same the other way.
        if(m_MagnifiedCard == null || m_MagnifiedCardNeighborLeft == null)
        {
            return;
        }

        // The neighbour is held in a local so Magnify does not depend on the field after Unmagnify
        // has run.
        TwilightCard save_this = m_MagnifiedCardNeighborLeft;
        m_MagnifiedCard.Unmagnify(false, true);
        save_this.Magnify(false);
    }
    public void OnMagnifiedCardButtonRightPressed()
    {
        if (m_MagnifiedCard == null || m_MagnifiedCardNeighborRight == null)
        {
            return;
        }

        TwilightCard save_this = m_MagnifiedCardNeighborRight;
        m_MagnifiedCard.Unmagnify(false, true);
        save_this.Magnify(false);
    }
    public void OnMagnifiedCardActionButtonPressed(GameObject button_pressed)
    {
        // Ignored when no card is magnified or a popup is active or hidden; the buttons were built
        // under the same popup condition.
        if(m_MagnifiedCard == null || m_PopupManager.HasActiveOrHiddenPopup())
        {
            return;
        }

        // have to save this before the Unmagnify is called - it can also be called a few other ways through code
        TwilightCard save_this = m_MagnifiedCard;

        // Instance ID and definition index are read before Unmagnify so they stay available
        // however the card is closed.
        ushort card_instance_id = (ushort)save_this.GetCardInstanceID();
        int definitionIndex = save_this.DefinitionIndex;
        int actionButtonCount = 0;
        // The pressed button is matched to its hint by position. This relies on GetSelectionHints
        // returning the same list, in the same order, as when SetMagnifiedCard filled the buttons.
        List<ushort> hints = GameOptions.GetSelectionHints(card_instance_id);
        foreach (ushort hint in hints)
        {
            if(actionButtonCount >= m_MagnifiedCardActionButtons.Length)
            {
                break;
            }

            GameObject actionButton = m_MagnifiedCardActionButtons[actionButtonCount++];
            // Stops at the end of the button array, as the filling loop does, so an unmatched
            // button does nothing.
            if(actionButton != button_pressed)
            {
                continue;
            }

            // Space race attempts push the card to resolve and open the space race popup without
            // selecting an option here.
            if(hint == (ushort)GameOptions.OptionHint.BUTTON_PLAY_SPACE) // don't check if it can be done - just push to the document
            {
                save_this.Unmagnify(false, false);
                
                // update the popup to know about this card
                ActionPopup_SpaceRace spaceRacePopup = (ActionPopup_SpaceRace)m_PopupManager.GetPopup(EPopups.SPACE_RACE);
                if (spaceRacePopup != null)
                {
                    // The card is pushed unresolved while the popup handles the attempt. Without
                    // the popup it is pushed already resolved.
                    m_GameWorld.PushResolveCard((ECard)definitionIndex, false);

                    spaceRacePopup.UpdateDisplay(GetLocalPlayerIndex(), definitionIndex, save_this, 0);
                    m_PopupManager.SetPopup(EPopups.SPACE_RACE);

                    // because of the popup, this call has to be deferred when  the tutorial is being used
                    if (GetTutorial() != null)
                    {
                        AdvanceTutorial();
                    }
                }
                else // popup doesn't exist, so still mark it as resolved
                {
                    m_GameWorld.PushResolveCard((ECard)definitionIndex, true);
                }
            }
            else if(hint == (ushort)GameOptions.OptionHint.BUTTON_PLAY_EVENT || hint == (ushort)GameOptions.OptionHint.BUTTON_PLAY_EVENT_AS_REALIGN)
            {
                // Events run only if this card still offers the hint. The trap popup is hidden and
                // the scoring popup opened for the card.
                if (GameOptions.IsSelectableInstanceIDWithHint(card_instance_id, hint, false))
                {
                    save_this.Unmagnify(false, true);
                    
                    // An active trap popup is hidden so the scoring popup can take its place.
                    if (m_PopupManager.GetActivePopup() == EPopups.TRAP)
                    {
                        ActionPopup_Trap trapPopup = (ActionPopup_Trap)m_PopupManager.GetPopup(EPopups.TRAP);
                        if (trapPopup != null)
                        {
                            trapPopup.gameObject.SetActive(false);
                        }
                    }
                    ActionPopup_Scoring scoringPopup = (ActionPopup_Scoring)m_PopupManager.GetPopup(EPopups.SCORING);
                    if (scoringPopup != null)
                    {
                        m_GameWorld.PushResolveCard((ECard)definitionIndex, false);

                        scoringPopup.UpdateDisplay(GetLocalPlayerIndex(), definitionIndex, save_this, this, false);
                        m_PopupManager.SetPopup(EPopups.SCORING);

                        // because of the popup, this call has to be deferred when  the tutorial is being used
                        if (GetTutorial() != null)
                        {
                            AdvanceTutorial();
                        }
                    }
                    else // popup doesn't exist, so still mark it as resolved
                    {
                        m_GameWorld.PushResolveCard((ECard)definitionIndex, true);
                    }
                }
            }
            else if (hint == (ushort)GameOptions.OptionHint.BUTTON_CARD_USE || hint == (ushort)GameOptions.OptionHint.BUTTON_CARD_USE_EVENT)
            {
                // Card use options close any popup once the selection succeeds; nothing changes if
                // it fails.
                if(GameOptions.SelectOptionByInstanceIDAndHint(card_instance_id, hint))
                {
                    m_PopupManager.SetPopup(EPopups.NONE);
                    save_this.Unmagnify(false, true);
                }
            }
            else
            {
                // Any other hint is handed to GameOptions. On success the card is closed and sent
                // to the resolving tray.
                if(GameOptions.SelectOptionByInstanceIDAndHint(card_instance_id, hint))
                {
                    save_this.Unmagnify(false, true);

                    AnimateObject animateMagnified = save_this.GetComponent<AnimateObject>();
                    if(animateMagnified != null)
                    {
                        AnimationManager animationManager = animateMagnified.GetAnimationManager();
                        if(animationManager != null)
                        {
                            // Resolving tray to resolving tray with instance 0, hint 0 and no
                            // delay.
                            animationManager.StartAnimation(animateMagnified, (int)EAnimateLocator.LOCATOR_RESOLVING_CARDS, 0, (int)EAnimateLocator.LOCATOR_RESOLVING_CARDS, 0, 0, 0.0f);
                        }
                    }
                }
            }
            // Only the first button matching the pressed one is handled.
            break;
        }
    }
    // End magnified card control

    public void OnApplicationPause(bool bPaused)
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs before Initialize, while paused, while the profile view is open, or while a
        // card is magnified.
        if (!m_bInitialized || m_bPaused || m_Popup_ProfileView.activeSelf || m_MagnifiedCard != null)
        {
            return;
        }

        // One pinned scratch buffer per frame, used first for player info and later for the final
        // score state, and freed near the end of Update.
        byte[] data = new byte[k_maxDataSize];
        GCHandle hGamePlayerInfo = GCHandle.Alloc(data, GCHandleType.Pinned);
        IntPtr pGamePlayerInfo = hGamePlayerInfo.AddrOfPinnedObject();

        // check for this so that we don't stop the game over screen from showing up
        if (LoadLevelSplashScreen.instance.IsLoadSequenceComplete() &&
            m_PopupManager.GetActivePopup() != EPopups.DETAILS_GAME_OVER && m_PopupManager.GetActivePopup() != EPopups.DETAILS_REMATCH &&
            m_PopupManager.GetHiddenPopup() != EPopups.DETAILS_GAME_OVER && m_PopupManager.GetHiddenPopup() != EPopups.DETAILS_REMATCH)
        {
            // check if the other player has forfeited and update detailsPopup accordingly
            for (int i = 0; i < m_GameWorld.m_PlayerID.Length; ++i)
            {
                // A forfeit flag on either player opens the game over popup naming the other
                // player as winner: index 0 forfeiting makes m_PlayerID[1] the winner. This is
                // checked every frame until a game over or rematch popup is active or hidden.
                int playerID = m_GameWorld.m_PlayerID[i];
                TwilightLib.GetGamePlayerInfo(playerID, pGamePlayerInfo, k_maxDataSize);

                GamePlayerInfo game_player_info = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));
                if (game_player_info.forfeit != 0)
                {
                    DetailsPopup_GameOver detailsPopup = (DetailsPopup_GameOver)m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER);
                    if (detailsPopup != null)
                    {
                        detailsPopup.UpdateDisplay(m_GameWorld.m_PlayerID[i == 0 ? 1 : 0], (int)GameOverData.EGameOverEndType.GAME_OVER_END_TYPE_FORFEIT);
                        m_musicHandler.PlayVictoryMusic(detailsPopup.GetIsWinnerUSA());
                        m_PopupManager.SetPopup(EPopups.DETAILS_GAME_OVER);
                    }
                }
            }
        }

        // Don't pass updates to the game engine if the animation manager just became busy
        if (!m_bWaitingAfterTurn && !m_PopupManager.BlockGameUpdate() && !m_HelpPopups.GetIsDisplayingHelp())
        {
            // The engine is fed only when no hotseat hand-over is pending, no popup blocks, no
            // help is showing and the animation manager is not holding updates.
            if (m_AnimationManager == null || !m_AnimationManager.PauseForAnimationManager())
            {
                // After loading ends, a visible Commit or Continue button, or a pausing tutorial
                // step, holds back new engine input while the UI waits on the player.
                bool bPassUpdateDataToEngine = true;
                if (LoadLevelSplashScreen.instance.IsLoadSequenceComplete())
                {
                    if ((m_ActionConfirmButton_Commit != null && m_ActionConfirmButton_Commit.activeInHierarchy) ||
                        (m_ActionConfirmButton_Continue != null && m_ActionConfirmButton_Continue.activeInHierarchy) ||
                        PauseSimulationForTutorial())
                    {
                        bPassUpdateDataToEngine = false;
                    }
                }
                if (bPassUpdateDataToEngine)
                {
                    // A new batch is fetched only after the previous one is used up. Until then
                    // its events keep being applied from the pinned buffer over later frames.
                    if (m_EventsRemainingToProcess == 0)
                    {
                        m_hGameEvents = GCHandle.Alloc(m_Buffer, GCHandleType.Pinned);
                        m_EventBuffer = m_hGameEvents.AddrOfPinnedObject();

                        // UpdateGame writes events back to back into the pinned buffer, up to
                        // 16384 bytes, and returns how many it wrote.
                        m_EventsRemainingToProcess = TwilightLib.UpdateGame(m_EventBuffer, m_EventBufferLength);
                    }

                    // Reset each frame so a break set last frame does not stop this frame's
                    // events.
                    m_bBreakFromEventLoop = false;

                    // If local data is readable
                    while (m_EventsRemainingToProcess > 0 && !m_bBreakFromEventLoop && !m_PopupManager.BlockGameUpdate())
                    {
                        // HandleEvent returns the size of the event it read, and the pointer moves
                        // past it. For example a 4-byte type field plus a 12-byte payload moves it
                        // 16 bytes. The loop also stops if an event opens a blocking popup.
                        m_EventBuffer = new IntPtr(m_EventBuffer.ToInt64() + HandleEvent(m_EventBuffer));
                        m_EventsRemainingToProcess--;
                    }
                }

                // Send up new game user flags if defined
                if (m_EventsRemainingToProcess == 0 && !m_PopupManager.BlockGameUpdate() && m_hGameEvents.IsAllocated)
                {
                    // Releasing the pin marks the batch finished. Option changes are then read for
                    // the state it left behind.
                    m_hGameEvents.Free();
                    m_EventBuffer = IntPtr.Zero;

                    // When GameOptions.Update returns true, the prompt, popups and help are
                    // refreshed and the hand's unplayable icons are updated.
                    if (GameOptions.Update())
                    {
                        UpdateGameOptions();

                        UpdatePlayerHandResolveState();
                    }

                    // make sure game options are selectable
                    int current_player_index = TwilightLib.GetLocalPlayerIndex();
                    // A different local player index means the turn passed to the other person in
                    // a hotseat game. The indices are refreshed and the hotseat screen is shown.
                    if (current_player_index != m_LocalPlayerIndex)
                    {
                        // let it wait for this every time, as long as the flag is not already set
                        if (!m_bWaitingAfterTurn)
                        {
                            // The flag stops engine updates until OnHotseatScreenPressed switches
                            // the view to the new player.
                            m_bWaitingAfterTurn = true;
                            m_LocalPlayerIndex = current_player_index;
                            m_LocalPlayerInstanceID = TwilightLib.GetLocalPlayerInstanceID();
                            m_LocalOpponentPlayerIndex = TwilightLib.GetLocalOpponentPlayerIndex(1);
                            m_LocalOpponentInstanceID = TwilightLib.GetLocalOpponentInstanceID(1);

                            // The incoming player's info is read into a 256-byte pinned array and
                            // the pin released right after.
                            byte[] data2 = new byte[256];
                            GCHandle hGamePlayerInfo2 = GCHandle.Alloc(data2, GCHandleType.Pinned);
                            IntPtr pGamePlayerInfo2 = hGamePlayerInfo2.AddrOfPinnedObject();

                            TwilightLib.GetGamePlayerInfo(current_player_index, pGamePlayerInfo2, 256);

                            GamePlayerInfo new_game_player_info = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo2, typeof(GamePlayerInfo));

                            // the local superpower still belongs to the previous player, so the new player has the other side
                            m_HotseatScreen.SetIsVisible(true);
                            // The avatar and colour follow the side the previous player did not
                            // hold: avatarIndex1 when that side was not US, otherwise
                            // avatarIndex0.
                            m_HotseatScreen.SetData(new_game_player_info.displayName, (GameWorld.m_LocalPlayerSuperpower != EPlayer.US) ? new_game_player_info.avatarIndex1 : new_game_player_info.avatarIndex0, (GameWorld.m_LocalPlayerSuperpower != EPlayer.US));
                            hGamePlayerInfo2.Free();
                        }
                    }
                }
            }
        }

        // The "none" button shows while that option is selectable and no help panel is open. Its
        // text is set only when it first appears, and it is hidden whenever the option goes away.
        if (!m_PopupManager.BlockGameUpdate())
        {
            if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_ACTION_NONE) && !m_HelpPopups.GetIsDisplayingHelp())
            {
                if (!m_ActionConfirmButton_None.activeSelf)
                {
                    m_ActionConfirmButton_None.SetActive(true);
                    m_ActionConfirmButton_None_Text.text = GameOptions.GetOptionPromptFromHint((ushort)GameOptions.OptionHint.BUTTON_ACTION_NONE);
                }
            }
            else
            {
                m_ActionConfirmButton_None.SetActive(false);
            }
        }
        // The prompt bar follows the same blocking state the popups report.
        m_OptionPromptBar.SetActive(!m_PopupManager.BlockGameUpdate());

        // A nonzero return means the native side wrote the final score state into the scratch
        // buffer.
        int errorCode = TwilightLib.GetGameFinalScoreState(false, pGamePlayerInfo, k_maxDataSize);
        if (errorCode != 0)
        {
            GameData.GameFinalScoreState final_score_state = (GameData.GameFinalScoreState)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GameData.GameFinalScoreState));
            for (int i = 0; i < 6; ++i)
            {
                if (m_scoringPanels[i] != null)
                {
                    m_scoringPanels[i].UpdateBarsNormal(final_score_state.region[i]);
                }
                // Regions 0 to 5 store each side's score state. For example with Europe first,
                // m_lastScoreStateUSA[0] takes region[0].player_score_state_usa.
                m_lastScoreStateUSA[i] = final_score_state.region[i].player_score_state_usa;
                m_lastScoreStateUSSR[i] = final_score_state.region[i].player_score_state_ussr;
            }
            // The seventh region uses its own bar update and stores victory points, not a score
            // state.
            if (m_scoringPanels[6] != null)
            {
                m_scoringPanels[6].UpdateBars_SEAsia(final_score_state.region[6]);
            }
            m_lastScoreStateUSA[6] = final_score_state.region[6].region_victory_points_usa;
            m_lastScoreStateUSSR[6] = final_score_state.region[6].region_victory_points_ussr;
        }

        // The scratch buffer's pin is released only after both native reads above are done.
        hGamePlayerInfo.Free();

        // check to handle the undo button (and revert the game state to old state)
        if (m_ActionConfirmButton_Undo != null)
        { 
            // Undo is offered only outside the tutorial, while a temporary move exists and nothing
            // is being dragged.
            if (m_Tutorial == null && TwilightLib.HasTemporaryMoveBuffer() && !m_DragManager.IsDraggingObject())
            {
                m_ActionConfirmButton_Undo.SetActive(true);
            }
            else
            {
                m_ActionConfirmButton_Undo.SetActive(false);
            }
        }

        // check this so that we don't get stuck on the final commit screen
        if (m_ActionConfirmButton_Commit.activeSelf && !TwilightLib.HasTemporaryMoveBuffer())
        {
            // Once the temporary move buffer is gone, as after a commit, the Commit button and its
            // warnings are hidden so the screen cannot stay stuck on them.
            m_ActionConfirmButton_Commit.SetActive(false);
            if (m_ActionConfirmButton_DefconWarning != null)
            {
                m_ActionConfirmButton_DefconWarning.SetActive(false);
            }
            if (m_ActionConfirmButton_VictoryUSSR != null)
            {
                m_ActionConfirmButton_VictoryUSSR.SetActive(false);
            }
            if (m_ActionConfirmButton_VictoryUSA != null)
            {
                m_ActionConfirmButton_VictoryUSA.SetActive(false);
            }
        }

        // Tutorial control
        if (m_Tutorial != null)
        {
            // Tutorial checks run last, after the frame's events and options are applied.
            UpdateTutorial();
        }
        // End tutorial control
    }

    /// <summary>
    /// Decodes one event at eventBuffer and applies it. An event is a 4-byte type followed by that
    /// type's struct. The return value is 4 plus the struct's marshalled size, which Update adds to
    /// the pointer. A type not listed adds nothing past the header, so the return is 4.
    /// </summary>
    public int HandleEvent(IntPtr eventBuffer)
    {
        IntPtr runningBufferCrawler = eventBuffer;
        int eventType = Marshal.ReadInt32(runningBufferCrawler);
        // The crawler now points at the payload; every case reads its struct from here.
        runningBufferCrawler = new IntPtr(runningBufferCrawler.ToInt64() + Marshal.SizeOf(typeof(int)));

        int eventSize = Marshal.SizeOf(typeof(int));

        switch ((GameEvent.EventType)eventType)
        {
        case GameEvent.EventType.OutputEventPause:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.OutputEventPause));
            GameEvent.OutputEventPause animation_event = (GameEvent.OutputEventPause)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.OutputEventPause));
            // Only WAIT_FOR_DESTINATION pauses that do not exclude the local player register a
            // wait, on the locator index carried in animation_data.
            if (animation_event.exclude_player_index != m_LocalPlayerIndex &&
                animation_event.pause_type == (int)EPauseType.WAIT_FOR_DESTINATION &&
                m_AnimationManager != null)
            {
                m_AnimationManager.AddWaitForDestination((int)animation_event.animation_data);
            }
        }
        break;

        case GameEvent.EventType.OutputEventAnimationCard:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationCard));
            GameEvent.OutputEventAnimationCard animation_event = (GameEvent.OutputEventAnimationCard)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.OutputEventAnimationCard));

            HandleEventAnimationCard(animation_event);
        }
        break;
        case GameEvent.EventType.OutputEventAnimationAddInfluence:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationAddInfluence));
            GameEvent.OutputEventAnimationAddInfluence animation_event = (GameEvent.OutputEventAnimationAddInfluence)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.OutputEventAnimationAddInfluence));

            HandleEventAnimationAddInfluence(animation_event);
        }
        break;
        case GameEvent.EventType.OutputEventAnimationRemoveInfluence:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationRemoveInfluence));
            GameEvent.OutputEventAnimationRemoveInfluence animation_event = (GameEvent.OutputEventAnimationRemoveInfluence)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.OutputEventAnimationRemoveInfluence));

            HandleEventAnimationRemoveInfluence(animation_event);
        }
        break;
        case GameEvent.EventType.OutputEventAnimationTargetCountry:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationTargetCountry));
            GameEvent.OutputEventAnimationTargetCountry animation_event = (GameEvent.OutputEventAnimationTargetCountry)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.OutputEventAnimationTargetCountry));

            HandleEventAnimationTargetCountry(animation_event);
            // Target animations break the event loop so later events in the batch wait a frame
            // while the target marker runs.
            m_bBreakFromEventLoop = true;
        }
        break;
        case GameEvent.EventType.OutputEventAnimationVictoryPoints:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.OutputEventAnimationVictoryPoints));
            GameEvent.OutputEventAnimationVictoryPoints animation_event = (GameEvent.OutputEventAnimationVictoryPoints)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.OutputEventAnimationVictoryPoints));

            HandleEventAnimationVictoryPoints(animation_event);

            // Same break for victory point markers, so later score changes follow the marker.
            m_bBreakFromEventLoop = true;
        }
        break;

        case GameEvent.EventType.EffectRoll:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.EffectRoll));
                        
            GameEvent.EffectRoll effect_roll = (GameEvent.EffectRoll)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.EffectRoll));

            ActionPopup_YesNo yesConfirmPopup = (ActionPopup_YesNo)m_PopupManager.GetPopup(EPopups.RESULTS);
            if (yesConfirmPopup != null)
            {
                // Card IDs in events are offset by DOCUMENT_CARD_ID_RANGE; subtracting it gives
                // the definition index the popups expect. The same conversion appears throughout
                // this switch.
                yesConfirmPopup.UpdateDisplayResult(effect_roll.card_id - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE, effect_roll.ussr_roll, effect_roll.ussr_modify, effect_roll.usa_roll, effect_roll.usa_modify);
                m_PopupManager.SetPopup(EPopups.RESULTS);
            }
        }
        break;
        case GameEvent.EventType.Reshuffle:
        {
            // Reshuffle has a payload that is skipped, not read.
            eventSize += Marshal.SizeOf(typeof(GameEvent.ShuffledDiscardIntoDeck));

            AnnouncePopup_Reshuffle popup = (AnnouncePopup_Reshuffle)m_PopupManager.GetPopup(EPopups.ANNOUNCE_RESHUFFLE);
            // Announcement popups appear only when announcements are not OFF. AUTOMATIC passes
            // true to SetDisplayAutomatic.
            if (popup != null && m_announcementType != (int)EAnnouncementType.OFF)
            {
                popup.SetDisplayAutomatic(m_announcementType == (int)EAnnouncementType.AUTOMATIC);
                m_PopupManager.SetPopup(EPopups.ANNOUNCE_RESHUFFLE);
            }

            // clear list of discarded cards
            if (m_lowerHUD != null)
            {
                // The discarded cards went back into the deck, so the lower HUD's discard scroll
                // is reset.
                m_lowerHUD.ResetDiscardScroll();
            }
        }
        break;
        case GameEvent.EventType.EndTurn:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.EndTurn));

            GameEvent.EndTurn end_turn_event = (GameEvent.EndTurn)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.EndTurn));
            AnnouncePopup_EndTurn popup = (AnnouncePopup_EndTurn)m_PopupManager.GetPopup(EPopups.ANNOUNCE_ENDTURN);
            if (popup != null && m_announcementType != (int)EAnnouncementType.OFF)
            {
                popup.SetDisplayAutomatic(m_announcementType == (int)EAnnouncementType.AUTOMATIC);
                // The end turn popup gets DEFCON, both sides' military ops and the space race data
                // carried by the event.
                popup.SetEndTurnData(end_turn_event.defcon, end_turn_event.ussr_ops, end_turn_event.usa_ops, end_turn_event.space_race);
                m_PopupManager.SetPopup(EPopups.ANNOUNCE_ENDTURN);
            }
        }
        break;
        case GameEvent.EventType.ScoringCardPlayed:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.ScoringCardPlayed));
            GameEvent.ScoringCardPlayed scoring_card_played = (GameEvent.ScoringCardPlayed)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.ScoringCardPlayed));

            // check for southeast asia to submit achievement
            if (scoring_card_played.card_id == 38 + TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE)
            {
                // Only one scoring card's ID triggers this region lookup, which reads the region's
                // score state into a pinned scratch buffer.
                byte[] data = new byte[k_maxDataSize];
                GCHandle hGameScoreState = GCHandle.Alloc(data, GCHandleType.Pinned);
                IntPtr pGameScoreState = hGameScoreState.AddrOfPinnedObject();
                TwilightLib.GetGameRegionScoreState((int)ECountryRegion.SOUTHEAST_ASIA, scoring_card_played.card_id, pGameScoreState, k_maxDataSize);
                
                GameData.GameRegionScoreState game_score_state = (GameData.GameRegionScoreState)Marshal.PtrToStructure(pGameScoreState, typeof(GameData.GameRegionScoreState));

                // The achievement needs the local side's region victory points at or above
                // CONTROL_3RD.
                if ((GameWorld.m_LocalPlayerSuperpower == EPlayer.US && game_score_state.region_victory_points_usa >= (int)EVictoryPoints.CONTROL_3RD) ||
                    (GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST && game_score_state.region_victory_points_ussr >= (int)EVictoryPoints.CONTROL_3RD))
                {
                    if (m_achievementManager != null)
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.Score8VPFromSoutheastAsiaScoring, 1);
                    }
                }

                hGameScoreState.Free();
            }

            // Scoring cards played by the other player open the scoring popup with no card object;
            // the local player's own plays are shown through the magnified card path.
            if (scoring_card_played.player_id != GetLocalPlayerIndex())
            {
                ActionPopup_Scoring scoringPopup = (ActionPopup_Scoring)m_PopupManager.GetPopup(EPopups.SCORING);
                if (scoringPopup != null)
                {
                    scoringPopup.UpdateDisplay(GetLocalPlayerIndex(), scoring_card_played.card_id - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE, null, this, true);
                    m_PopupManager.SetPopup(EPopups.SCORING);
                    m_musicHandler.PlaySoundEffect(SoundEffects.ScoreCard);
               }
            }
        }
        break;
        case GameEvent.EventType.FinalScoring:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.FinalScoring));

            DetailsPopup_FinalScoring detailsPopup = (DetailsPopup_FinalScoring)m_PopupManager.GetPopup(EPopups.DETAILS_FINAL_SCORING);
            if (detailsPopup != null)
            {
                m_PopupManager.SetPopup(EPopups.DETAILS_FINAL_SCORING);
                detailsPopup.UpdateDisplay(this);
                // Set only if the popup exists, so m_bFinalScoring stays false when final scoring
                // cannot be shown.
                m_bFinalScoring = true;
            }
        }
        break;

        case GameEvent.EventType.TrapRoll:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.TrapRoll));
            GameEvent.TrapRoll trap_roll = (GameEvent.TrapRoll)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.TrapRoll));

            // The roll's trap fields are copied into a PlayerTrapState so the trap popup can keep
            // and show the result.
            GameData.PlayerTrapState trapState;
            trapState.trap_player_index = trap_roll.player_id;
            trapState.trap_escape_roll_target = trap_roll.trap_escape_roll_target;
            trapState.trap_required_operations_points = trap_roll.trap_required_operations_points;
            trapState.trap_source_id = trap_roll.trap_source_card_id;
            trapState.trap_discard_card_id = trap_roll.trap_discard_card_id;

            ActionPopup_Trap trapPopup = (ActionPopup_Trap)m_PopupManager.GetPopup(EPopups.TRAP);
            if (trapPopup != null)
            {
                trapPopup.StoreResult(trap_roll.player_id, trap_roll.roll, trapState);
                trapPopup.DisplayStoredResults();
                m_PopupManager.SetPopup(EPopups.TRAP);
            }
        }
        break;
        case GameEvent.EventType.SpaceRaceRoll:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.SpaceRaceRoll));
            GameEvent.SpaceRaceRoll srRoll = (GameEvent.SpaceRaceRoll)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.SpaceRaceRoll));
            if (srRoll.space_race_player_index == m_LocalPlayerIndex)
            {
                // Only the local player's rolls count toward the no-attempt achievement.
                ++m_Stats_SpaceRaceAttemps;
                Debug.Log("Successfully got space race simulated event!");
            }

            // The space race HUD is marked dirty for every roll, simulated or not.
            GameObject spaceRace = GameObject.Find("/uGui_HUD/HUD_Upper/SpaceRace");
            HUD_SpaceRaceTrack spaceRaceTrack = spaceRace.GetComponent<HUD_SpaceRaceTrack>();
            spaceRaceTrack.SetNeedsUpdate();

            // don't show the popup if we're simulating the result, or it will show up very briefly and be jarring for the player
            if (srRoll.isSimulating == 0)
            {
                ActionPopup_SpaceRace spaceRacePopup = (ActionPopup_SpaceRace)m_PopupManager.GetPopup(EPopups.SPACE_RACE);
                if (spaceRacePopup != null)
                {
                    // If the player cancels the attempt and chooses to only play ops, this will not be populated
                    // (and we don't need that behavior because the popup won't show up)
                    TwilightCard magnify = null;
                
                    // Passes no card object; the popup shows the result using only the definition
                    // index and the roll.
                    spaceRacePopup.UpdateDisplay(srRoll.space_race_player_index, srRoll.card - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE, magnify, srRoll.roll);
                    m_PopupManager.SetPopup(EPopups.SPACE_RACE);
                }
            }
        }
        break;

        case GameEvent.EventType.Realignment:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.Realignment));
            GameEvent.Realignment realignment = (GameEvent.Realignment)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.Realignment));

            // Realignment, coup and war events each fill their own popup from the event's player
            // and country and open it.
            ActionPopup_Realignment realignmentPopup = (ActionPopup_Realignment)m_PopupManager.GetPopup(EPopups.REALIGN);
            if (realignmentPopup != null)
            {
                realignmentPopup.UpdateDisplay(realignment.realign_player_index, realignment.country, this);
                m_PopupManager.SetPopup(EPopups.REALIGN);
            }
        }
        break;

        case GameEvent.EventType.CoupRoll:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CoupRoll));
            GameEvent.CoupRoll coupRoll = (GameEvent.CoupRoll)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CoupRoll));

            ActionPopup_Coup coupPopup = (ActionPopup_Coup)m_PopupManager.GetPopup(EPopups.COUP);
            if (coupPopup != null)
            {
                coupPopup.UpdateDisplay(coupRoll.coup_player_index, coupRoll.country_id, coupRoll.roll);
                m_PopupManager.SetPopup(EPopups.COUP);
            }
        }
        break;

        case GameEvent.EventType.WarRoll:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.WarRoll));
            GameEvent.WarRoll warRoll = (GameEvent.WarRoll)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.WarRoll));

            ActionPopup_War warPopup = (ActionPopup_War)m_PopupManager.GetPopup(EPopups.WAR);
            if (warPopup != null)
            {
                warPopup.UpdateDisplay(warRoll.player_index, warRoll.country_id, this);
                m_PopupManager.SetPopup(EPopups.WAR);
            }
        }
        break;

        case GameEvent.EventType.BiddingResults:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.BiddingResult));
            GameEvent.BiddingResult biddingResult = (GameEvent.BiddingResult)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.BiddingResult));

            ActionPopup_Bidding biddingResultPopup = (ActionPopup_Bidding)m_PopupManager.GetPopup(EPopups.BIDDING);
            if (biddingResultPopup != null)
            {

                // One pinned buffer serves both players: each PtrToStructure copies the data out
                // before the second GetGamePlayerInfo call overwrites it.
                byte[] data = new byte[256];
                GCHandle hGamePlayerInfo = GCHandle.Alloc(data, GCHandleType.Pinned);
                IntPtr pGamePlayerInfo = hGamePlayerInfo.AddrOfPinnedObject();

                TwilightLib.GetGamePlayerInfo(biddingResult.player1_id, pGamePlayerInfo, 256);
                GamePlayerInfo name1 = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));

                TwilightLib.GetGamePlayerInfo(biddingResult.player2_id, pGamePlayerInfo, 256);
                GamePlayerInfo name2 = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));

                biddingResultPopup.UpdateDisplayResults(name1.displayName, name2.displayName, biddingResult.player1_bid, biddingResult.player2_bid, biddingResult.player1_bidSide, biddingResult.player2_bidSide, biddingResult.tie_breaker);
                m_PopupManager.SetPopup(EPopups.BIDDING);

                hGamePlayerInfo.Free();
            }
        }
        break;

        case GameEvent.EventType.TurnZero:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.TurnZero));
            GameEvent.TurnZero turnZeroData = (GameEvent.TurnZero)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.TurnZero));

            // In this case, begin is 1 if it's being added to resolved states, and 0 if it is being removed from
            // resolved states
            ActionPopup_Crisis turnZeroPopup = (ActionPopup_Crisis)m_PopupManager.GetPopup(EPopups.TURN_ZERO);
            if (turnZeroPopup != null)
            {
                // Use the CrisisCardResultPanel to show the progress of Turn Zero so players can reconstruct turn zero
                // and understand the influence changes.

                if (turnZeroData.begin != 0)
                {
                    // Starting turn zero shows the result panel and popup. Ending it hides the
                    // panel and closes the popup only if it is the active one.
                    if (m_CrisisCardResultPanel != null)
                    {
                        m_CrisisCardResultPanel.gameObject.SetActive(true);
                    }

                    m_PopupManager.SetPopup(EPopups.TURN_ZERO);
                }
                else
                {
                    if (m_CrisisCardResultPanel != null)
                    {
                        m_CrisisCardResultPanel.gameObject.SetActive(false);
                    }

                    if (m_PopupManager.GetActivePopup() == EPopups.TURN_ZERO)
                    {
                        m_PopupManager.SetPopup(EPopups.NONE);
                    }
                }
            }
        }
        break;

        case GameEvent.EventType.TurnZeroCrisisCard:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.TurnZeroCrisisCard));
            GameEvent.TurnZeroCrisisCard tzcrisisData = (GameEvent.TurnZeroCrisisCard)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.TurnZeroCrisisCard));

            ActionPopup_Crisis turnZeroPopup = (ActionPopup_Crisis)m_PopupManager.GetPopup(EPopups.TURN_ZERO);
            if (turnZeroPopup != null)
            {
                TwilightCardManager tcm = GetComponent<TwilightCardManager>();
                if (tcm != null)
                {
                    // The crisis card being resolved is looked up by instance ID. Both modifiers
                    // are hidden until its roll arrives.
                    var crisisCard = tcm.GetCardFromInstanceID(tzcrisisData.crisis_card_instance_id);

                    if (crisisCard != null)
                    {
                        turnZeroPopup.DisplayModifierUSSR(false, 0);
                        turnZeroPopup.DisplayModifierUS(false, 0);
                        turnZeroPopup.SetResolveCrisisCard(crisisCard.GetComponent<TwilightCard>());
                    }
                }
            }
        }
        break;

        case GameEvent.EventType.CrisisCardRoll:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CrisisCardRoll));
            GameEvent.CrisisCardRoll crisisData = (GameEvent.CrisisCardRoll)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CrisisCardRoll));

            ActionPopup_Crisis turnZeroPopup = (ActionPopup_Crisis)m_PopupManager.GetPopup(EPopups.TURN_ZERO);
            if (turnZeroPopup != null)
            {
                // The roll shows both modifiers, the die and the final result in the popup. The
                // result panel also records it in the slot crisis_result_index names.
                turnZeroPopup.DisplayModifierUSSR(true, crisisData.modifier_ussr);
                turnZeroPopup.DisplayModifierUS(true, crisisData.modifier_usa);
                turnZeroPopup.DisplayCrisisCardResult(crisisData.die_roll, crisisData.final_result);

                if (m_CrisisCardResultPanel != null)
                {
                    m_CrisisCardResultPanel.SetCrisisCardResult(crisisData.crisis_result_index, crisisData.crisis_card_instance_id - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE, crisisData.final_result);
                }
            }
        }
        break;

        case GameEvent.EventType.SetStatecraftCardRevealed:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.SetStatecraftCardRevealed));
            GameEvent.SetStatecraftCardRevealed setRevealed = (GameEvent.SetStatecraftCardRevealed)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.SetStatecraftCardRevealed));

            // Only the opponent's statecraft reveal matters; the local player always sees their
            // own cards.
            if (setRevealed.player_index == m_LocalOpponentPlayerIndex)
            {
                ActionPopup_Crisis turnZeroPopup = (ActionPopup_Crisis)m_PopupManager.GetPopup(EPopups.TURN_ZERO);
                if (turnZeroPopup != null)
                {
                    turnZeroPopup.SetHiddenStatecraftCards(setRevealed.revealed == 0);
                }
            }
        }
        break;

        case GameEvent.EventType.CardLocation:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CardLocation));

            GameEvent.CardLocation card_location = (GameEvent.CardLocation)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CardLocation));
            ECard card = (ECard)(card_location.id - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE);
            // The location is written to the world with false as the last argument, and the card
            // draw sound plays when the card lands in the local side's hand.
            m_GameWorld.SetCardLocation(card, (ECardLocation)card_location.location, false);

            // play the sound effect when a card arrives in the local player's hand
            ECardLocation newCardLocation = (ECardLocation)card_location.location;
            if((GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST && newCardLocation == ECardLocation.USSRHAND) ||
                (GameWorld.m_LocalPlayerSuperpower == EPlayer.US && newCardLocation == ECardLocation.USHAND))
            {
                m_musicHandler.PlaySoundEffect(SoundEffects.CardDrawn);
            }
        }
        break;
        case GameEvent.EventType.CountryDefinition:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CountryDefinition));

            GameEvent.CountryDefinition country = (GameEvent.CountryDefinition)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CountryDefinition));
            int country_index = country.id;

            // Sets the country's battleground flag and stability value from the event.
            m_GameWorld.SetCountryBattleground((ECountry)country_index, country.battleground != 0 ? true : false);
            m_GameWorld.SetCountryStabilityValue((ECountry)country_index, country.stability);
        }
        break;
        case GameEvent.EventType.CountryInfluence:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CountryInfluence));

            GameEvent.CountryInfluence influence = (GameEvent.CountryInfluence)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CountryInfluence));
            int country_index = influence.id;

            // Reconciles the new influence values with marker animations still flying to this
            // country, so the number on the map does not jump ahead of its marker.
            bool bUpdateCountry = true;
            int ussr_influence = influence.ussr_influence;
            int us_influence = influence.us_influence;

            // if the country has a pending animation to adjust influence, modify the values
            if (m_AnimationManager != null)
            {
                Country country = m_GameWorld.GetCountry((ECountry)country_index);
                // Lists the animations currently heading to this country's locator.
                List<AnimationEntry> animations = m_AnimationManager.GetCurrentAnimationEntriesToDestination((int)EAnimateLocator.LOCATOR_COUNTRY, country_index);
                foreach (AnimationEntry animation in animations)
                {
                    AnimateObject animateObject = animation.m_AnimateObject;
                    if (animateObject == null)
                    {
                        continue;
                    }

                    GenericInfluence genericInfluence = animateObject.GetComponent<GenericInfluence>();
                    if (genericInfluence != null)
                    {
                        // the simulation will already have adjusted influence at destination, so don't add that in
                        if (animation.m_bApplyUpdateAtDestination)
                        {
                            // An animation already chosen to apply its amount on arrival has its
                            // amount taken off the new values, since EndMapAnimationCallback will
                            // add it back.
                            ussr_influence -= genericInfluence.USSRInfluence;
                            us_influence -= genericInfluence.USInfluence;
                            continue;
                        }

                        // Change between the event and what the country shows now. For example,
                        // the country shows USSR 2 and the event says USSR 3, so temp_ussr is 1.
                        int temp_ussr = (ussr_influence - country.USSRInfluence); // can be positive or negative
                        int temp_us = (us_influence - country.USInfluence); // can be positive or negative

                        // the simulation will be updated when the marker animation reaches the destination
                        if (genericInfluence.USSRInfluence == temp_ussr && genericInfluence.USInfluence == temp_us)
                        {
                            // A marker carrying exactly that change, say USSR +1 and US 0, takes
                            // over the update. The country keeps showing 2 until the marker lands
                            // and EndMapAnimationCallback sets it to 3.
                            animation.m_bApplyUpdateAtDestination = true;
                            bUpdateCountry = false;
                            break;
                        }
                    }
                }
            }

            // With no matching marker, the adjusted values are written at once.
            if (bUpdateCountry)
            {
                m_GameWorld.SetCountryInfluence((ECountry)country_index, ussr_influence, us_influence);
            }
        }
        break;
        case GameEvent.EventType.CardInPlayStatus:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CardInPlayStatus));

            GameEvent.CardInPlayStatus card_in_play = (GameEvent.CardInPlayStatus)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CardInPlayStatus));
            // An inplay value of zero removes the card in play. Any other value adds it with its
            // source card, owner and duration type.
            if (card_in_play.inplay == 0)
            {
                m_GameWorld.RemoveCardFromPlay(card_in_play.cardinplay_instance_id);
            }
            else
            {
                m_GameWorld.PutCardInPlay(card_in_play.cardinplay_instance_id, card_in_play.sourcecard_instance_id, card_in_play.owner_index, card_in_play.duration_type);
            }
        }
        break;
        case GameEvent.EventType.ActionRound:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.ActionRound));
            
            GameEvent.ActionRound action_round = (GameEvent.ActionRound)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.ActionRound));

            // the phasing superpower is 1 for USSR and 2 for USA
            if (action_round.isSimulating == 0 && action_round.action_round > 0 && action_round.phasing_player_superpower != 0 && m_announcementType != (int)EAnnouncementType.OFF)
            {
                // The round announcement appears only for real rounds: not simulated, round above
                // 0, a phasing side set, and announcements on. USSR and US each have their own
                // popup.
                if(action_round.phasing_player_superpower == (int)TSConstants.E_PLAYER.E_PLAYER_USSR)
                {
                    AnnouncePopup_Round announceRoundPopup = (AnnouncePopup_Round)m_PopupManager.GetPopup(EPopups.ANNOUNCE_ROUND_USSR);
                    if (announceRoundPopup != null)
                    {
                        announceRoundPopup.SetDisplayAutomatic(m_announcementType == (int)EAnnouncementType.AUTOMATIC);
                        // Rounds shown per turn: 8 when this is round 8, else 6 for turns 1 to 3
                        // and 7 later. Ops still needed is DEFCON minus military ops, floored at
                        // 0. For example turn 5, round 2, DEFCON 3, military ops 1 gives 7 rounds
                        // and 2 ops needed.
                        announceRoundPopup.SetRoundNumber(m_GameWorld.m_Turn, action_round.action_round, action_round.action_round == 8 ? 8 : (m_GameWorld.m_Turn <= 3 ? 6 : 7), m_GameWorld.m_MilitaryOps[(int)EPlayer.FIRST], (m_GameWorld.m_MilitaryOps[(int)EPlayer.FIRST] >= m_GameWorld.m_DefconLevel ? 0 : m_GameWorld.m_DefconLevel - m_GameWorld.m_MilitaryOps[(int)EPlayer.FIRST]), action_round.action_round == 8);
                        announceRoundPopup.SetCardIcons(action_round.player_ID, action_round.affected_by_missile_envy != 0 ? true : false, action_round.affected_by_kremlin_flu != 0 ? true : false);
                        // The scoring card count is shown only to the side that holds the cards;
                        // the other side sees 0.
                        announceRoundPopup.SetScoreCardCount(GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST ? action_round.scoring_card_count : 0);
                        m_PopupManager.SetPopup(EPopups.ANNOUNCE_ROUND_USSR);
                    }
                }
                else if (action_round.phasing_player_superpower == (int)TSConstants.E_PLAYER.E_PLAYER_US)
                {
                    AnnouncePopup_Round announceRoundPopup = (AnnouncePopup_Round)m_PopupManager.GetPopup(EPopups.ANNOUNCE_ROUND_USA);
                    if (announceRoundPopup != null)
                    {
                        announceRoundPopup.SetDisplayAutomatic(m_announcementType == (int)EAnnouncementType.AUTOMATIC);
                        announceRoundPopup.SetRoundNumber(m_GameWorld.m_Turn, action_round.action_round, action_round.action_round == 8 ? 8 : (m_GameWorld.m_Turn <= 3 ? 6 : 7), m_GameWorld.m_MilitaryOps[(int)EPlayer.US], (m_GameWorld.m_MilitaryOps[(int)EPlayer.US] >= m_GameWorld.m_DefconLevel ? 0 : m_GameWorld.m_DefconLevel - m_GameWorld.m_MilitaryOps[(int)EPlayer.US]), action_round.action_round == 8);
                        announceRoundPopup.SetCardIcons(action_round.player_ID, action_round.affected_by_missile_envy != 0 ? true : false, action_round.affected_by_kremlin_flu != 0 ? true : false);
                        announceRoundPopup.SetScoreCardCount(GameWorld.m_LocalPlayerSuperpower == EPlayer.US ? action_round.scoring_card_count : 0);
                        m_PopupManager.SetPopup(EPopups.ANNOUNCE_ROUND_USA);
                    }
                }
            }

            // World state is updated even when the announcement is suppressed.
            m_GameWorld.SetActionRound(action_round.action_round, action_round.end_of_turn);

            GameObject objVpRound = GameObject.Find("/uGui_HUD/HUD_Upper/VP_Round_Frame");
            HUD_TurnTrack hudTurnTrack = objVpRound.GetComponent<HUD_TurnTrack>();
            hudTurnTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.PhasingPlayer:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.PhasingPlayer));

            GameEvent.PhasingPlayer phasing_player = (GameEvent.PhasingPlayer)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.PhasingPlayer));

            // Phasing player and turn number events both mark the turn track HUD for a refresh.
            m_GameWorld.SetPhasingPlayer(phasing_player.phasing_player);

            GameObject objVpRound = GameObject.Find("/uGui_HUD/HUD_Upper/VP_Round_Frame");
            HUD_TurnTrack hudTurnTrack = objVpRound.GetComponent<HUD_TurnTrack>();
            hudTurnTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.TurnNumber:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.TurnNumber));

            GameEvent.TurnNumber turn_number = (GameEvent.TurnNumber)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.TurnNumber));

            AnnouncePopup_Turn announceTurnPopup = (AnnouncePopup_Turn)m_PopupManager.GetPopup(EPopups.ANNOUNCE_TURN);
            // Turn announcements skip simulated events and turn 0.
            if (turn_number.isSimulating == 0 && announceTurnPopup != null && turn_number.turn_number > 0 && m_announcementType != (int)EAnnouncementType.OFF)
            {
                announceTurnPopup.SetDisplayAutomatic(m_announcementType == (int)EAnnouncementType.AUTOMATIC);
                announceTurnPopup.SetTurnNumber(turn_number.turn_number, turn_number.ussr_hand, turn_number.usa_hand, turn_number.has_extra_round);
                m_PopupManager.SetPopup(EPopups.ANNOUNCE_TURN);
            }

            m_GameWorld.SetTurnNumber(turn_number.turn_number);

            GameObject objVpRound = GameObject.Find("/uGui_HUD/HUD_Upper/VP_Round_Frame");
            HUD_TurnTrack hudTurnTrack = objVpRound.GetComponent<HUD_TurnTrack>();
            hudTurnTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.HeadlineAnnounce:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.HeadlineAnnounce));

            GameEvent.HeadlineAnnounce headline_announce = (GameEvent.HeadlineAnnounce)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.HeadlineAnnounce));

            AnnouncePopup_Headline announceHeadlinePopup = (AnnouncePopup_Headline)m_PopupManager.GetPopup(EPopups.ANNOUNCE_HEADLINE);
            if (announceHeadlinePopup != null && m_announcementType != (int)EAnnouncementType.OFF)
            {
                announceHeadlinePopup.SetDisplayAutomatic(m_announcementType == (int)EAnnouncementType.AUTOMATIC);
                // SR_NEITHER shows no names. SR_USSR_NEW lists the right-hand HUD name first. Any
                // other value lists the left-hand name first.
                if (headline_announce.space_race == (int)GameEvent.HeadlineAnnounce.ESpaceRace.SR_NEITHER)
                {
                    announceHeadlinePopup.SetHeadlineData(false, string.Empty, string.Empty);
                }
                else
                {
                    string playerFirst;
                    string playerSecond;

                    if (headline_announce.space_race == (int)GameEvent.HeadlineAnnounce.ESpaceRace.SR_USSR_NEW)
                    {
                        playerFirst = GameObject.Find("/uGui_HUD/HUD_Upper/Player_R/PlayerName_R").GetComponent<Text>().text;   // PlayerRight
                        playerSecond = GameObject.Find("/uGui_HUD/HUD_Upper/Player_L/PlayerName_L").GetComponent<Text>().text;  // PlayerLeft
                    }
                    else
                    {
                        playerSecond = GameObject.Find("/uGui_HUD/HUD_Upper/Player_R/PlayerName_R").GetComponent<Text>().text;
                        playerFirst = GameObject.Find("/uGui_HUD/HUD_Upper/Player_L/PlayerName_L").GetComponent<Text>().text;
                    }

                    announceHeadlinePopup.SetHeadlineData(true, playerFirst, playerSecond);
                }
                m_PopupManager.SetPopup(EPopups.ANNOUNCE_HEADLINE);
            }
        }
        break;

        case GameEvent.EventType.VPTrack:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.VPTrack));

            GameEvent.VPTrack vp_track = (GameEvent.VPTrack)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.VPTrack));

            // update for stats before submitting
            m_GameWorld.SetVPTrack(vp_track.vp_track);

            // Tracks the largest lead per side for achievements: positive track values are USA
            // leads and negative ones USSR leads. For example a track value of -7 raises
            // m_Stats_MaxVpUSSR to 7 if it was lower.
            if (vp_track.vp_track > 0 && vp_track.vp_track > m_Stats_MaxVpUSA)
            {
                m_Stats_MaxVpUSA = vp_track.vp_track;
            }
            else if (vp_track.vp_track < 0)
            {
                int abs_vp = Math.Abs(vp_track.vp_track);
                if (abs_vp > m_Stats_MaxVpUSSR)
                {
                    m_Stats_MaxVpUSSR = abs_vp;
                }
            }

            GameObject objVpRound = GameObject.Find("/uGui_HUD/HUD_Upper/VP_Round_Frame");
            HUD_VictoryPointTrack hudVictoryPointTrack = objVpRound.GetComponent<HUD_VictoryPointTrack>();
            hudVictoryPointTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.DefconLevel:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.DefconLevel));

            GameEvent.DefconLevel defcon = (GameEvent.DefconLevel)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.DefconLevel));

            // Music, sound and announcement react only to real changes. The comparison uses the
            // old m_DefconLevel, so SetDefconLevel must come after it.
            if (defcon.isSimulating == 0)
            {
                m_musicHandler.SetNewDefconMusic(defcon.defcon_level);
                // No sound or announcement on turn 0 or when the level is unchanged.
                if (m_GameWorld.m_Turn > 0 && m_GameWorld.m_DefconLevel != defcon.defcon_level)
                {
                    m_musicHandler.PlaySoundEffect(SoundEffects.DefconChange);
                    if (m_announcementType != (int)EAnnouncementType.OFF)
                    {
                        AnnouncePopup_Defcon announceDefconPopup = (AnnouncePopup_Defcon)m_PopupManager.GetPopup(EPopups.ANNOUNCE_DEFCON);
                        if (announceDefconPopup != null)
                        {
                            announceDefconPopup.SetDisplayAutomatic(m_announcementType == (int)EAnnouncementType.AUTOMATIC);
                            announceDefconPopup.SetDefconValues(m_GameWorld.m_DefconLevel, defcon.defcon_level);
                            m_PopupManager.SetPopup(EPopups.ANNOUNCE_DEFCON);
                        }
                    }
                }
            }

            m_GameWorld.SetDefconLevel(defcon.defcon_level);

            GameObject objDefCon = GameObject.Find("/uGui_HUD/HUD_Upper/DEFCON_MilOps");
            HUD_DefconTrack hudDefconTrack = objDefCon.GetComponent<HUD_DefconTrack>();
            hudDefconTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.MilitaryOps:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.MilitaryOps));

            GameEvent.MilitaryOps milops = (GameEvent.MilitaryOps)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.MilitaryOps));
            m_GameWorld.SetMilitaryOps(milops.ussr_milops, milops.us_milops);

            GameObject objDefCon = GameObject.Find("/uGui_HUD/HUD_Upper/DEFCON_MilOps");
            HUD_DefconTrack hudDefconTrack = objDefCon.GetComponent<HUD_DefconTrack>();
            hudDefconTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.SpaceRaceTrack:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.SpaceRaceTrack));

            GameEvent.SpaceRaceTrack spacerace = (GameEvent.SpaceRaceTrack)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.SpaceRaceTrack));
            m_GameWorld.SetSpaceRaceTrack(spacerace.ussr_space, spacerace.us_space);

            // The first-to-advance achievement needs the local side above 0 while the other is at
            // 0 in most scenarios. Late War compares against the starting values 4 and 6 instead.
            if (m_GameWorld.m_GameParameters.scenario != (int)EGameParameterScenario.LATE_WAR)
            {
                if ((spacerace.ussr_space == 0 && spacerace.us_space > 0 && GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ||
                    (spacerace.us_space == 0 && spacerace.ussr_space > 0 && GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST))
                {
                    if (m_achievementManager != null)
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.AdvanceSpaceRaceFirst, 1);
                    }
                }
            }
            else
            {
                if ((spacerace.ussr_space == 4 && spacerace.us_space > 6 && GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ||
                    (spacerace.us_space == 6 && spacerace.ussr_space > 4 && GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST))
                {
                    if (m_achievementManager != null)
                    {
                        m_achievementManager.IncrementAchievement(EAchievements.AdvanceSpaceRaceFirst, 1);
                    }
                }
            }

            GameObject objSpaceRace = GameObject.Find("/uGui_HUD/HUD_Upper/SpaceRace");
            HUD_SpaceRaceTrack hudSpaceRaceTrack = objSpaceRace.GetComponent<HUD_SpaceRaceTrack>();
            hudSpaceRaceTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.CardsSpaced:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CardsSpaced));

            GameEvent.CardsSpaced cardSpaced = (GameEvent.CardsSpaced)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CardsSpaced));
            m_GameWorld.SetCardsSpaced(cardSpaced.ussr_cards_spaced, cardSpaced.us_cards_spaced);

            GameObject objSpaceRace = GameObject.Find("/uGui_HUD/HUD_Upper/SpaceRace");
            HUD_SpaceRaceTrack hudSpaceRaceTrack = objSpaceRace.GetComponent<HUD_SpaceRaceTrack>();
            hudSpaceRaceTrack.SetNeedsUpdate();
        }
        break;

        case GameEvent.EventType.ChinaCard:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.ChinaCard));
            GameEvent.ChinaCard chinaCardEvent = (GameEvent.ChinaCard)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.ChinaCard));
            // Sets the holder, instance and face-up state of the China card.
            m_GameWorld.SetChinaCard(chinaCardEvent.instanceID, (EPlayer)chinaCardEvent.player, chinaCardEvent.faceup > 0, false);
        }
        break;

        case GameEvent.EventType.GameOver:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.GameOver));

            GameEvent.GameOver game_over_event = (GameEvent.GameOver)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.GameOver));

            // The game over popup opens only when no other popup is active or hidden. The event is
            // consumed either way; Update's per-frame forfeit check is the only other path to that
            // popup.
            if (!m_PopupManager.HasActiveOrHiddenPopup())
            {
                DetailsPopup_GameOver detailsPopup = (DetailsPopup_GameOver)m_PopupManager.GetPopup(EPopups.DETAILS_GAME_OVER);
                if (detailsPopup != null)
                {
                    detailsPopup.UpdateDisplay(game_over_event.winner, game_over_event.win_type);
                    m_musicHandler.PlayVictoryMusic(detailsPopup.GetIsWinnerUSA());
                    m_PopupManager.SetPopup(EPopups.DETAILS_GAME_OVER);
                }
            }
        }
        break;

        case GameEvent.EventType.AssignSides:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.AssignSides));

            {
                // Sides are known now, so the world, music, colours, crisis state, popups and log
                // are rebuilt for the local player.
                m_GameWorld.Rebuild(m_LocalPlayerIndex);
                m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);
                SetLocalSuperpowerAppearance();
                RebuildCrisisCardResolution();
                if (m_PopupManager != null)
                {
                    m_PopupManager.RebuildPopups();
                }
                if (m_GameLog != null)
                {
                    m_GameLog.UpdateGameLog();
                }

                // A hotseat load that happened before sides were chosen shows its hand-over screen
                // now, with the avatar matching the side just assigned.
                if (TwilightLib.GetIsHotseatGame() && m_bShowHoteatAfterSidesAssigned)
                {
                    byte[] data = new byte[256];
                    GCHandle hGamePlayerInfo = GCHandle.Alloc(data, GCHandleType.Pinned);
                    IntPtr pGamePlayerInfo = hGamePlayerInfo.AddrOfPinnedObject();

                    int player_index = m_LocalPlayerIndex;

                    TwilightLib.GetGamePlayerInfo(player_index, pGamePlayerInfo, 256);

                    GamePlayerInfo new_game_player_info = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));

                    EPlayer superpowerFirst = m_GameWorld.GetSuperpowerFromPlayerID(player_index);

                    // Engine updates stay blocked until the screen is pressed.
                    m_bWaitingAfterTurn = true;
                    m_HotseatScreen.SetIsVisible(true);
                    m_HotseatScreen.SetData(new_game_player_info.displayName, (superpowerFirst == EPlayer.US) ? new_game_player_info.avatarIndex1 : new_game_player_info.avatarIndex0, (superpowerFirst == EPlayer.US));
                    hGamePlayerInfo.Free();
                }
            }
        }
        break;

        case GameEvent.EventType.PushResolveCard:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.PushResolveCard));

            GameEvent.PushResolveCard resolve_card = (GameEvent.PushResolveCard)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.PushResolveCard));
            // Push and pop events keep the world's stacks of resolving and revealed cards in step
            // with the simulation.
            m_GameWorld.PushResolveCard((ECard)(resolve_card.card - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE), false);
        }
        break;

        case GameEvent.EventType.PopResolveCard:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.PopResolveCard));

            GameEvent.PopResolveCard resolve_card = (GameEvent.PopResolveCard)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.PopResolveCard));
            m_GameWorld.PopResolveCard((ECard)(resolve_card.card - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE));
        }
        break;

        case GameEvent.EventType.PushRevealCard:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.PushRevealCard));

            GameEvent.PushRevealCard reveal_card = (GameEvent.PushRevealCard)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.PushRevealCard));
            m_GameWorld.PushRevealedCard((ECard)(reveal_card.card - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE), false);
        }
        break;

        case GameEvent.EventType.PopRevealCard:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.PopRevealCard));

            GameEvent.PopRevealCard reveal_card = (GameEvent.PopRevealCard)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.PopRevealCard));
            m_GameWorld.PopRevealedCard((ECard)(reveal_card.card - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE));
        }
        break;

        case GameEvent.EventType.SetRevealCardPlayer:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.SetRevealCardPlayer));

            GameEvent.SetRevealCardPlayer set_reveal_player = (GameEvent.SetRevealCardPlayer)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.SetRevealCardPlayer));
            // Player index 0 makes revealed cards visible to everyone; otherwise only that player
            // sees them.
            m_RevealCardPlayerIndex = set_reveal_player.player_index;

            if (m_RevealedCardsTray != null)
            {
                TwilightAnimationLocator tray = m_RevealedCardsTray.GetComponent<TwilightAnimationLocator>();
                if (tray != null)
                {
                    tray.SetVisibleToLocalPlayer(m_RevealCardPlayerIndex == 0 || m_RevealCardPlayerIndex == m_LocalPlayerIndex);
                }
            }
        }
        break;

        case GameEvent.EventType.SetHeadlineCardRevealed:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.SetHeadlineCardRevealed));

            GameEvent.SetHeadlineCardRevealed headlineMarker = (GameEvent.SetHeadlineCardRevealed)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.SetHeadlineCardRevealed));
            // The reveal flag is stored per superpower. Only the opponent's headline locator
            // changes visibility, since the local player always sees their own.
            EPlayer superpowerChosen = m_GameWorld.GetSuperpowerFromPlayerID(headlineMarker.player_index);
            if (superpowerChosen == EPlayer.FIRST)
            {
                m_RevealedHeadlineCardUSSR = (headlineMarker.revealed != 0);
                if (headlineMarker.player_index != m_LocalPlayerIndex && m_HeadlineLocatorUSSR != null)
                {
                    TwilightAnimationLocator locator = m_HeadlineLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                    if (locator != null)
                    {
                        locator.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUSSR);
                    }
                }
            }
            else if (superpowerChosen == EPlayer.US)
            {
                m_RevealedHeadlineCardUS = (headlineMarker.revealed != 0);
                if (headlineMarker.player_index != m_LocalPlayerIndex && m_HeadlineLocatorUS != null)
                {
                    TwilightAnimationLocator locator = m_HeadlineLocatorUS.GetComponent<TwilightAnimationLocator>();
                    if (locator != null)
                    {
                        locator.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUS);
                    }
                }
            }
        }
        break;

        case GameEvent.EventType.LoadProgress:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.LoadProgress));

            GameEvent.LoadProgress loadProgress = (GameEvent.LoadProgress)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.LoadProgress));
            // Progress equal to TOTAL_CHECKS means the load finished. Anything less only moves the
            // splash screen's progress bar.
            if (loadProgress.progress == (float)TwilightLib.EInitLoadSteps.TOTAL_CHECKS) // set the scene if the save was good
            {
                LoadLevelSplashScreen.instance.MarkLoadComplete(LoadLevelSplashScreen.k_finalLoadStage);
                // After a load, the world is rebuilt and the music, log position and achievement
                // switch are brought in line with the loaded game.
                m_GameWorld.Rebuild(m_LocalPlayerIndex);
                m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);
                m_GameLog.ScrollLogToRight();

                if(m_achievementManager != null)
                {
                    m_achievementManager.SetEnabled(!TwilightLib.GetIsHotseatGame());
                }

                // this is when we're loaded into a save file how we want to navigate
                if (TwilightLib.GetIsHotseatGame())
                {
                    byte[] data = new byte[256];
                    GCHandle hGamePlayerInfo = GCHandle.Alloc(data, GCHandleType.Pinned);
                    IntPtr pGamePlayerInfo = hGamePlayerInfo.AddrOfPinnedObject();

                    // For a hotseat load, the player who moves next sees the hand-over screen, or
                    // it waits for AssignSides when that player has no side yet.
                    int new_player_index = TwilightLib.GetNewLocalPlayerID();

                    TwilightLib.GetGamePlayerInfo(new_player_index, pGamePlayerInfo, 256);

                    GamePlayerInfo new_game_player_info = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));

                    EPlayer new_superpower = m_GameWorld.GetSuperpowerFromPlayerID(new_player_index);

                    if (new_superpower == EPlayer.NONE)
                    {
                        m_bShowHoteatAfterSidesAssigned = true;
                    }
                    else
                    {
                        m_bWaitingAfterTurn = true;
                        m_HotseatScreen.SetIsVisible(true);
                        m_HotseatScreen.SetData(new_game_player_info.displayName, (new_superpower == EPlayer.US) ? new_game_player_info.avatarIndex1 : new_game_player_info.avatarIndex0, (new_superpower == EPlayer.US));
                    }

                    hGamePlayerInfo.Free();
                }

                // The same appearance, crisis, popup and log rebuild as in SwitchToPlayer, run
                // once the load is done.
                SetLocalSuperpowerAppearance();
                RebuildCrisisCardResolution();

                if (m_PopupManager != null)
                {
                    m_PopupManager.RebuildPopups();
                }

                if (m_GameLog != null)
                {
                    m_GameLog.UpdateGameLog();
                }
            }
            else
            {
                LoadLevelSplashScreen.instance.SetProgressDisplay(loadProgress.progress, (int)TwilightLib.ELoadProgressStages.INITIAL_LOAD);
            }
        }
        break;

        case GameEvent.EventType.CommitPlayerDecision:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.CommitPlayerDecision));

            GameEvent.CommitPlayerDecision commitPlayerDecision = (GameEvent.CommitPlayerDecision)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.CommitPlayerDecision));

            // The tutorial commits every decision at once, so no Commit button is shown.
            if (m_Tutorial != null)
            {
                TwilightLib.CommitTemporaryMoveBuffer();

                if(m_achievementManager != null)
                {
                    m_achievementManager.CommitQueue();
                }
            }
            else
            {
                // Outside the tutorial the loop stops and the Commit button waits for the player.
                m_bBreakFromEventLoop = true;
                m_ActionConfirmButton_Commit.SetActive(true);
                // A nonzero winner index means this move ends the game. The matching victory
                // banner is shown instead of the DEFCON warning.
                if (commitPlayerDecision.winnerPlayerIndex != 0)
                {
                    EPlayer side = m_GameWorld.GetSuperpowerFromPlayerID(commitPlayerDecision.winnerPlayerIndex);
                    if (m_ActionConfirmButton_VictoryUSSR != null)
                    {
                        m_ActionConfirmButton_VictoryUSSR.SetActive(side == EPlayer.FIRST);
                    }
                    if (m_ActionConfirmButton_VictoryUSA != null)
                    {
                        m_ActionConfirmButton_VictoryUSA.SetActive(side == EPlayer.US);
                    }
                    if (m_ActionConfirmButton_DefconWarning != null)
                    {
                        m_ActionConfirmButton_DefconWarning.SetActive(false);
                    }
                }
                else
                {                  
                    if (m_ActionConfirmButton_DefconWarning != null)
                    {
                        // Otherwise the DEFCON warning shows when the move would bring DEFCON to
                        // EXCHANGE_WAR or lower.
                        int pending_defcon = TwilightLib.GetPendingDefconLevel(m_LocalPlayerIndex);
                        m_ActionConfirmButton_DefconWarning.SetActive(pending_defcon <= (int)GameWorld.EDefconLevel.EXCHANGE_WAR);
                    }
                    if (m_ActionConfirmButton_VictoryUSSR != null)
                    {
                        m_ActionConfirmButton_VictoryUSSR.SetActive(false);
                    }
                    if (m_ActionConfirmButton_VictoryUSA != null)
                    {
                        m_ActionConfirmButton_VictoryUSA.SetActive(false);
                    }
                }
    
                GameOptions.SetCommitMessage();
            }
        }
        break;

        case GameEvent.EventType.PauseForRevealedCards:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.PauseForRevealedCards));

            GameEvent.PauseForRevealedCards revealedPause = (GameEvent.PauseForRevealedCards)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.PauseForRevealedCards));
            // Only the player who must confirm revealed cards gets the Continue button and the
            // matching prompt.
            if (revealedPause.player_index == m_LocalPlayerIndex)
            {
                if (m_ActionConfirmButton_Continue_Text != null)
                {
                    m_ActionConfirmButton_Continue_Text.text = "Continue";
                }
                if (m_ActionConfirmButton_Continue != null)
                {
                    m_ActionConfirmButton_Continue.SetActive(true);
                }

                m_OptionPromptBar.GetComponent<Text>().text = "Confirm Revealed Cards";
            }
        }
        break;

        case GameEvent.EventType.LogUpdated:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.LogUpdated));

            if (m_GameLog != null)
            {
                m_GameLog.UpdateGameLog();
            }
        }
        break;

        case GameEvent.EventType.Achievement:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.AchievementData));

            GameEvent.AchievementData achData = (GameEvent.AchievementData)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.AchievementData));
            if (m_achievementManager != null)
            {
                // Native achievement events pass their ID and amount straight to the achievement
                // manager.
                m_achievementManager.IncrementAchievement((EAchievements)achData.achievementID, achData.data);
            }
        }
        break;

        case GameEvent.EventType.TutorialAISelectedOption:
        {
            eventSize += Marshal.SizeOf(typeof(GameEvent.TutorialAISelectedOption));
            
            GameEvent.TutorialAISelectedOption ai_selection = (GameEvent.TutorialAISelectedOption)Marshal.PtrToStructure(runningBufferCrawler, typeof(GameEvent.TutorialAISelectedOption));

            // this is used to force an AI determination
            if (m_Tutorial != null)
            {
                TutorialStep tutorial_step = m_Tutorial.GetCurrentStep();
                // In an opponent action step waiting on the AI, the tutorial advances only when
                // the AI's hint and selection ID both match the step's.
                if (tutorial_step.m_StepType == TutorialStepType.OpponentAction)
                {
                    if(tutorial_step.IsWaitForAIAction())
                    {
                        if (tutorial_step.m_SelectionHint == ai_selection.selection_hint && tutorial_step.m_SelectionID == ai_selection.selection_id)
                        {
                            AdvanceTutorial();
                        }
                    }
                }
            }
        }
        break;
        }
        // The returned size must match what the native side wrote, or the next event is read from
        // the wrong offset.
        return eventSize;
    }
    
    /// <summary>
    /// Turns a card movement event into an animation. It may go straight to the destination, stop
    /// at the announcement locator first, or move the card back of a card in play, with extra
    /// delays for the opponent's moves. A card that starts no animation is hidden.
    /// </summary>
    private void HandleEventAnimationCard(GameEvent.OutputEventAnimationCard animation_event)
    {
        // A move from the local hand back to the same local hand needs no animation.
        if (animation_event.animation_source_location == animation_event.animation_destination_location &&
            animation_event.animation_source_instance_id == m_LocalPlayerInstanceID &&
            animation_event.animation_destination_instance_id == m_LocalPlayerInstanceID)
        {
            return;
        }

        TwilightCardManager tcm = GetComponent<TwilightCardManager>();
        if (tcm != null)
        {
            GameObject animationCard = tcm.GetCardFromInstanceID(animation_event.card_instance_id);
            if (animationCard != null)
            {
                AnimateObject animateObject = animationCard.GetComponent<AnimateObject>();
                if (m_AnimationManager != null)
                {
                    int cardBackInstanceID = 0;
                    float delayOpponentAnimation = 0.0f;
                    // The opponent's cards going to a headline wait 1 second, passed on as the
                    // delay for the final leg.
                    if (animation_event.animation_destination_location == (int)EAnimateLocator.LOCATOR_HEADLINE && animation_event.animation_source_instance_id != m_LocalPlayerInstanceID && animation_event.animation_destination_instance_id != m_LocalPlayerInstanceID)
                    {
                        delayOpponentAnimation = 1.0f;
                    }
                    
                    // "delay_before_card_back" flag was set
                    if ((animation_event.animation_event_hint & TwilightLib.EAnimationDestinationHint.ANIMATION_DELAY_BEFORE_CARD_BACK) != 0)
                    {
                        // The card back belongs to the card in play at the source or destination.
                        // cardBackInstanceID routes it to its owner's announce locator.
                        AnimateObject cardBackAnimateObject = null;
                        if(animation_event.animation_source_location == (int)EAnimateLocator.LOCATOR_CARDS_IN_PLAY)
                        {
                            TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.animation_source_instance_id);
                            if (cardInPlay != null)
                            {
                                CardObject cardObject = cardInPlay.GetSourceCard();
                                if (cardObject != null)
                                {
                                    cardBackAnimateObject = cardObject.GetComponent<AnimateObject>();

                                    // mark the player index who owns the card now in play, so that it always goes to the correct CardsInPlay after the delay
                                    cardBackInstanceID = (cardInPlay.GetOwnerPlayerIndex() == m_LocalPlayerIndex) ? m_LocalPlayerInstanceID : m_LocalOpponentInstanceID;
                                }
                            }
                        }
                        else if(animation_event.animation_destination_location == (int)EAnimateLocator.LOCATOR_CARDS_IN_PLAY)
                        {
                            TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.animation_destination_instance_id);
                            if (cardInPlay != null)
                            {
                                CardObject cardObject = cardInPlay.GetSourceCard();
                                if (cardObject != null)
                                {
                                    cardBackAnimateObject = cardObject.GetComponent<AnimateObject>();

                                    // mark the player index who owns the card now in play, so that it always goes to the correct CardsInPlay after the delay
                                    cardBackInstanceID = (cardInPlay.GetOwnerPlayerIndex() == m_LocalPlayerIndex) ? m_LocalPlayerInstanceID : m_LocalOpponentInstanceID;
                                }
                            }
                            
                            // move the CardObject to the card being animated so that it starts its own animation from there
                            if(cardBackAnimateObject != null && animateObject.gameObject.activeInHierarchy)
                            {
                                // When the card back goes into play, it starts from the animated
                                // card's current position and is shown, so it appears to come out
                                // of that card.
                                cardBackAnimateObject.transform.position = animateObject.transform.position;
                                cardBackAnimateObject.gameObject.SetActive(true);
                            }
                        }

                        if(cardBackAnimateObject != null)
                        {
                            // animate the card back through the announcement locator before its destination
                            if ((animation_event.animation_event_hint & TwilightLib.EAnimationDestinationHint.ANIMATION_ANIMATE_CARD_BACK) != 0 &&
                                m_AnimationManager.StartAnimation(cardBackAnimateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id,
                                (int)EAnimateLocator.LOCATOR_CARD_ANIMATION, cardBackInstanceID, animation_event.animation_event_hint, 2.0f))
                            {
                                // The card back stops at its owner's announcement locator for 2
                                // seconds, then a queued leg takes it to the real destination.
                                m_AnimationManager.QueueAnimation(cardBackAnimateObject,
                                (int)EAnimateLocator.LOCATOR_CARD_ANIMATION, cardBackInstanceID, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, delayOpponentAnimation);
                                return;
                            }
                            // otherwise animate the card back straight to the destination
                            else if (m_AnimationManager.StartAnimation(cardBackAnimateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id,
                                animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, delayOpponentAnimation))
                            {
                                return;
                            }
                        }
                    }

                    // the opponent's card is shown at the announcement locator before going to its destination
                    if ((animation_event.animation_event_hint & TwilightLib.EAnimationDestinationHint.ANIMATION_ANIMATE_OPPONENT_CARD) != 0 &&
                        animation_event.animation_source_instance_id != m_LocalPlayerInstanceID &&
                        animation_event.animation_destination_instance_id != m_LocalPlayerInstanceID &&
                        m_AnimationManager.StartAnimation(animateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id,
                        (int)EAnimateLocator.LOCATOR_CARD_ANIMATION, 0, animation_event.animation_event_hint, 2.0f))
                    {
                        // announce the card being played
                        if((animation_event.animation_event_hint & TwilightLib.EAnimationDestinationHint.ANIMATE_CARD_ANNOUNCE_PLAY) != 0)
                        {
                            // Announced plays show a state banner on arrival at the announcement
                            // locator and remove it when the animation ends.
                            animateObject.AddOnReachDestinationCallback(AnnounceCardReachedDestinationCallback);
                            animateObject.AddOnEndAnimationCallback(AnnounceCardEndAnimationCallback);
                        }

                        // The opponent's card waits at the announcement locator, then a queued leg
                        // carries it on with any headline delay.
                        m_AnimationManager.QueueAnimation(animateObject,
                        (int)EAnimateLocator.LOCATOR_CARD_ANIMATION, 0, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, delayOpponentAnimation);
                        return;
                    }
                    // show the card back at the announcement locator before going to its destination
                    else if ((animation_event.animation_event_hint & TwilightLib.EAnimationDestinationHint.ANIMATION_ANIMATE_CARD_BACK) != 0 &&
                        m_AnimationManager.StartAnimation(animateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id,
                        (int)EAnimateLocator.LOCATOR_CARD_ANIMATION, 0, animation_event.animation_event_hint, 2.0f))
                    {
                        // announce the card being played
                        if ((animation_event.animation_event_hint & TwilightLib.EAnimationDestinationHint.ANIMATE_CARD_ANNOUNCE_PLAY) != 0)
                        {
                            animateObject.AddOnReachDestinationCallback(AnnounceCardReachedDestinationCallback);
                            animateObject.AddOnEndAnimationCallback(AnnounceCardEndAnimationCallback);
                        }

                        m_AnimationManager.QueueAnimation(animateObject,
                        (int)EAnimateLocator.LOCATOR_CARD_ANIMATION, 0, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, delayOpponentAnimation);
                        return;
                    }
                    else if (m_AnimationManager.StartAnimation(animateObject, animation_event.animation_source_location, animation_event.animation_source_instance_id, animation_event.animation_destination_location, animation_event.animation_destination_instance_id, animation_event.animation_event_hint, delayOpponentAnimation))
                    {
                        return;
                    }
                }
                // Reached only when no animation started or no manager exists; the card object is
                // hidden, not moved.
                animationCard.SetActive(false);
            }
        }
    }

    /*
     * Some Utility Functions for callbacks
     */
    void AnnounceCardReachedDestinationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        // On reaching the announcement locator, the play type is read from the animation hint and
        // shown as a state banner on the card.
        if (m_AnimationManager != null)
        {
            AnimationEntry animationEntry = m_AnimationManager.GetCurrentAnimationEntry(animateObject);
            if (animationEntry != null && (animationEntry.m_AnimationHint & TwilightLib.EAnimationDestinationHint.ANIMATE_CARD_ANNOUNCE_PLAY) != 0)
            {
                // The event state sits in the masked bits shifted down by 8. For example masked
                // bits of 0x0300 give state 3.
                int cardEventState = (animationEntry.m_AnimationHint & TwilightLib.EAnimationDestinationHint.ANIMATE_CARD_EVENT_MASK) >> 8;
                if (m_AnnouncementCardStatePrefab != null)
                {
                    GameObject animateState = GameObject.Instantiate(m_AnnouncementCardStatePrefab);
                    if (animateState != null)
                    {
                        TwilightCardStateIndicator indicatorObject = animateState.GetComponent<TwilightCardStateIndicator>();
                        if (indicatorObject != null)
                        {
                            indicatorObject.SetCardState(cardEventState);

                            // The banner is parented to the card so it moves with it until
                            // AnnounceCardEndAnimationCallback destroys it.
                            animateState.transform.SetParent(animateObject.transform, false);
                            animateState.transform.position = animateObject.transform.position;

                            if (cardEventState == (int)GameEvent.EActOfWarType.ACT_COUP)
                            {
                                m_musicHandler.PlaySoundEffect(SoundEffects.CardStateBanner_Coup);
                            }
                        }
                    }
                }
            }
        }

        // The callback removes itself so it fires once per announced play.
        animateObject.RemoveOnReachDestinationCallback(AnnounceCardReachedDestinationCallback);
    }

    void AnnounceCardEndAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        // Removes the banner when the card's animation ends, then unhooks itself so it also fires
        // only once.
        TwilightCardStateIndicator state_indicator = animateObject.GetComponentInChildren<TwilightCardStateIndicator>();
        if (state_indicator != null)
        {
            GameObject.DestroyImmediate(state_indicator.gameObject);
        }

        animateObject.RemoveOnEndAnimationCallback(AnnounceCardEndAnimationCallback);
    }

    private void HandleEventAnimationAddInfluence(GameEvent.OutputEventAnimationAddInfluence animation_event)
    {
        // Flies an influence marker from its source card, or from a headline locator, to the
        // country's influence slot. The marker keeps tracking the map while it flies.
        if (m_AnimationManager == null)
        {
            return;
        }
        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject prefabInfluenceMarker = m_AnimateInfluenceMarkerPrefab;
        if (prefabInfluenceMarker == null)
        {
            return;
        }

        // The marker colour and fallback source follow the side of the player whose action placed
        // the influence.
        bool bUSSR = (m_GameWorld.GetSuperpowerFromPlayerID(animation_event.source_player_index) == EPlayer.FIRST);

        // Determine the start location for the animation
        GameObject gameObjectSource = null;
        // The source card is looked up first among cards, then among cards in play.
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager tcm = GetComponent<TwilightCardManager>();
            if (tcm != null)
            {
                gameObjectSource = tcm.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if(gameObjectSource == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject cardObject = cardInPlay.GetSourceCard();
                    if (cardObject != null)
                    {
                        gameObjectSource = cardObject.gameObject;
                    }
                }
            }
        }

        // For some cases of adding influence, there isn't a source card, or it is from the limbo. Use a default headline.
        if (gameObjectSource == null)
        {
            // With no usable source card, the marker starts from the acting side's headline
            // locator.
            gameObjectSource = (bUSSR) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        Country gameObjectTargetCountry = m_GameWorld.GetCountry((ECountry)animation_event.country_instance_id);
        if (gameObjectTargetCountry == null)
        {
            return; // no valid destination
        }
        // Aims at the side's first influence slot on the country, or at the country itself when
        // that slot is missing.
        Transform targetChildMarkerTransform = gameObjectTargetCountry.transform.Find(bUSSR ? "InfluenceMarker/USSRInfluence01" : "InfluenceMarker/USAInfluence01");
        if (targetChildMarkerTransform == null)
        {
            targetChildMarkerTransform = gameObjectTargetCountry.transform;
        }

        GameObject animationObject = GameObject.Instantiate(prefabInfluenceMarker);
        if (animationObject == null)
        {
            return; // no valid object to be animated
        }
        if (gameObjectSource != null)
        {
            animationObject.transform.position = gameObjectSource.transform.position;
        }

        // The marker shows the number of influence points added, in the acting side's colour.
        GenericInfluence genericInfluence = animationObject.GetComponent<GenericInfluence>();
        if (genericInfluence != null)
        {
            if (bUSSR)
            {
                genericInfluence.SetInfluenceUSSR(animation_event.influence_count, false);
            }
            else
            {
                genericInfluence.SetInfluenceUSA(animation_event.influence_count, false);
            }
        }
        AnimateObject animateObject = animationObject.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            m_musicHandler.PlaySoundEffect(SoundEffects.PlaceInfluence);

            animationObject.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);

            // Markers live in the marker animation layer so they draw over the map.
            animateObject.transform.SetParent(m_MarkerAnimationLayer.transform);

            // Create a Placeholder to move around
            GameObject animationObjectPlaceholder = animateObject.GetPlaceholder(true);
            // The placeholder is first placed under the destination slot, then moved to the marker
            // layer, where its local position is set in canvas coordinates.
            animationObjectPlaceholder.transform.SetParent(targetChildMarkerTransform, false);

            // Need to be moved to the marker layer, and initially to the start location
            // We'll use transform.localPosition to update the marker to stay under the mouse while animating on the viewport
            animationObjectPlaceholder.transform.SetParent(m_MarkerAnimationLayer.transform);

            GameObject cameraObject = GameObject.Find("/MapCanvas/Camera");
            Camera camera = cameraObject.GetComponent<Camera>();
            // Viewport coordinates run 0 to 1, so multiplying by the canvas size and subtracting
            // half gives an offset from the canvas centre. For example on a 1920 by 1080 canvas,
            // viewport (0.75, 0.5) becomes (480, 0).
            Vector3 targetpos = camera.WorldToViewportPoint(targetChildMarkerTransform.position);
            GameObject animationCanvas = GameObject.Find("/uGui_HUD");
            RectTransform canvasTransform = animationCanvas.transform as RectTransform;
            float cw = canvasTransform.sizeDelta.x;
            float ch = canvasTransform.sizeDelta.y;
            targetpos.x *= cw;
            targetpos.y *= ch;
            targetpos.x -= cw * 0.5f;
            targetpos.y -= ch * 0.5f;
            targetpos.z = 0;
            animationObjectPlaceholder.transform.localPosition = targetpos;

            // Registering the marker lets LateUpdate keep its placeholder on the country while the
            // map moves.
            MapAnimation animation;
            animation.animate_object = animateObject;
            animation.destination_transform = targetChildMarkerTransform;
            m_MapAnimationList.Add(animation);

            animateObject.SetCurrentScale(0.75f);
            animateObject.SetTargetScale(0.75f);
            // EndMapAnimationCallback applies any deferred influence update and removes the marker
            // from m_MapAnimationList.
            animateObject.AddOnEndAnimationCallback(EndMapAnimationCallback);

            // The local player's markers wait 0.1 seconds and the opponent's 0.5 seconds.
            float delay_time = animation_event.source_player_index == m_LocalPlayerIndex ? 0.1f : 0.5f;
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, animationObjectPlaceholder, (int)EAnimateLocator.LOCATOR_COUNTRY, animation_event.country_instance_id, delay_time, 0))
            {
                // A started marker destroys itself after its animation, so the early return leaves
                // no cleanup to do here.
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }
        
        // Reached when the marker has no AnimateObject or no animation could start.
        GameObject.DestroyImmediate(animationObject); // clean up something that should have been initialized, but animation didn't happen for whatever reason
    }

    private void HandleEventAnimationRemoveInfluence(GameEvent.OutputEventAnimationRemoveInfluence animation_event)
    {
        if (m_AnimationManager == null)
        {
            return;
        }
        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject prefabInfluenceMarker = m_AnimateInfluenceMarkerPrefab;
        if (prefabInfluenceMarker == null)
        {
            return;
        }

        // Mirrors the add path in reverse: the marker starts at the country's influence slot and
        // flies to the source card or headline.
        bool bUSSR = (m_GameWorld.GetSuperpowerFromPlayerID(animation_event.source_player_index) == EPlayer.FIRST);

        GameObject gameObjectSource = null;
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager tcm = GetComponent<TwilightCardManager>();
            if (tcm != null)
            {
                gameObjectSource = tcm.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if (gameObjectSource == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject cardObject = cardInPlay.GetSourceCard();
                    if (cardObject != null)
                    {
                        gameObjectSource = cardObject.gameObject;
                    }
                }
            }
        }

        // For some cases of removing influence, there isn't a source card, or it is from the limbo. Use a default headline.
        if (gameObjectSource == null)
        {
            gameObjectSource = (bUSSR) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        Country gameObjectTargetCountry = m_GameWorld.GetCountry((ECountry)animation_event.country_instance_id);
        if (gameObjectTargetCountry == null)
        {
            return; // no valid destination
        }
        Transform targetChildMarkerTransform = gameObjectTargetCountry.transform.Find(bUSSR ? "InfluenceMarker/USSRInfluence01" : "InfluenceMarker/USAInfluence01");
        if (targetChildMarkerTransform == null)
        {
            targetChildMarkerTransform = gameObjectTargetCountry.transform;
        }

        GameObject animationObject = GameObject.Instantiate(prefabInfluenceMarker);
        if (animationObject == null)
        {
            return; // no valid object to be animated
        }
        if (targetChildMarkerTransform != null)
        {
            // The marker is created at the country's slot position.
            animationObject.transform.position = targetChildMarkerTransform.position;
        }
        GenericInfluence genericInfluence = animationObject.GetComponent<GenericInfluence>();
        if (genericInfluence != null)
        {
            if (bUSSR)
            {
                genericInfluence.SetInfluenceUSSR(animation_event.influence_count, false);
            }
            else
            {
                genericInfluence.SetInfluenceUSA(animation_event.influence_count, false);
            }
        }
        AnimateObject animateObject = animationObject.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            m_musicHandler.PlaySoundEffect(SoundEffects.PlaceInfluence);

            animationObject.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);

            animateObject.transform.SetParent(m_MarkerAnimationLayer.transform);

            // Create a Placeholder to move around
            GameObject animationObjectPlaceholder = animateObject.GetPlaceholder(true);
            // The placeholder, the marker's target, is placed at the source object.
            animationObjectPlaceholder.transform.SetParent(gameObjectSource.transform, false);

            // Need to be moved to the marker layer
            animationObjectPlaceholder.transform.SetParent(m_MarkerAnimationLayer.transform);

            GameObject cameraObject = GameObject.Find("/MapCanvas/Camera");
            Camera camera = cameraObject.GetComponent<Camera>();
            Vector3 targetpos = camera.WorldToViewportPoint(targetChildMarkerTransform.position);
            GameObject animationCanvas = GameObject.Find("/uGui_HUD");
            RectTransform canvasTransform = animationCanvas.transform as RectTransform;
            float cw = canvasTransform.sizeDelta.x;
            float ch = canvasTransform.sizeDelta.y;
            targetpos.x *= cw;
            targetpos.y *= ch;
            targetpos.x -= cw * 0.5f;
            targetpos.y -= ch * 0.5f;
            targetpos.z = 0;
            // The marker itself, not the placeholder, is placed at the country's canvas point. It
            // is not added to m_MapAnimationList, so LateUpdate does not track it.
            animateObject.transform.localPosition = targetpos;

            animateObject.SetCurrentScale(0.75f);
            animateObject.SetTargetScale(0.75f);

            float delay_time = 0.1f;

            // animate after 0.1f seconds
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, animationObjectPlaceholder, (int)EAnimateLocator.LOCATOR_COUNTRY, animation_event.country_instance_id, delay_time, 0))
            {
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(animationObject); // clean up something that should have been initialized, but animation didn't happen for whatever reason
    }

    private void HandleEventAnimationTargetCountry(GameEvent.OutputEventAnimationTargetCountry animation_event)
    {
        // only show the target animation for the other player's actions
        if (animation_event.source_player_index == m_LocalPlayerIndex)
        {
            // The local player's own targets are never animated.
            return;
        }

        if (m_AnimationManager == null)
        {
            return;
        }
        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject prefabTargetCountry = m_AnimateTargetCountryPrefab;
        if (prefabTargetCountry == null)
        {
            return;
        }

        bool bUSSR = (m_GameWorld.GetSuperpowerFromPlayerID(animation_event.source_player_index) == EPlayer.FIRST);

        // Determine the start location for the animation
        GameObject gameObjectSource = null;
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager tcm = GetComponent<TwilightCardManager>();
            if (tcm != null)
            {
                gameObjectSource = tcm.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if (gameObjectSource == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject cardObject = cardInPlay.GetSourceCard();
                    if (cardObject != null)
                    {
                        gameObjectSource = cardObject.gameObject;
                    }
                }
            }
        }

        // For some cases of targeting a country, there isn't a source card, or it is from the limbo. Use a default headline.
        if (gameObjectSource == null)
        {
            gameObjectSource = (bUSSR) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        Country gameObjectTargetCountry = m_GameWorld.GetCountry((ECountry)animation_event.country_instance_id);
        if (gameObjectTargetCountry == null)
        {
            return; // no valid destination
        }
        // Targets aim at the country's own transform, with no influence slot lookup.
        Transform targetChildMarkerTransform = gameObjectTargetCountry.transform;

        GameObject animationObject = GameObject.Instantiate(prefabTargetCountry);
        if (animationObject == null)
        {
            return; // no valid object to be animated
        }
        if (gameObjectSource != null)
        {
            animationObject.transform.position = gameObjectSource.transform.position;
        }

        MarkerTargetCountry markerController = animationObject.GetComponent<MarkerTargetCountry>();
        if (markerController != null)
        {
            // The icon shows the acting side and the kind of targeting the event carries.
            markerController.SetTargetIcon(bUSSR, animation_event.target_type);
        }

        AnimateObject animateObject = animationObject.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            m_musicHandler.PlaySoundEffect(SoundEffects.PlaceInfluence);

            animationObject.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);

            animateObject.transform.SetParent(m_MarkerAnimationLayer.transform);

            // Create a Placeholder to move around
            GameObject animationObjectPlaceholder = animateObject.GetPlaceholder(true);
            animationObjectPlaceholder.transform.SetParent(targetChildMarkerTransform, false);

            // Need to be moved to the marker layer, and initially to the start location
            // We'll use transform.localPosition to update the marker to stay under the mouse while animating on the viewport
            animationObjectPlaceholder.transform.SetParent(m_MarkerAnimationLayer.transform);

            GameObject cameraObject = GameObject.Find("/MapCanvas/Camera");
            Camera camera = cameraObject.GetComponent<Camera>();
            Vector3 targetpos = camera.WorldToViewportPoint(targetChildMarkerTransform.position);
            GameObject animationCanvas = GameObject.Find("/uGui_HUD");
            RectTransform canvasTransform = animationCanvas.transform as RectTransform;
            float cw = canvasTransform.sizeDelta.x;
            float ch = canvasTransform.sizeDelta.y;
            targetpos.x *= cw;
            targetpos.y *= ch;
            targetpos.x -= cw * 0.5f;
            targetpos.y -= ch * 0.5f;
            targetpos.z = 0;
            animationObjectPlaceholder.transform.localPosition = targetpos;

            MapAnimation animation;
            animation.animate_object = animateObject;
            animation.destination_transform = targetChildMarkerTransform;
            m_MapAnimationList.Add(animation);

            animateObject.SetCurrentScale(0.75f);
            animateObject.SetTargetScale(0.75f);
            animateObject.AddOnEndAnimationCallback(EndMapAnimationCallback);

            float delay_time = animation_event.source_player_index == m_LocalPlayerIndex ? 0.1f : 0.5f;
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, animationObjectPlaceholder, (int)EAnimateLocator.LOCATOR_COUNTRY, animation_event.country_instance_id, delay_time, 0))
            {
                // After the marker starts, HandleEvent breaks the loop and the AnimationManager
                // waits for this country locator, so later events hold until the marker arrives.
                m_AnimationManager.AddWaitForDestination((int)EAnimateLocator.LOCATOR_COUNTRY);
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(animationObject); // clean up something that should have been initialized, but animation didn't happen for whatever reason
    }

    private void HandleEventAnimationVictoryPoints(GameEvent.OutputEventAnimationVictoryPoints animation_event)
    {
        if (m_AnimationManager == null)
        {
            return;
        }
        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject prefabVictoryPointsMarker = m_AnimateVictoryPointsPrefab;
        if (prefabVictoryPointsMarker == null)
        {
            return;
        }

        // if this player shouldn't "see" the animation
        if(m_AnimationManager.IgnoreMatchingAnimationEntry((int)EAnimateLocator.LOCATOR_VICTORY_POINTS, 0))
        {
            // Skipped when the AnimationManager reports this victory point animation should be
            // ignored for the local player.
            return;
        }

        // A negative count marks USSR points and picks the USSR headline as the fallback start.
        bool bUSSR = (animation_event.victory_point_count < 0);

        // Determine the start location for the animation
        GameObject gameObjectSource = null;
        if (animation_event.source_card_instance_id != 0)
        {
            TwilightCardManager tcm = GetComponent<TwilightCardManager>();
            if (tcm != null)
            {
                gameObjectSource = tcm.GetCardFromInstanceID(animation_event.source_card_instance_id);
            }
            if (gameObjectSource == null)
            {
                TwilightCardInPlay cardInPlay = m_GameWorld.GetCardInPlay(animation_event.source_card_instance_id);
                if (cardInPlay != null)
                {
                    CardObject cardObject = cardInPlay.GetSourceCard();
                    if (cardObject != null)
                    {
                        gameObjectSource = cardObject.gameObject;
                    }
                }
            }
        }

        // For some cases of scoring, there isn't a source card, or it is from the limbo. Use a default headline.
        if (gameObjectSource == null)
        {
            gameObjectSource = (bUSSR) ? m_HeadlineLocatorUSSR.gameObject : m_HeadlineLocatorUS.gameObject;
        }

        // The target is the HUD's VP counter, not a map point, so no per-frame tracking is needed.
        GameObject gameObjectTargetCountry = GameObject.Find("/uGui_HUD/HUD_Upper/VP_Round_Frame/VP_Color/VP_Counter");
        if (gameObjectTargetCountry == null)
        {
            return; // no valid destination
        }

        GameObject animationObject = GameObject.Instantiate(prefabVictoryPointsMarker);
        if (animationObject == null)
        {
            return; // no valid object to be animated
        }
        if (gameObjectSource != null)
        {
            animationObject.transform.position = gameObjectSource.transform.position;
        }

        MarkerVictoryPoints markerController = animationObject.GetComponent<MarkerVictoryPoints>();
        if (markerController != null)
        {
            markerController.SetVictoryPoints(animation_event.victory_point_count);
        }

        AnimateObject animateObject = animationObject.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animationObject.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);

            // VP markers use the manager's default animation layer, not the marker layer.
            animateObject.transform.SetParent(m_AnimationManager.GetDefaultAnimationLayer().transform);

            // Create a Placeholder to move around
            GameObject animationObjectPlaceholder = animateObject.GetPlaceholder(true);
            animationObjectPlaceholder.transform.SetParent(gameObjectTargetCountry.transform, false);

            animateObject.SetCurrentScale(1.0f);
            animateObject.SetTargetScale(1.0f);
            
            float delay_time = 0.0f;

            // animate immediately
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, animationObjectPlaceholder, (int)EAnimateLocator.LOCATOR_VICTORY_POINTS, 0, delay_time, 0))
            {
                // Waiting on the VP locator keeps later events queued until the marker reaches the
                // counter.
                m_AnimationManager.AddWaitForDestination((int)EAnimateLocator.LOCATOR_VICTORY_POINTS);
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(animationObject); // clean up something that should have been initialized, but animation didn't happen for whatever reason
    }

    /// <summary>
    /// Public entry for other components to fly a VP marker from any object to the VP counter. Zero
    /// points or a null source do nothing. It registers no wait, and its hint tells the manager to
    /// ignore matching entries.
    /// </summary>
    public void StartAnimationVictoryPoints(int victory_points, GameObject source_location)
    {
        if (victory_points == 0 || source_location == null)
        {
            return;
        }
        if (m_AnimationManager == null)
        {
            return;
        }
        if (m_MarkerAnimationLayer == null)
        {
            return;
        }

        GameObject prefabVictoryPointsMarker = m_AnimateVictoryPointsPrefab;
        if (prefabVictoryPointsMarker == null)
        {
            return;
        }

        // The VP counter is found by its fixed HUD path, as in the event handler.
        GameObject gameObjectTargetCountry = GameObject.Find("/uGui_HUD/HUD_Upper/VP_Round_Frame/VP_Color/VP_Counter");
        if (gameObjectTargetCountry == null)
        {
            return; // no valid destination
        }

        GameObject animationObject = GameObject.Instantiate(prefabVictoryPointsMarker);
        if (animationObject == null)
        {
            return; // no valid object to be animated
        }
        if (source_location != null)
        {
            animationObject.transform.position = source_location.transform.position;
        }

        MarkerVictoryPoints markerController = animationObject.GetComponent<MarkerVictoryPoints>();
        if (markerController != null)
        {
            markerController.SetVictoryPoints(victory_points);
        }

        AnimateObject animateObject = animationObject.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animationObject.SetActive(true);
            animateObject.SetAnimationManager(m_AnimationManager);

            animateObject.transform.SetParent(m_AnimationManager.GetDefaultAnimationLayer().transform);

            // Create a Placeholder to move around
            GameObject animationObjectPlaceholder = animateObject.GetPlaceholder(true);
            animationObjectPlaceholder.transform.SetParent(gameObjectTargetCountry.transform, false);

            animateObject.SetCurrentScale(1.0f);
            animateObject.SetTargetScale(1.0f);

            // animate immediately
            if (m_AnimationManager.StartAnimationToPlaceholder(animateObject, animationObjectPlaceholder, (int)EAnimateLocator.LOCATOR_VICTORY_POINTS, 0, 0.0f, (int)AnimationEntry.EAnimationHint.IGNORE_MATCHING_ENTRIES))
            {
                animateObject.SetDestroyAfterAnimation();
                return;
            }
        }

        GameObject.DestroyImmediate(animationObject); // clean up something that should have been initialized, but animation didn't happen for whatever reason
    }
    
    // Smaller objects perform a callback when arriving to their destination
    private void EndMapAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        // do this where we'll see that the user has picked a bunch of influence, and the destination is more accurate
        if (m_AnimationManager != null)
        {
            // Runs when a map marker finishes. A deferred influence update from CountryInfluence
            // is applied first, then the marker leaves the tracking list.
            AnimationEntry animationEntry = m_AnimationManager.GetCurrentAnimationEntry(animateObject);
            if (animationEntry != null)
            {
                if (animationEntry.m_bApplyUpdateAtDestination)
                {
                    // The flag is cleared before applying so the same amount is never added twice.
                    animationEntry.m_bApplyUpdateAtDestination = false;

                    GenericInfluence genericInfluence = animateObject.GetComponent<GenericInfluence>();
                    if (genericInfluence != null)
                    {
                        int country_id = animationEntry.m_DestinationLocatorInstanceID;
                        Country country = m_GameWorld.GetCountry((ECountry)country_id);
                        if (country != null)
                        {
                            // Adds the marker's amount to what the country shows. For example USSR
                            // 2 plus a +1 marker sets USSR 3, the value the CountryInfluence event
                            // carried.
                            int ussr_adder = country.USSRInfluence + genericInfluence.USSRInfluence;
                            int us_adder = country.USInfluence + genericInfluence.USInfluence;

                            m_GameWorld.SetCountryInfluence((ECountry)country_id, ussr_adder, us_adder);
                        }
                    }
                }
            }
        }

        // remove from the map animation list

        if (m_MapAnimationList != null)
        {
            // Removing inside the loop is followed straight away by break, so enumeration never
            // continues over the changed list.
            foreach (MapAnimation animation in m_MapAnimationList)
            {
                if (animation.animate_object == animateObject)
                {
                    m_MapAnimationList.Remove(animation);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// After all Update calls, moves every tracked marker's placeholder to its destination's
    /// current canvas point, so markers keep their aim while the map camera pans or zooms.
    /// </summary>
    public void LateUpdate()
    {
        // skip update if there's no list of items to update
        if (m_MapAnimationList != null && m_MapAnimationList.Count > 0)
        {
            GameObject cameraObject = GameObject.Find("/MapCanvas/Camera");
            Camera camera = cameraObject.GetComponent<Camera>();

            GameObject animationCanvas = GameObject.Find("/uGui_HUD");
            RectTransform canvasTransform = animationCanvas.transform as RectTransform;
            float cw = canvasTransform.sizeDelta.x;
            float ch = canvasTransform.sizeDelta.y;

            foreach (MapAnimation animation in m_MapAnimationList)
            {
                // Passing false reuses the existing placeholder and creates none.
                GameObject animationObjectPlaceholder = animation.animate_object.GetPlaceholder(false); // don't recreate if it doesn't exist

                Transform destinationChildMarkerTransform = animation.destination_transform;

                // The same viewport-to-canvas conversion used when the animation started.
                Vector3 targetpos = camera.WorldToViewportPoint(destinationChildMarkerTransform.position);
                targetpos.x *= cw;
                targetpos.y *= ch;
                targetpos.x -= cw * 0.5f;
                targetpos.y -= ch * 0.5f;
                targetpos.z = 0;
                animationObjectPlaceholder.transform.localPosition = targetpos;
            }
        }
    }

    private void UpdateGameOptions()
    {
        // Refreshes the UI after the option list changes. The tutorial may reshape the options
        // first, then the selection highlights and prompt update, then at most one input popup
        // opens for options that need one.
        if (m_Tutorial != null) // do custom stuff so that the tutorial works
        {
            m_Tutorial.UpdateGameOptions();
        }

        // Selection highlights are updated before the prompt text and popups.
        m_GameWorld.UpdateSelectionStatus();
        m_OptionPromptBar.GetComponent<Text>().text = GameOptions.m_OptionPrompt;

        // now, check the new game options for specific events we need to show to the user popups for new input

        // display the Help panel
        if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.PER_COUP))
        {
            // Coup options show the coup help, realignment options the realignment help, and
            // anything else the influence help.
            m_HelpPopups.SetPanelToDisplay(Help_Popups.HelpPanels.COUP);
        }
        else if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.PER_REALIGNMENT))
        {
            m_HelpPopups.SetPanelToDisplay(Help_Popups.HelpPanels.REALIGNMENT);
        }
        else
        {
            m_HelpPopups.SetPanelToDisplay(Help_Popups.HelpPanels.INFLUENCE);
        }

        // update for the trap screen
        if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.CHECKBUTTON_LATE_WAR) && !m_PopupManager.HasActiveOrHiddenPopup())
        {
            // The trap popup opens only when nothing is active or hidden; otherwise it waits for a
            // later refresh.
            ActionPopup_Trap trapPopup = (ActionPopup_Trap)m_PopupManager.GetPopup(EPopups.TRAP);
            if (trapPopup != null)
            {
                trapPopup.UpdateDisplay(GetLocalPlayerIndex(), 0);

                m_PopupManager.SetPopup(EPopups.TRAP);
            }
        }

        // update for the bidding screen
        if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BID_VALUE) && !m_PopupManager.HasActivePopup())
        {
            // The bidding popup is checked only against active popups, not hidden ones.
            ActionPopup_Bidding bidPopup = (ActionPopup_Bidding)m_PopupManager.GetPopup(EPopups.BIDDING);
            if (bidPopup != null)
            {
                bidPopup.UpdateDisplay();

                m_PopupManager.SetPopup(EPopups.BIDDING);
            }
        }

        // update for the discard screen
        if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DISCARD_CARD) || GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DISCARD_CARD_RESOLVE_EVENT))
        {
            // Discard options open the discard tray so the player can pick a card.
            DisplayDiscardTray();
        }

        // update for the yes/no screen
        if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_CHINACARD_DECISION) && !m_PopupManager.HasActiveOrHiddenPopup())
        {
            ActionPopup_YesNo yesConfirmPopup = (ActionPopup_YesNo)m_PopupManager.GetPopup(EPopups.YES_NO);
            if (yesConfirmPopup != null)
            {
                // The China card decision popup takes the option's instance ID converted to a
                // definition index.
                ushort instance_id = (ushort)(GameOptions.GetInstanceIDFromHint((ushort)GameOptions.OptionHint.BUTTON_CHINACARD_DECISION) - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE);
                yesConfirmPopup.UpdateDisplayDecision(instance_id);
                m_PopupManager.SetPopup(EPopups.YES_NO);
            }
        }

        // update for the defcon screen
        if (!m_PopupManager.HasActiveOrHiddenPopup())
        {
            if (GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_1) ||
                GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_2) ||
                GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_3) ||
                GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_4) ||
                GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_5))
            {
                ActionPopup_Defcon defconPopup = (ActionPopup_Defcon)m_PopupManager.GetPopup(EPopups.DEFCON);
                if (defconPopup != null)
                {
                    // The card behind the DEFCON choice comes from the first DEFCON hint with a
                    // nonzero instance ID, checked from 1 to 5.
                    ushort card_id = GameOptions.GetInstanceIDFromHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_1);
                    if (card_id == 0) { card_id = GameOptions.GetInstanceIDFromHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_2); }
                    if (card_id == 0) { card_id = GameOptions.GetInstanceIDFromHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_3); }
                    if (card_id == 0) { card_id = GameOptions.GetInstanceIDFromHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_4); }
                    if (card_id == 0) { card_id = GameOptions.GetInstanceIDFromHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_5); }

                    // Each of the five buttons gets its hint only when that level is selectable; 0
                    // disables the button.
                    defconPopup.SetDefconButtonHint(0, GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_1) ? (ushort)GameOptions.OptionHint.BUTTON_DEFCON_1 : (ushort)0);
                    defconPopup.SetDefconButtonHint(1, GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_2) ? (ushort)GameOptions.OptionHint.BUTTON_DEFCON_2 : (ushort)0);
                    defconPopup.SetDefconButtonHint(2, GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_3) ? (ushort)GameOptions.OptionHint.BUTTON_DEFCON_3 : (ushort)0);
                    defconPopup.SetDefconButtonHint(3, GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_4) ? (ushort)GameOptions.OptionHint.BUTTON_DEFCON_4 : (ushort)0);
                    defconPopup.SetDefconButtonHint(4, GameOptions.IsSelectableHint((ushort)GameOptions.OptionHint.BUTTON_DEFCON_5) ? (ushort)GameOptions.OptionHint.BUTTON_DEFCON_5 : (ushort)0);

                    // -1 is passed through unchanged as the popup's second argument.
                    defconPopup.UpdateDisplay(card_id - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE, -1, this);

                    m_PopupManager.SetPopup(EPopups.DEFCON);
                }
            }
        }
    }

    // provide resolution updating for card event states on display (with card icons)
    public void UpdatePlayerHandResolveState()
    {
        // Asks the simulation which cards in the local hand cannot be played and sets each card's
        // icon.
        if (m_LocalPlayerHandTray == null)
        {
            return;
        }

        // marshal the saved array from get/set operations
        GameData.CardEventResolveState[] card_resolve_states = new GameData.CardEventResolveState[(int)TwilightLib.EDataStates.MAX_HANDSIZE];

        // Cards are collected in child order, and slot i of the request array describes card i.
        TwilightCard[] card_instances = m_LocalPlayerHandTray.GetComponentsInChildren<TwilightCard>();
        for (int i = 0; i < card_instances.Length; ++i)
        {
            card_resolve_states[i].card_instance_id = card_instances[i].GetCardInstanceID();
            card_resolve_states[i].resolve_state = 0; // for not already-resolved error handing stability, set to no state before retrieving new states
        }

        // The array is pinned so the native call can fill in resolve states in place.
        GCHandle hCardEventStates = GCHandle.Alloc(card_resolve_states, GCHandleType.Pinned);
        IntPtr pCardEventStates = hCardEventStates.AddrOfPinnedObject();
        if (TwilightLib.GetCardEventResolveState(card_instances.Length, pCardEventStates))
        {
            for (int i = 0; i < card_instances.Length; ++i)
            {
                // this should always be true
                if (card_instances[i].GetCardInstanceID() == card_resolve_states[i].card_instance_id)
                {
                    // Each icon is set only when the returned slot still names the same card
                    // instance, and also takes the current turn.
                    card_instances[i].SetUnplayableIcon(card_resolve_states[i].resolve_state, m_GameWorld.m_Turn);
                }
            }
        }

        // The pin is released whether or not the native call succeeded.
        hCardEventStates.Free();
    }

    private void SwitchToPlayer(int playerID)
    {
        // Options are reset before the rebuild so none from the previous player carries over.
        GameOptions.Reset();
        // Rebuilds for m_LocalPlayerIndex, which callers set before calling.
        m_GameWorld.Rebuild(m_LocalPlayerIndex);
        m_musicHandler.SetNewDefconMusic(m_GameWorld.m_DefconLevel);
        SetLocalSuperpowerAppearance();
        RebuildCrisisCardResolution();
        if (m_PopupManager != null)
        {
            m_PopupManager.RebuildPopups();
        }
        if (m_GameLog != null)
        {
            m_GameLog.UpdateGameLog();
        }

        // send to the server the current options list, since we've switched file contexts for local saves
        TwilightLib.ResendGameOptionsList();

        // show the help for the current scenario
        if (m_HelpCCW != null)
        {
            // Each scenario's help object is shown only for its own scenario.
            m_HelpCCW.SetActive(m_GameWorld.m_GameParameters.scenario == (int)EGameParameterScenario.CCW);
        }
        if (m_HelpLateWar != null)
        {
            m_HelpLateWar.SetActive(m_GameWorld.m_GameParameters.scenario == (int)EGameParameterScenario.LATE_WAR);
        }
        if (m_HelpTurnZero != null)
        {
            m_HelpTurnZero.SetActive(m_GameWorld.m_GameParameters.scenario == (int)EGameParameterScenario.TURN_ZERO);
        }
        if (m_HelpStandard != null)
        {
            m_HelpStandard.SetActive(m_GameWorld.m_GameParameters.scenario == (int)EGameParameterScenario.STANDARD);
        }
    }

    private void SetLocalSuperpowerAppearance()
    {
        // Colours the HUD, chat, action banners and animation locators for the local superpower,
        // re-registering every locator because instance IDs and sides may have changed.
        if (m_lowerHUD != null)
        {
            m_lowerHUD.SetTrayColors(GameWorld.m_LocalPlayerSuperpower);
        }
        // Colorizers get true for US and false for USSR; with no side yet they are left as they
        // are.
        if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US && m_colorizers != null)
        {
            foreach (ColorBySuperPower c in m_colorizers)
            {
                c.Colorize(true);
            }
        }
        else if (GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST && m_colorizers != null)
        {
            foreach (ColorBySuperPower c in m_colorizers)
            {
                c.Colorize(false);
            }
        }
        if(m_Popup_Chat != null && TwilightLib.GetIsOnlineGame())
        {
            // The chat username comes from the local side's player entry, which is read from a
            // pinned 256-byte buffer.
            int localPlayerIndex = (GameWorld.m_LocalPlayerSuperpower == EPlayer.US ? m_GameWorld.m_PlayerID[(int)EPlayer.US] : m_GameWorld.m_PlayerID[(int)EPlayer.FIRST]);

            byte[] data = new byte[256];
            GCHandle hGamePlayerInfo = GCHandle.Alloc(data, GCHandleType.Pinned);
            IntPtr pGamePlayerInfo = hGamePlayerInfo.AddrOfPinnedObject();
            TwilightLib.GetGamePlayerInfo(localPlayerIndex, pGamePlayerInfo, 256);

            GamePlayerInfo playerInfo = (GamePlayerInfo)Marshal.PtrToStructure(pGamePlayerInfo, typeof(GamePlayerInfo));

            m_Popup_Chat.GetComponent<Popup_Chat>().SetLocalUsername(playerInfo.displayName);
            m_Popup_Chat.GetComponent<Popup_Chat>().Recolor((GameWorld.m_LocalPlayerSuperpower == EPlayer.US) ? true : false);

            hGamePlayerInfo.Free();
        }

        ActionBannerManager actionBanners = this.gameObject.GetComponent<ActionBannerManager>();
        if (actionBanners != null)
        {
            actionBanners.SetLocalSuperpower(GameWorld.m_LocalPlayerSuperpower);
        }

        if (m_AnimationManager != null)
        {
            // All locators are removed first so none is left from the previous player's view.
            m_AnimationManager.RemoveAllAnimationLocators();

            TwilightAnimationLocator locator_value;
            if (m_LocalPlayerHandTray != null)
            {
                locator_value = m_LocalPlayerHandTray.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_HAND, m_LocalPlayerInstanceID, locator_value);
                }
            }
            if (m_DrawPileLocator != null)
            {
                locator_value = m_DrawPileLocator.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_DRAW_PILE, 0, locator_value);
                }
            }
            if (m_DiscardedCardsLocator != null)
            {
                locator_value = m_DiscardedCardsLocator.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_DISCARD_TRAY, 0, locator_value);
                }
            }
            if (m_RemovedCardsLocator != null)
            {
                locator_value = m_RemovedCardsLocator.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_REMOVED_TRAY, 0, locator_value);
                }
            }
            if (m_ResolvingCardsTray != null)
            {
                locator_value = m_ResolvingCardsTray.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_RESOLVING_CARDS, 0, locator_value);
                }
            }
            if (m_RevealedCardsTray != null)
            {
                locator_value = m_RevealedCardsTray.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    // The revealed tray is visible to everyone when m_RevealCardPlayerIndex is 0,
                    // otherwise only to that player.
                    locator_value.SetVisibleToLocalPlayer(m_RevealCardPlayerIndex == 0 || m_RevealCardPlayerIndex == m_LocalPlayerIndex);
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_REVEALED_CARD, 0, locator_value);
                }
            }
            if (m_AnnouncementCardLocator != null)
            {
                locator_value = m_AnnouncementCardLocator.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_ANIMATION, 0, locator_value);
                }
            }
            // Each card in play is its own locator, keyed by its card-in-play instance ID.
            foreach (TwilightCardInPlay cardInPlay in m_GameWorld.m_CardInPlayList)
            {
                locator_value = cardInPlay.GetComponent<TwilightAnimationLocator>();
                if (locator_value != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARDS_IN_PLAY, cardInPlay.GetCardInPlayInstanceID(), locator_value);
                }
            }

            // Local and opponent instance IDs map to the locators on the local side's half of the
            // screen. As USSR, the USSR headline, announce and discard locators take the local ID
            // and the US ones the opponent's; as US the reverse. With no side yet none of them are
            // registered.
            if (GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST)
            {
                if (m_HeadlineLocatorUSSR != null)
                {
                    locator_value = m_HeadlineLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                    if (locator_value != null)
                    {
                        // Your own headline is always visible to you, and the opponent's only once
                        // revealed. The opponent's hand is never visible.
                        locator_value.SetVisibleToLocalPlayer(true);
                        m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_HEADLINE, m_LocalPlayerInstanceID, locator_value);
                    }
                }
                if (m_HeadlineLocatorUS != null)
                {
                    locator_value = m_HeadlineLocatorUS.GetComponent<TwilightAnimationLocator>();
                    if (locator_value != null)
                    {
                        locator_value.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUS);
                        m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_HEADLINE, m_LocalOpponentInstanceID, locator_value);
                    }
                }
                if (m_OpponentHandLocatorUS != null)
                {
                    locator_value = m_OpponentHandLocatorUS.GetComponent<TwilightAnimationLocator>();
                    if (locator_value != null)
                    {
                        locator_value.SetVisibleToLocalPlayer(false);
                        m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_HAND, m_LocalOpponentInstanceID, locator_value);
                    }
                }
                if (m_CardsInPlayAnnounceLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_ANIMATION, m_LocalPlayerInstanceID, m_CardsInPlayAnnounceLocatorUSSR);
                }
                if (m_CardsInPlayAnnounceLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_ANIMATION, m_LocalOpponentInstanceID, m_CardsInPlayAnnounceLocatorUS);
                }
                if (m_CardsInPlayDiscardLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_DISCARD, m_LocalPlayerInstanceID, m_CardsInPlayDiscardLocatorUSSR);
                }
                if (m_CardsInPlayDiscardLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_DISCARD, m_LocalOpponentInstanceID, m_CardsInPlayDiscardLocatorUS);
                }
            }
            else if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
            {
                if (m_HeadlineLocatorUS != null)
                {
                    locator_value = m_HeadlineLocatorUS.GetComponent<TwilightAnimationLocator>();
                    if (locator_value != null)
                    {
                        locator_value.SetVisibleToLocalPlayer(true);
                        m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_HEADLINE, m_LocalPlayerInstanceID, locator_value);
                    }
                }
                if (m_HeadlineLocatorUSSR != null)
                {
                    locator_value = m_HeadlineLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                    if (locator_value != null)
                    {
                        locator_value.SetVisibleToLocalPlayer(m_RevealedHeadlineCardUSSR);
                        m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_HEADLINE, m_LocalOpponentInstanceID, locator_value);
                    }
                }
                if (m_OpponentHandLocatorUSSR != null)
                {
                    locator_value = m_OpponentHandLocatorUSSR.GetComponent<TwilightAnimationLocator>();
                    if (locator_value != null)
                    {
                        locator_value.SetVisibleToLocalPlayer(false);
                        m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_HAND, m_LocalOpponentInstanceID, locator_value);
                    }
                }
                if (m_CardsInPlayAnnounceLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_ANIMATION, m_LocalPlayerInstanceID, m_CardsInPlayAnnounceLocatorUS);
                }
                if (m_CardsInPlayAnnounceLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_ANIMATION, m_LocalOpponentInstanceID, m_CardsInPlayAnnounceLocatorUSSR);
                }
                if (m_CardsInPlayDiscardLocatorUS != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_DISCARD, m_LocalPlayerInstanceID, m_CardsInPlayDiscardLocatorUS);
                }
                if (m_CardsInPlayDiscardLocatorUSSR != null)
                {
                    m_AnimationManager.SetAnimationLocator((int)EAnimateLocator.LOCATOR_CARD_DISCARD, m_LocalOpponentInstanceID, m_CardsInPlayDiscardLocatorUSSR);
                }
            }

            // The result panel and magnify locators are given the manager so they can take part in
            // animations too.
            if (m_CrisisCardResultPanel != null)
            {
                m_CrisisCardResultPanel.UpdateAnimationLocators(m_AnimationManager);
            }
            if (m_MagnifyCardLocator != null)
            {
                m_MagnifyCardLocator.SetAnimationManager(m_AnimationManager);
            }
            if (m_TutorialMagnifyCardLocator != null)
            {
                m_TutorialMagnifyCardLocator.SetAnimationManager(m_AnimationManager);
            }
            if (m_MagnifyCardIconLocatorUSSR != null)
            {
                m_MagnifyCardIconLocatorUSSR.SetAnimationManager(m_AnimationManager);
            }
            if (m_MagnifyCardIconLocatorUSA != null)
            {
                m_MagnifyCardIconLocatorUSA.SetAnimationManager(m_AnimationManager);
            }
        }
    }

    private void RebuildCrisisCardResolution()
    {
        // Restores turn zero crisis state after a load or rebuild: the card being resolved,
        // statecraft visibility, and every result already decided.
        byte[] data = new byte[k_maxDataSize];
        GCHandle hCrisisResolutionState = GCHandle.Alloc(data, GCHandleType.Pinned);
        IntPtr pCrisisResolutionState = hCrisisResolutionState.AddrOfPinnedObject();
        int success = TwilightLib.GetCrisisCardResolutionState(pCrisisResolutionState, k_maxDataSize);
        // A zero return means there is no crisis state to restore; the pin is released before
        // returning.
        if (success == 0)
        {
            hCrisisResolutionState.Free();
            return;
        }

        ActionPopup_Crisis turnZeroPopup = (ActionPopup_Crisis)m_PopupManager.GetPopup(EPopups.TURN_ZERO);

        GameData.CrisisCardResolutionState crisisResolutionData = (GameData.CrisisCardResolutionState)Marshal.PtrToStructure(pCrisisResolutionState, typeof(GameData.CrisisCardResolutionState));
        // Card lookup goes through the scene's TwilightStruggle object, found by path, and its
        // TwilightCardManager.
        TwilightStruggle twilightStruggleScript = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        TwilightCardManager twilightCardManager = twilightStruggleScript.GetComponent<TwilightCardManager>();

        TwilightCard resolveCrisisCard = null;
        // Instance 0 means no crisis card is being resolved, and the popup gets null.
        if (crisisResolutionData.crisis_card_instance_id != 0)
        {
            GameObject crisisCard = twilightCardManager.GetCardFromInstanceID(crisisResolutionData.crisis_card_instance_id);
            if (crisisCard != null)
            {
                resolveCrisisCard = crisisCard.GetComponent<TwilightCard>();
            }
        }
        if (turnZeroPopup != null)
        {
            turnZeroPopup.SetResolveCrisisCard(resolveCrisisCard);
        }
        turnZeroPopup.SetHiddenStatecraftCards(crisisResolutionData.statecraft_cards_revealed == 0);

        if (m_CrisisCardResultPanel != null)
        {
            // Results go into slots 1 to resolved_crisis_card_count, in the order the simulation
            // stored them.
            for (int i = 0; i < crisisResolutionData.resolved_crisis_card_count; ++i)
            {
                m_CrisisCardResultPanel.SetCrisisCardResult(i + 1, crisisResolutionData.resolved_crisis_card_instance_id[i] - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE, crisisResolutionData.resolved_crisis_card_result[i]);
            }
        }

        // An unresolved crisis card reopens the turn zero popup with the result panel showing.
        if (crisisResolutionData.crisis_card_instance_id != 0)
        {
            if (m_CrisisCardResultPanel != null)
            {
                m_CrisisCardResultPanel.gameObject.SetActive(true);
            }

            m_PopupManager.SetPopup(EPopups.TURN_ZERO);
        }

        hCrisisResolutionState.Free();
    }

    public void OnGUI()
    {
        // block all inputs if a popup is active
        if (m_PopupManager.HasActivePopup())
        {
            return;
        }
    }

    public void DisplayHandTray()
    {
        // The double negation applies Unity's object-to-bool conversion, which is false for a
        // missing or destroyed HUD, so the call is made only on a live object.
        if (!!this.m_lowerHUD)
        {
            this.m_lowerHUD.OnClickDisplayHandCards();
        }
    }

    public void DisplayDiscardTray()
    {
        if (!!this.m_lowerHUD)
        {
            this.m_lowerHUD.OnClickDisplayDiscardCards();
        }
    }

    public static int CustomSortDiscardedCards(Transform a, Transform b)
    {
        // Comparer for the sorted trays: negative puts a first, positive puts b first.
        // Placeholders are compared through the card they stand for, and an item that resolves to
        // no card returns 1.
        TwilightCard a_card = a.GetComponent<TwilightCard>();
        if (a_card == null)
        {
            AnimatePlaceholder a_placeholder = a.GetComponent<AnimatePlaceholder>();
            if(a_placeholder == null)
            {
                return 1;
            }
            a_card = a_placeholder.GetOwner().GetComponent<TwilightCard>();
            if(a_card == null)
            {
                return 1;
            }
        }
        TwilightCard b_card = b.GetComponent<TwilightCard>();
        if (b_card == null)
        {
            AnimatePlaceholder b_placeholder = b.GetComponent<AnimatePlaceholder>();
            if (b_placeholder == null)
            {
                return 1;
            }
            b_card = b_placeholder.GetOwner().GetComponent<TwilightCard>();
            if (b_card == null)
            {
                return 1;
            }
        }

        // sort the cards by type, then faction, then operations points, then name
        TwilightCardDefinition definitionA = TwilightCardDefinitions.GetCardDefinition(a_card.DefinitionIndex);
        TwilightCardDefinition definitionB = TwilightCardDefinitions.GetCardDefinition(b_card.DefinitionIndex);

        // Card type decides first, then faction, then operations points, then name.
        if ((int)definitionA.CardType < (int)definitionB.CardType)
        {
            return -1;
        }
        else if ((int)definitionA.CardType > (int)definitionB.CardType)
        {
            return 1;
        }

        TwilightCardDefinition.ECardFaction a_faction = definitionA.Faction;
        TwilightCardDefinition.ECardFaction b_faction = definitionB.Faction;
        // When the local player is US, USA and USSR factions are swapped before comparing, so the
        // local side's cards take the place USSR cards hold for a USSR player.
        if (GameWorld.m_LocalPlayerSuperpower == EPlayer.US)
        {
            if (a_faction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA)
            {
                a_faction = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR;
            }
            else if (a_faction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR)
            {
                a_faction = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA;
            }
            if (b_faction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA)
            {
                b_faction = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR;
            }
            else if (b_faction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR)
            {
                b_faction = TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA;
            }
        }

        if ((int)a_faction < (int)b_faction)
        {
            return -1;
        }
        else if ((int)a_faction > (int)b_faction)
        {
            return 1;
        }

        if (definitionA.OperationsPoints < definitionB.OperationsPoints)
        {
            return -1;
        }
        else if (definitionA.OperationsPoints > definitionB.OperationsPoints)
        {
            return 1;
        }

        // Ties on everything else fall back to String.Compare on the card names.
        return String.Compare(definitionA.Name, definitionB.Name);
    }
}
