/// <summary>
/// Shows the two players' display names and, once the game's result data is available, each one's
/// previous rating, new rating and size of change with an up or down arrow. The player stored under
/// EPlayer.RU fills the USSR widgets, and the player under EPlayer.US fills the US widgets.
/// UpdateDisplay reads both names from TwilightLib through a pinned buffer. It then tries
/// UpdatePlayerRating and blanks the rating fields if no result data exists yet. While
/// m_bHasPlayerRating stays false, Update retries UpdatePlayerRating every frame. Opening, closing
/// and hiding work through animator parameters, and hiding or restoring must first be accepted by
/// the popup manager.
/// </summary>
public class DetailsPopup_OnlinePlayerRating : Popup_Base {

	/// <summary>
	/// Byte size of each pinned buffer, also passed with it to TwilightLib as the limit; every
	/// struct here is marshalled from the start of such a buffer.
	/// </summary>
	public const int k_maxDataSize = 256;

    /// <summary>
    /// Widgets for the player under EPlayer.US; each text and arrow reference may be left
    /// unassigned, since every use is null-checked.
    /// </summary>
    public UnityEngine.UI.Text m_PlayerNameUS;
    public UnityEngine.UI.Text m_PreviousRatingUS;
    public UnityEngine.UI.Text m_NewRatingUS;
    public UnityEngine.UI.Text m_RatingChangeUS;
    public UnityEngine.GameObject m_RatingArrowUpUS;
    public UnityEngine.GameObject m_RatingArrowDownUS;

    /// <summary>
    /// The same set of widgets for the player under EPlayer.RU.
    /// </summary>
    public UnityEngine.UI.Text m_PlayerNameUSSR;
    public UnityEngine.UI.Text m_PreviousRatingUSSR;
    public UnityEngine.UI.Text m_NewRatingUSSR;
    public UnityEngine.UI.Text m_RatingChangeUSSR;
    public UnityEngine.GameObject m_RatingArrowUpUSSR;
    public UnityEngine.GameObject m_RatingArrowDownUSSR;

    /// <summary>
    /// True only after UpdatePlayerRating has read result data; UpdateDisplay clears it, which
    /// makes Update start polling again.
    /// </summary>
    private bool m_bHasPlayerRating = false;
    /// <summary>
    /// Mirrors the IsHidden animator parameter last set by HidePopup, so GetIsHidden needs no
    /// animator query.
    /// </summary>
    private bool m_bIsHidden;

    public UnityEngine.Animator m_animator;
    /// <summary>
    /// Active exactly while the popup is hidden; HidePopup keeps it in step with m_bIsHidden.
    /// </summary>
    public UnityEngine.GameObject m_showButton;
    public UnityEngine.GameObject m_checkButton;

    /// <summary>
    /// Initial ratings from the last successful result read; ClearPlayerRating sets both back to 0.
    /// </summary>
    public int m_USSR_OldRating = 0;
    public int m_USA_OldRating = 0;

    public override void ActivatePopup()
    {
        SetActive(true);
    }

    public override void DismissPopup()
    {
        SetActive(false);
    }

    private void LateUpdate()
    {
       
    }

    /// <summary>
    /// Clears the hidden state and enables the GameObject whatever bActive is, so the Animator
    /// keeps running; bActive only sets IsOpen, and InTrans is fired on every call.
    /// </summary>
    public void SetActive(bool bActive)
    {
        HidePopup(false);

		gameObject.SetActive (true);

		m_animator.SetBool("IsOpen", bActive);
		m_animator.SetTrigger("InTrans");
    }

    /// <summary>
    /// Sets the animator flag, m_bIsHidden and the show button together: HidePopup(true) sets
    /// IsHidden, stores true and shows m_showButton.
    /// </summary>
    private void HidePopup(bool bIsHidden)
    {
        m_animator.SetBool("IsHidden", bIsHidden);
        m_bIsHidden = bIsHidden;

        if (m_showButton != null)
        {
            m_showButton.SetActive(bIsHidden);
        }
    }

