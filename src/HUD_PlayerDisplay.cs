/*
 * Shows one player's name, avatar, hand size, China card icon, timer or AI-thinking icon, and
 * online status. Every query goes to the native TwilightLib, which writes into one pinned 256-byte
 * buffer that is then read back as a struct with Marshal.PtrToStructure. Update retries Initialize
 * each frame until the game world gives a player ID other than -1. Until then, a set
 * m_playerIDOverride drives the name, timer, status and hand display in its place. Once
 * initialized, offline games refresh AI state and hand, and online games refresh timer, hand and,
 * for a remote player, the online indicator.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Runtime.InteropServices;

public class HUD_PlayerDisplay : MonoBehaviour
{
	/// <summary>
	/// Size of the shared buffer, and the limit passed to every native query.
	/// </summary>
	public const Int32 k_maxDataSize = 256;
	
    public TwilightStruggle m_twilightStruggle;
    public int m_PlayerIndex;

    /// <summary>
    /// -1 means no override; any other value is the player ID queried while the display is
    /// uninitialized.
    /// </summary>
    public int m_playerIDOverride = -1;

    public Color m_OnlineStatusColor;
    public Color m_OfflineStatusColor;
    public Color m_AwayStatusColor;
    public Color m_UnknownStatusColor;
    public Color m_ChinaCardFacedownColor;

    private byte[] m_dataBuffer;
    private GCHandle m_hDataBuffer;
    private IntPtr m_bufPtr;
    private int m_playerId;
    private bool m_bIsOnlineGame;
    private bool m_bInitialized;
    private bool m_bIsLocalPlayer;
    private bool m_bIsUSA;

    public Text m_PlayerNameText;
    public Text m_HandSizeText;
    public Text m_TimerText;
    public Image m_OnlineIndicator;
    public Image m_ChinaCardIcon;
    public Image m_banner;
    public Image m_AI_WaitIcon;
    public Avatar_UI m_avatar;
	public UIP_ProfilePopup m_profilePopup;
	
	void Awake()
    {
        this.m_dataBuffer = new byte[HUD_PlayerDisplay.k_maxDataSize];
        // Pinning keeps the buffer's address fixed so m_bufPtr stays valid for native writes; the
        // handle is released in OnDestroy.
        this.m_hDataBuffer = GCHandle.Alloc(this.m_dataBuffer, GCHandleType.Pinned);
        this.m_bufPtr = this.m_hDataBuffer.AddrOfPinnedObject();
    }
	
    void OnDestroy() { this.m_hDataBuffer.Free(); }
    void Start() { this.m_bInitialized = false; }

	void Update ()
    {
        if (!this.m_bInitialized)
        {
            this.Initialize();

            // m_bIsOnlineGame is only read in Initialize once a GameWorld exists, so without one
            // the override path sets only the name.
            if (!m_bInitialized && this.m_playerIDOverride != -1)
            {
                SetPlayerNameOverride();

                if (this.m_bIsOnlineGame)
                {
                    UpdatePlayerOnlineTimerOverride();
                    if(!m_bIsLocalPlayer) { UpdatePlayerOnlineStatusOverride(); }

                    UpdateHandDisplay();
                }
            }
        }

        // Runs every frame, so the banner follows m_bHideSuperpowerBanners even after Initialize
        // has enabled it.
        this.m_banner.enabled = !this.m_twilightStruggle.m_bHideSuperpowerBanners;

        if(this.m_bInitialized)
        {
            if(!this.m_bIsOnlineGame)
            {
                UpdatePlayerAIState();
                UpdateHandDisplay();
            }
            else
            {
                UpdatePlayerOnlineTimer();
                if(!m_bIsLocalPlayer) { UpdatePlayerOnlineStatus(); }
                UpdateHandDisplay();
            }
        }
	}

    public void SetIsUSADisplay(bool bIsUSA)
    {
        m_bIsUSA = bIsUSA;
        // Forces Initialize to run again on the next Update, so SetPlayerInfo picks the avatar for
        // the new side.
        m_bInitialized = false;
    }

    // For this data display, open the profile of the player when the avatar is pressed
    public void OnAvatarPressed()
    {
        if(this.m_bInitialized && this.m_bIsOnlineGame)
        {
            this.m_profilePopup.gameObject.SetActive(true);
            this.m_profilePopup.DisplayPlayerProfile((UInt32)this.m_playerId);
        }
    }
	
    private void Initialize()
    {
        if(this.m_twilightStruggle.m_GameWorld != null)
        {
            this.m_playerId = this.m_twilightStruggle.m_GameWorld.m_PlayerID[this.m_PlayerIndex];
            this.m_bIsOnlineGame = TwilightLib.GetIsOnlineGame();

            // A -1 ID returns before m_bInitialized is set, so the next Update tries again.
            if(this.m_playerId == -1) { return; }
            this.m_banner.enabled = true;
            
            // The slot index is cast to EPlayer, so index 0 compares with the enum member whose
            // value is 0, and so on.
            this.m_bIsLocalPlayer = ( GameWorld.m_LocalPlayerSuperpower == (EPlayer)this.m_PlayerIndex );
            // The indicator is shown only for a remote player in an online game.
            if (!this.m_bIsOnlineGame || this.m_bIsLocalPlayer) { this.m_OnlineIndicator.enabled = false; }
            else { this.m_OnlineIndicator.enabled = true; }

            this.m_bInitialized = true;
            this.SetPlayerInfo();
        }
    }

    private void SetPlayerInfo()
    {
        int retVal = TwilightLib.GetGamePlayerInfo(this.m_playerId, this.m_bufPtr, k_maxDataSize);
        GamePlayerInfo playerInfo = (GamePlayerInfo)Marshal.PtrToStructure(this.m_bufPtr, typeof(GamePlayerInfo));
		
        this.m_PlayerNameText.text = playerInfo.displayName;
        // US displays use avatarIndex1; other displays use avatarIndex0.
        this.m_avatar.SetAvatar(this.m_bIsUSA ? playerInfo.avatarIndex1 : playerInfo.avatarIndex0);

        // A nonzero forfeit flag paints the name red.
        if (playerInfo.forfeit == 0) { this.m_PlayerNameText.color = new Color(1.0f, 1.0f, 1.0f); }
        else { this.m_PlayerNameText.color = new Color(1.0f, 0.0f, 0.0f); }
    }

    public void SetPlayerNameOverride()
    {
        int retVal = TwilightLib.GetGamePlayerInfo(this.m_playerIDOverride, this.m_bufPtr, k_maxDataSize);
        GamePlayerInfo playerInfo = (GamePlayerInfo)Marshal.PtrToStructure(this.m_bufPtr, typeof(GamePlayerInfo));
        this.m_PlayerNameText.text = playerInfo.displayName;
		
        if (playerInfo.forfeit == 0) { this.m_PlayerNameText.color = new Color(1.0f, 1.0f, 1.0f); }
        else { this.m_PlayerNameText.color = new Color(1.0f, 0.0f, 0.0f); }
    }

    private void UpdatePlayerAIState()
    {
        int retVal = TwilightLib.GetGamePlayerAIState(this.m_playerId, this.m_bufPtr, k_maxDataSize);
        GamePlayerAIState playerAIState = (GamePlayerAIState)Marshal.PtrToStructure(this.m_bufPtr, typeof(GamePlayerAIState));

        if(playerAIState.isAIThinking == 1)
        {
            this.m_AI_WaitIcon.gameObject.SetActive(true);
            // The fill shrinks as thinking progresses; for example, 30 percent gives a fill of
            // 0.7.
            this.m_AI_WaitIcon.fillAmount = 1.0f - (playerAIState.aiThinkingPercentage / 100.0f);
            this.m_TimerText.text = "";
        }
        else
        {
            this.m_AI_WaitIcon.gameObject.SetActive(false);
            this.m_TimerText.text = "";
        }
    }

    private void UpdatePlayerOnlineTimer()
    {
        int retVal = TwilightLib.GetGamePlayerTimer(this.m_playerId, this.m_bufPtr, k_maxDataSize);
        GamePlayerTimer playerTimer = (GamePlayerTimer)Marshal.PtrToStructure(this.m_bufPtr, typeof(GamePlayerTimer));

        // Online games never show the AI icon.
        this.m_AI_WaitIcon.gameObject.SetActive(false);

        // Timers of a day or more show days and hours, so 50 hours gives "2d 2h". Shorter ones
        // show zero-padded hours, minutes and seconds, such as "05:07:03".
        if (playerTimer.timerHours >= 24)
        {
            Int32 days = playerTimer.timerHours / 24;
            Int32 hoursInDay = playerTimer.timerHours - (days * 24);

            this.m_TimerText.text = "" + days + "d " + hoursInDay + "h";
        }
        else
        {
            this.m_TimerText.text = "" + playerTimer.timerHours.ToString().PadLeft(2, '0') + ":" +
            playerTimer.timerMinutes.ToString().PadLeft(2, '0') + ":" +
            playerTimer.timerSeconds.ToString().PadLeft(2, '0');
        }
    }

    public void UpdatePlayerOnlineTimerOverride()
    {
        int retVal = TwilightLib.GetGamePlayerTimer(this.m_playerIDOverride, this.m_bufPtr, k_maxDataSize);
        GamePlayerTimer playerTimer = (GamePlayerTimer)Marshal.PtrToStructure(this.m_bufPtr, typeof(GamePlayerTimer));
        
        // Same formatting as UpdatePlayerOnlineTimer, but for the override ID, and the AI icon is
        // left as it is.
        if (playerTimer.timerHours >= 24)
        {
            Int32 days = playerTimer.timerHours / 24;
            Int32 hoursInDay = playerTimer.timerHours - (days * 24);

            this.m_TimerText.text = "" + days + "d " + hoursInDay + "h";
        }
        else
        {
            this.m_TimerText.text = "" + playerTimer.timerHours.ToString().PadLeft(2, '0') + ":" +
            playerTimer.timerMinutes.ToString().PadLeft(2, '0') + ":" +
            playerTimer.timerSeconds.ToString().PadLeft(2, '0');
        }
    }
	
    public void UpdatePlayerOnlineStatus()
    {
        int onlineStatus = TwilightLib.NetworkGetUserOnlineStatus((UInt32)this.m_playerId);

        // A status matching none of the four values leaves the previous color.
        if(onlineStatus == (int)PlayerOnlineStatus.STATUS_UNKNOWN) { this.m_OnlineIndicator.color = m_UnknownStatusColor; }
        else if(onlineStatus == (int)PlayerOnlineStatus.STATUS_OFFLINE) { this.m_OnlineIndicator.color = m_OfflineStatusColor; }
        else if(onlineStatus == (int)PlayerOnlineStatus.STATUS_AWAY) { this.m_OnlineIndicator.color = m_AwayStatusColor; }
        else if(onlineStatus == (int)PlayerOnlineStatus.STATUS_ONLINE) { this.m_OnlineIndicator.color = m_OnlineStatusColor; }
    }
	
    public void UpdatePlayerOnlineStatusOverride()
    {
        int onlineStatus = TwilightLib.NetworkGetUserOnlineStatus((UInt32)this.m_playerIDOverride);

        if(onlineStatus == (int)PlayerOnlineStatus.STATUS_UNKNOWN) { this.m_OnlineIndicator.color = m_UnknownStatusColor; }
        else if(onlineStatus == (int)PlayerOnlineStatus.STATUS_OFFLINE) { this.m_OnlineIndicator.color = m_OfflineStatusColor; }
        else if(onlineStatus == (int)PlayerOnlineStatus.STATUS_AWAY) { this.m_OnlineIndicator.color = m_AwayStatusColor; }
        else if(onlineStatus == (int)PlayerOnlineStatus.STATUS_ONLINE) { this.m_OnlineIndicator.color = m_OnlineStatusColor; }
    }
	
    private void UpdateHandDisplay()
    {
        // Before initialization this falls back to the override ID, which is the case when the
        // override path in Update calls it.
        int handPlayerId = this.m_bInitialized ? this.m_playerId : this.m_playerIDOverride;
        int retVal = TwilightLib.GetGamePlayerHandState(handPlayerId, this.m_bufPtr, k_maxDataSize);
        GamePlayerHandState playerHandState = (GamePlayerHandState)Marshal.PtrToStructure(this.m_bufPtr, typeof(GamePlayerHandState));

        this.m_HandSizeText.text = playerHandState.handCardCount.ToString();

        // Face-up wins over face-down, and face-down uses the configured tint. When neither flag
        // is 1, the icon is hidden.
        if(playerHandState.chinaCardFaceUp == 1)
        {
            this.m_ChinaCardIcon.enabled = true;
            this.m_ChinaCardIcon.color = UnityEngine.Color.white;
        }
        else if(playerHandState.chinaCardFaceDown == 1)
        {
            this.m_ChinaCardIcon.enabled = true;
            this.m_ChinaCardIcon.color = m_ChinaCardFacedownColor;
        }
        else
        {
            this.m_ChinaCardIcon.enabled = false;
        }
    }
}
