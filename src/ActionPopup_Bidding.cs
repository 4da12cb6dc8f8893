/*
 * Drives a bid-for-sides popup with two views on one object: an input view where the local player
 * picks a bid from 0 to 50 and a side via m_toggleUSA, and a results view showing both bids and
 * the resulting sides. UpdateDisplay resets to the input view; the arrow callbacks and Update
 * change m_value with press-and-hold repeat, and UpdateCount clamps and prints it.
 * OnActionButtonCheck submits the bid to the game library only while the input view is visible,
 * then closes the popup. UpdateDisplayResults fills the results view and works out the local
 * player's side.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Runtime.InteropServices;

public class ActionPopup_Bidding : Popup_Base
{
    public Text                 m_numberText;
    public Toggle               m_toggleUSA;
    public AudioSource          m_soundSelect;
    public GameObject           m_baseNodeAction;
    public GameObject           m_baseNodeResults;
    public Sprite               m_spriteUSSR;
    public Sprite               m_spriteUSA;
    public Text                 m_player1Name;
    public Text                 m_player2Name;
    public Text                 m_player1Bid;
    public Text                 m_player2Bid;
    public Image                m_player1SideImage;
    public Image                m_player2SideImage;
    public Text                 m_winnerName;
    public Text                 m_localPlayerSideText;
    public Image                m_localPlayerSideImage; 
    public Text                 m_loserName;
    public Text                 m_loserInfluence;

    [SerializeField] private    GameObject      m_ActionButton_Check;

    /// <summary>
    /// Hold-to-repeat timing in seconds: the first repeat comes m_kWaitTimeStart after a press,
    /// later ones every m_kWaitTimeTick.
    /// </summary>
    public const float          m_kWaitTimeStart = 1;
    public const float          m_kWaitTimeTick = 0.1f;
    /// <summary>
    /// Upper bound that UpdateCount clamps the bid to; the lower bound is 0.
    /// </summary>
    public const int            m_kMaxValue = 50;

    private int                 m_value;
    /// <summary>
    /// 0 means not held, 1 means pressed and waiting for the first repeat, 2 means repeating. Up
    /// and down share m_currentTimer.
    /// </summary>
    private int                 m_isPressingDown;
    private int                 m_isPressingUp;
    private float               m_currentTimer;

    public override void ActivatePopup()
    {
        ShowPopupButtons();
        gameObject.SetActive(true);
    }

    public override void DismissPopup()
    {
        HidePopupButtons();
        gameObject.SetActive(false);
    }

    public void HidePopupButtons()
    {
        if (m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(false);
        }
    }

    public void ShowPopupButtons()
    {
        if (m_ActionButton_Check != null)
        {
            m_ActionButton_Check.SetActive(true);
        }
    }

    public override void OnActionButtonCheck()
    {
        // Only the input view submits; in the results view the button just closes the popup.
        if (m_baseNodeAction.activeSelf)
        {
            // The bid is sent as value plus one, negated when the USA toggle is off, so the sign
            // can carry the side even for a bid of 0, since negating 0 would lose it. Example: a
            // bid of 3 sends 4 with the toggle on and -4 with it off; the uint cast keeps the bit
            // pattern, so -4 arrives as 4294967292.
            int value = m_value+1;
            if (!m_toggleUSA.isOn)
            {
                value = value * -1;
            }

            GameOptions.SelectOptionByHintWithData(SelectionHint.SELECT_BIDFORSIDES, (uint)value);
            TwilightLib.CommitTemporaryMoveBuffer();
        }

        m_PopupManager.SetPopup(EPopups.NONE);
    }

    void Update ()
    {
        // While the down arrow is held: one step after m_kWaitTimeStart, then one every
        // m_kWaitTimeTick. Example: holding for 1.35 s gives the press step, a step near 1.0 s,
        // then steps near 1.1, 1.2 and 1.3 s. The timer is reset to 0 rather than reduced, so each
        // interval starts on the frame that stepped and spacing stretches with frame time.
        if (m_isPressingDown > 0)
        {
            m_currentTimer += Time.deltaTime;

            if (m_isPressingDown == 2 && m_currentTimer >= m_kWaitTimeTick)
            {
                if (m_soundSelect != null)
                {
                    m_soundSelect.Play();
                }

                m_value--;
                m_currentTimer = 0;
                UpdateCount();
            }
            else if (m_isPressingDown == 1 && m_currentTimer >= m_kWaitTimeStart)
            {
                if (m_soundSelect != null)
                {
                    m_soundSelect.Play();
                }

                m_value--;
                m_currentTimer = 0;
                UpdateCount();
                m_isPressingDown = 2;
            }
        }

        // Mirror of the down branch for the up arrow; the two share m_currentTimer, so holding
        // both at once advances it twice per frame.
        if (m_isPressingUp > 0)
        {
            m_currentTimer += Time.deltaTime;
            
            if (m_isPressingUp == 2 && m_currentTimer >= m_kWaitTimeTick)
            {
                if (m_soundSelect != null)
                {
                    m_soundSelect.Play();
                }

                m_value++;
                m_currentTimer = 0;
                UpdateCount();
            }
            else if (m_isPressingUp == 1 && m_currentTimer >= m_kWaitTimeStart)
            {
                if (m_soundSelect != null)
                {
                    m_soundSelect.Play();
                }

                m_value++;
                m_currentTimer = 0;
                UpdateCount();
                m_isPressingUp = 2;
            }
        }
    }

    /// <summary>
    /// Steps once immediately, then arms the hold repeat handled in Update; it keeps repeating
    /// until OnArrowRelease is called.
    /// </summary>
    public void OnUpArrowPress()
    {
        if (m_soundSelect != null)
        {
            m_soundSelect.Play();
        }

        m_value++;
        m_currentTimer = 0;
        UpdateCount();
        m_isPressingUp = 1;
    }

    public void OnDownArrowPress()
    {
        if (m_soundSelect != null)
        {
            m_soundSelect.Play();
        }

        m_value--;
        m_currentTimer = 0;
        UpdateCount();
        m_isPressingDown = 1;
    }

    /// <summary>
    /// Clears both hold states, so Update stops stepping until the next press.
    /// </summary>
    public void OnArrowRelease()
    {
        m_isPressingUp = 0;
        m_isPressingDown = 0;
        m_currentTimer = 0;
    }

    /// <summary>
    /// Resetting here keeps a previous bid or a still-held arrow from carrying over into a new bid.
    /// </summary>
    public void UpdateDisplay()
    {
        m_baseNodeAction.SetActive(true);
        m_baseNodeResults.SetActive(false);

        m_value = 0;
        OnArrowRelease();
        UpdateCount();
    }

    public void UpdateDisplayResults(string player1Name, string player2Name, int player1Bid, int player2Bid, int player1BidSide, int player2BidSide, int tieBreaker)
    {
        m_baseNodeAction.SetActive(false);
        m_baseNodeResults.SetActive(true);

        m_player1Name.text = player1Name;
        m_player2Name.text = player2Name;
        m_player1Bid.text = player1Bid.ToString();
        m_player2Bid.text = player2Bid.ToString();
        // A side value of 1 shows the USSR sprite; any other value shows the USA sprite.
        m_player1SideImage.sprite = player1BidSide == 1 ? m_spriteUSSR : m_spriteUSA;
        m_player2SideImage.sprite = player2BidSide == 1 ? m_spriteUSSR : m_spriteUSA;

        // On a tie the tieBreaker loser's local bid becomes -1, so every comparison below picks
        // the other player, while the bid texts set above still show the equal bids. Example: both
        // bid 3 and tieBreaker is 1, so player1Bid becomes -1 and player 2 is named the winner.
        if (player1Bid == player2Bid)
        {
            if (tieBreaker == 1)
            {
                player1Bid = -1;
            }
            else
            {
                player2Bid = -1;
            }
        }

        TwilightStruggle twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        bool isLocalPlayerUSSR = false;

        // The local player's info is written by native code into a pinned 256-byte buffer and then
        // marshalled into GamePlayerInfo; the handle is freed once the name checks are done.
        byte[] aGamePlayerInfoTemp = new byte [256];
        GCHandle gamePlayerInfoHandle = GCHandle.Alloc(aGamePlayerInfoTemp, GCHandleType.Pinned);
        IntPtr gamePlayerInfoPtr = gamePlayerInfoHandle.AddrOfPinnedObject();

        TwilightLib.GetGamePlayerInfo(TwilightLib.GetLocalPlayerIndex(), gamePlayerInfoPtr, aGamePlayerInfoTemp.Length);
        GamePlayerInfo gamePlayerInfo = (GamePlayerInfo) Marshal.PtrToStructure(gamePlayerInfoPtr, typeof(GamePlayerInfo));

        // The local player is matched by display name; when neither name matches, errors are
        // logged and isLocalPlayerUSSR stays false, so the view shows USA.
        if (gamePlayerInfo.displayName == player1Name)
        {
            if (player1Bid > player2Bid)          isLocalPlayerUSSR = player1BidSide == 1;
            else                                  isLocalPlayerUSSR = player2BidSide == 2;
        }
        else if (gamePlayerInfo.displayName == player2Name)
        {
            if (player2Bid > player1Bid)          isLocalPlayerUSSR = player2BidSide == 1;
            else                                  isLocalPlayerUSSR = player1BidSide == 2;
        }
        else
        {
            Debug.LogError("No match to local player index:" + TwilightLib.GetLocalPlayerIndex());
            Debug.LogError("Player 0: " + twilightStruggle.m_GameWorld.m_PlayerID[0] + ", Player 1 ID: " + twilightStruggle.m_GameWorld.m_PlayerID[1]);
        }
        gamePlayerInfoHandle.Free();

        m_winnerName.text = player1Bid > player2Bid ? player1Name : player2Name;
        m_loserName.text = player1Bid > player2Bid ? player2Name : player1Name;
        // When both bid for the same side, the loser's influence text shows the winning bid; when
        // they chose different sides it shows 0. Example: bids 5 and 2, both with side 1, show 5.
        if (player1BidSide == player2BidSide)
        {
            m_loserInfluence.text = (player1Bid > player2Bid ? player1Bid : player2Bid).ToString();
        }
        else
        {
            m_loserInfluence.text = "0";
        }
        m_localPlayerSideText.text = isLocalPlayerUSSR ? "USSR" : "USA";
        m_localPlayerSideImage.sprite = isLocalPlayerUSSR ? m_spriteUSSR : m_spriteUSA;
    }

    /// <summary>
    /// Clamps m_value to 0..m_kMaxValue before printing, so holding past either end keeps stepping
    /// and playing the sound while the shown value stays put.
    /// </summary>
    private void UpdateCount()
    {
        if (m_value < 0)
        {
            m_value = 0;
        }
        else if (m_value > m_kMaxValue)
        {
            m_value = m_kMaxValue;
        }

        m_numberText.text = m_value.ToString();
    }
}