    /// <summary>
    /// The popup manager decides first; if it returns false nothing changes here, so the local
    /// hidden state only follows changes the manager accepted.
    /// </summary>
    public void SetHideValue(bool bIsHidden)
    {
        if (bIsHidden)
        {
            if (m_PopupManager.HideActivePopup(this) == false)
            {
                return;
            }
        }
        else
        {
            if (m_PopupManager.RestoreHiddenPopup(this) == false)
            {
                return;
            }
        }

        HidePopup(bIsHidden);
    }

    public override bool GetIsHidden()
    {
        return m_bIsHidden;
    }

    public void UpdateDisplay()
    {
        // Cleared first so that, if the immediate rating read below fails, Update keeps retrying
        // it.
        m_bHasPlayerRating = false;

        if (m_checkButton != null)
        {
            m_checkButton.SetActive(true);
        }
        TwilightStruggle ts = UnityEngine.GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle>();

        // One pinned buffer serves both name lookups; PtrToStructure copies each result into a
        // struct before the next call overwrites the buffer.
        byte[] bytes = new byte[k_maxDataSize];

        // Use GCHandle to pin down the array we have
        System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);

        // Get the pinned array address
        System.IntPtr ptrPlayerInfoCalling = gch.AddrOfPinnedObject();

        int userID = ts.m_GameWorld.m_PlayerID[(int)EPlayer.RU];
        TwilightLib.GetGamePlayerInfo(userID, ptrPlayerInfoCalling, k_maxDataSize);

        // Call our function with that address and cast the result back to a struct
        GamePlayerInfo playerInfo = (GamePlayerInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrPlayerInfoCalling, typeof(GamePlayerInfo));

        if(m_PlayerNameUSSR != null)
        {
            m_PlayerNameUSSR.text = playerInfo.displayName;
        }

        int userIDUSA = ts.m_GameWorld.m_PlayerID[(int)EPlayer.US];
        TwilightLib.GetGamePlayerInfo(userIDUSA, ptrPlayerInfoCalling, k_maxDataSize);

        // Call our function with that address and cast the result back to a struct
        GamePlayerInfo playerInfoUSA = (GamePlayerInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrPlayerInfoCalling, typeof(GamePlayerInfo));

        if (m_PlayerNameUS != null)
        {
            m_PlayerNameUS.text = playerInfoUSA.displayName;
        }

        // Unpins the buffer once both reads are done; the pointer must not be used after this.
        gch.Free();

        // With no result data yet, both sides' rating fields are blanked and their old ratings
        // reset to 0.
        if (!UpdatePlayerRating())
        {
            ClearPlayerRating();
        }
    }

    private void ClearPlayerRating()
    {
        m_USSR_OldRating = m_USA_OldRating = 0;

        if (m_PreviousRatingUSSR != null)
        {
            m_PreviousRatingUSSR.text = string.Empty;
        }
        if (m_NewRatingUSSR != null)
        {
            m_NewRatingUSSR.text = string.Empty;
        }
        if (m_RatingChangeUSSR != null)
        {
            m_RatingChangeUSSR.text = string.Empty;
        }

        if (m_RatingArrowUpUSSR)
        {
            m_RatingArrowUpUSSR.SetActive(false);
        }
        if (m_RatingArrowDownUSSR)
        {
            m_RatingArrowDownUSSR.SetActive(false);
        }

        if (m_PreviousRatingUS != null)
        {
            m_PreviousRatingUS.text = string.Empty;
        }
        if (m_NewRatingUS != null)
        {
            m_NewRatingUS.text = string.Empty;
        }
        if (m_RatingChangeUS != null)
        {
            m_RatingChangeUS.text = string.Empty;
        }

        if (m_RatingArrowUpUS)
        {
            m_RatingArrowUpUS.SetActive(false);
        }
        if (m_RatingArrowDownUS)
        {
            m_RatingArrowDownUS.SetActive(false);
        }
    }

    /// <summary>
    /// Returns whether TwilightLib had result data for the current game ID; only then are the
    /// widgets filled and m_bHasPlayerRating set. The buffer is freed on both paths.
    /// </summary>
    private bool UpdatePlayerRating()
    {
        TwilightStruggle ts = UnityEngine.GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

        byte[] bytes = new byte[k_maxDataSize];

        // Use GCHandle to pin down the array we have
        System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);

        // Get the pinned array address
        System.IntPtr ptrGameResultDataTemp = gch.AddrOfPinnedObject();

        uint gameID = TwilightLib.GetCurrentGameID();

        bool bGameResult = TwilightLib.NetworkGetGameResultData(gameID, ptrGameResultDataTemp, k_maxDataSize);

        if (bGameResult)
        {
            // Call our function with that address and cast the result back to a struct
            NetworkGameResultData sResultData = (NetworkGameResultData)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrGameResultDataTemp, typeof(NetworkGameResultData));

            // Both result entries are matched to a side by user ID, not by position; an entry
            // whose ID matches neither side is skipped.
            for (int i = 0; i < 2; ++i)
            {
                int iOldRating = sResultData.result_player_data[i].initialRating;
                int iNewRating = sResultData.result_player_data[i].updatedRating;
                // The text shows the magnitude and the arrows show the sign: old 1500 and new 1482
                // give -18, the text "18" and the down arrow only; a difference of 0 shows "0"
                // with both arrows off.
                int difference = iNewRating - iOldRating;

                if (ts.m_GameWorld.m_PlayerID[(int)EPlayer.RU] == sResultData.result_player_data[i].userID)
                {
                    m_USSR_OldRating = iOldRating;

                    if (m_PreviousRatingUSSR != null)
                    {
                        m_PreviousRatingUSSR.text = iOldRating.ToString();
                    }

                    if (m_NewRatingUSSR != null)
                    {
                        m_NewRatingUSSR.text = iNewRating.ToString();
                    }

                    if (m_RatingChangeUSSR != null)
                    {
                        m_RatingChangeUSSR.text = System.Math.Abs(difference).ToString();
                    }

                    if (m_RatingArrowUpUSSR)
                    {
                        m_RatingArrowUpUSSR.SetActive(difference > 0);
                    }

                    if (m_RatingArrowDownUSSR)
                    {
                        m_RatingArrowDownUSSR.SetActive(difference < 0);
                    }
                }
                else if (ts.m_GameWorld.m_PlayerID[(int)EPlayer.US] == sResultData.result_player_data[i].userID)
                {
                    m_USA_OldRating = iOldRating;

                    if (m_PreviousRatingUS != null)
                    {
                        m_PreviousRatingUS.text = iOldRating.ToString();
                    }

                    if (m_NewRatingUS != null)
                    {
                        m_NewRatingUS.text = iNewRating.ToString();
                    }

                    if (m_RatingChangeUS != null)
                    {
                        m_RatingChangeUS.text = System.Math.Abs(difference).ToString();
                    }

                    if (m_RatingArrowUpUS)
                    {
                        m_RatingArrowUpUS.SetActive(difference > 0);
                    }

                    if (m_RatingArrowDownUS)
                    {
                        m_RatingArrowDownUS.SetActive(difference < 0);
                    }
                }
            }

            // Set even if neither entry matched a player ID, so polling stops once any result data
            // exists.
            m_bHasPlayerRating = true;
        }

        gch.Free();

        return bGameResult;
    }

    /// <summary>
    /// Polls each frame until result data has been read, then does nothing until UpdateDisplay
    /// clears the flag again.
    /// </summary>
    public void Update()
    {
        if (!m_bHasPlayerRating)
        {
            UpdatePlayerRating();
        }
    }

}
