/*
 * Shows the scoring breakdown for one region and lets the player confirm, cancel or acknowledge
 * it. UpdateDisplay (card-driven) and UpdateDisplayNoCard (region-driven) both call
 * UpdateRegionData. UpdateRegionData gets a score-state record from the library through a pinned
 * buffer, fills both sides' flags, counts and VP texts, stores the net VP in m_ResultVictoryPoints
 * and returns a winner index that picks the visible buttons. The shown card is either an existing
 * card animated to m_cardLocator (m_animateCard) or a temporary card this popup creates
 * (m_ownedCard). The button handlers use m_ts and m_ResultVictoryPoints, so one of the two update
 * methods must run before them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;



public class ActionPopup_Scoring : Popup_Base
{
    /// <summary>
    /// Only makes the popup visible; its texts, flags and buttons are filled by UpdateDisplay or
    /// UpdateDisplayNoCard, which may run before or after this.
    /// </summary>
    public override void ActivatePopup()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the temporary card and zeroes the card numbers and pending VP so a reused popup
    /// starts clean; m_animateCard is not touched here, since the Cancel, Check and Commit handlers
    /// already return or resolve it.
    /// </summary>
    public override void DismissPopup()
    {
        HidePopupButtons();
        ReturnCard(true);
		m_ScoringCardNumber = 0;
        m_SelectedScoringCardID = 0;
        m_ResultVictoryPoints = 0;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The flag checks run in a fixed order, so later blocks override earlier ones. If both the 64
    /// and the 1024 bits are set, Commit ends up visible. If HintsFlag_NoContinue and
    /// HintsFlag_ForceOK are both set, Check ends up visible.
    /// </summary>
    public override void HandleTutorialFlags(uint tutorialFlags)
    {
        if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoButtons) != 0)
        {
            if (m_ActionButton_Cancel != null)
                m_ActionButton_Cancel.SetActive(false);
        }

        // The bit with value 64 hides Commit along with the DEFCON and victory indicators.
        if ((tutorialFlags & 64u) != 0)
        {
            if (m_ActionButton_Commit != null)
                m_ActionButton_Commit.SetActive(false);

            if (m_ActionButton_DefconWarning != null)
                m_ActionButton_DefconWarning.SetActive(false);

            if (m_ActionButton_VictoryUSSR != null)
                m_ActionButton_VictoryUSSR.SetActive(false);

            if (m_ActionButton_VictoryUSA != null)
                m_ActionButton_VictoryUSA.SetActive(false);
        }

        if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoContinue) != 0)
        {
            if (m_ActionButton_Check != null)
                m_ActionButton_Check.SetActive(false);
        }

        // The bit with value 1024 forces Commit on but still hides the three indicator objects.
        if ((tutorialFlags & 1024u) != 0)
        {
            if (m_ActionButton_Commit != null)
                m_ActionButton_Commit.SetActive(true);

            if (m_ActionButton_DefconWarning != null)
                m_ActionButton_DefconWarning.SetActive(false);

            if (m_ActionButton_VictoryUSSR != null)
                m_ActionButton_VictoryUSSR.SetActive(false);

            if (m_ActionButton_VictoryUSA != null)
                m_ActionButton_VictoryUSA.SetActive(false);
        }

        if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_ForceOK) != 0)
        {
            if (m_ActionButton_Check != null)
                m_ActionButton_Check.SetActive(true);
        }
    }



    /// <summary>
    /// Turns every button and indicator off; each reference is null-checked, so any of them may be
    /// left unassigned in the scene.
    /// </summary>
    public void HidePopupButtons()
    {
        if (m_ActionButton_Cancel != null)
            m_ActionButton_Cancel.SetActive(false);

        if (m_ActionButton_Check != null)
            m_ActionButton_Check.SetActive(false);

        if (m_ActionButton_Commit != null)
            m_ActionButton_Commit.SetActive(false);
        
        if (m_ActionButton_DefconWarning != null)
            m_ActionButton_DefconWarning.SetActive(false);

        if (m_ActionButton_VictoryUSSR != null)
            m_ActionButton_VictoryUSSR.SetActive(false);

        if (m_ActionButton_VictoryUSA != null)
            m_ActionButton_VictoryUSA.SetActive(false);
    }

    /// <summary>
    /// In result mode only Check is shown. Otherwise Cancel and Commit are shown, and the DEFCON
    /// warning follows bDefconWarning. winner_index 1 lights the USSR victory marker, 2 lights the
    /// USA marker, and any other value (0 from UpdateRegionData) lights neither.
    /// </summary>
    public void ShowPopupButtons(bool bIsResult, int winner_index, bool bDefconWarning)
    {
        if( bIsResult )
        {
            if (m_ActionButton_Check != null)
                m_ActionButton_Check.SetActive(true);

            if (m_ActionButton_Cancel != null)
                m_ActionButton_Cancel.SetActive(false);

            if (m_ActionButton_Commit != null)
                m_ActionButton_Commit.SetActive(false);
            
            if (m_ActionButton_DefconWarning != null)
                m_ActionButton_DefconWarning.SetActive(false);

            if (m_ActionButton_VictoryUSSR != null)
                m_ActionButton_VictoryUSSR.SetActive(false);

            if (m_ActionButton_VictoryUSA != null)
                m_ActionButton_VictoryUSA.SetActive(false);
        }
        else
        {
            if (m_ActionButton_Cancel != null)
                m_ActionButton_Cancel.SetActive(true);

            if (m_ActionButton_Commit != null)
                m_ActionButton_Commit.SetActive(true);
            
            if (m_ActionButton_DefconWarning != null)
                m_ActionButton_DefconWarning.SetActive( bDefconWarning );

            if (m_ActionButton_VictoryUSSR != null )
                m_ActionButton_VictoryUSSR.SetActive( winner_index == 1 );

            if (m_ActionButton_VictoryUSA != null )
                m_ActionButton_VictoryUSA.SetActive( winner_index == 2 );

            if( m_ActionButton_Check != null )
                m_ActionButton_Check.SetActive( false );
        }
    }

    /// <summary>
    /// Sends the animated card back toward the hand tray and takes it off the resolve list, picks
    /// the CANCEL option when it is selectable, then switches to the TRAP popup if that hint is
    /// selectable, otherwise to no popup.
    /// </summary>
    public override void OnActionButtonCancel()
    {
        ReturnAnimateCard();
        if( GameOptions.IsSelectableHint(SelectionHint.CANCEL) )
        {
            GameOptions.SelectOptionByHint(SelectionHint.CANCEL);
        }
        if( GameOptions.IsSelectableHint(SelectionHint.TRAP_INTERFACE) )
        {
            m_PopupManager.SetPopup(EPopups.TRAP);
        }
        else
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    /// <summary>
    /// Acknowledges a result. It plays the pending VP animation once, sends the card to the
    /// resolving tray, then opens the final-scoring details popup if the game is in final scoring,
    /// otherwise closes.
    /// </summary>
    public override void OnActionButtonCheck()
    {
        TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
        // Zero VP, as in a tie or after UpdateDisplayNoCard, skips the animation entirely.
        if( m_ResultVictoryPoints != 0 )
        {
            if( m_ts != null )
            {
                // The sign picks the anchor: a positive value (USA gain) starts from the USA
                // final-VP base, a negative value from the USSR base.
                m_ts.StartAnimationVictoryPoints( m_ResultVictoryPoints, m_ResultVictoryPoints > 0 ? m_finalVP_Base_USA : m_finalVP_Base_USSR );
            }
            // Cleared so a second press, or Commit after Check, cannot replay the same animation.
            m_ResultVictoryPoints = 0;
        }
        ResolveAnimateCard();
        if( ts.m_bFinalScoring )
        {
            m_PopupManager.SetPopup(EPopups.DETAILS_FINAL_SCORING);
        }
        else
        {
            m_PopupManager.SetPopup(EPopups.NONE);
        }
    }

    /// <summary>
    /// Confirms the scoring play. After the VP animation and card resolve, it selects the scoring
    /// card's option, closes the popup, commits the temporary move buffer, shows the waiting
    /// message and flushes queued achievements, in that order.
    /// </summary>
    public override void OnActionButtonCommit()
    {
        if( m_ResultVictoryPoints != 0 )
        {
            if( m_ts != null )
            {
                m_ts.StartAnimationVictoryPoints( m_ResultVictoryPoints, m_ResultVictoryPoints > 0 ? m_finalVP_Base_USA : m_finalVP_Base_USSR );
            }
            m_ResultVictoryPoints = 0;
        }
        ResolveAnimateCard();
        // m_SelectedScoringCardID is 0 in result mode and in UpdateDisplayNoCard, so no option is
        // selected in those cases.
        if( (m_SelectedScoringCardID != 0) && (GameOptions.IsSelectableInstanceID(m_SelectedScoringCardID)) )
        {
            GameOptions.SelectOptionByInstanceID(m_SelectedScoringCardID);
        }
        m_PopupManager.SetPopup(EPopups.NONE);
        TwilightLib.CommitTemporaryMoveBuffer( );
        GameOptions.SetWaitingMessage();
        if( (m_ts != null) && (m_ts.m_achievementManager != null) )
        {
            m_ts.m_achievementManager.CommitQueue();
        }
    }

    public void UpdateDisplay(int currentPlayerID, int sourceCardNumber, TwilightCard animateCard, TwilightStruggle ts, bool bIsResult)
    {
        // The option ID is the card number offset by DOCUMENT_CARD_ID_RANGE and narrowed to
        // ushort; for example, card 5 gives 5 + DOCUMENT_CARD_ID_RANGE. Result mode stores 0, so
        // Commit selects nothing.
        m_SelectedScoringCardID = (ushort)(bIsResult ? 0 : (sourceCardNumber + TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE));
        m_ts = ts;
        int winner_index = 0;
        // The local player's superpower decides which side's display object is active; exactly one
        // of the two is shown.
        bool bUSA = (m_ts.m_GameWorld.GetSuperpowerFromPlayerID(m_ts.GetLocalPlayerIndex()) == EPlayer.US);
        
        if( m_USSR_Display != null )
            m_USSR_Display.SetActive(!bUSA);

        if( m_USA_Display != null )
            m_USA_Display.SetActive(bUSA);

        // A currentPlayerID of -1 skips the region data and card setup, so winner_index stays 0
        // and the texts keep whatever the last call left; buttons are still refreshed below.
        if (currentPlayerID != -1)
        {
            // Passes region 0 with the card number; UpdateRegionData reads the real region index
            // back from the library's result.
            winner_index = UpdateRegionData(0, sourceCardNumber);

            // A supplied card is animated onto the popup's locator and remembered for Cancel or
            // Check/Commit. Without one, a temporary face-up card is built and owned by this popup
            // until ReturnCard destroys it.
            if (animateCard != null)
            {
                m_animateCard = animateCard;

                if (m_cardLocator != null)
                {
                    AnimateObject animateObject = m_animateCard.GetComponent<AnimateObject>();
                    if (animateObject != null)
                    {
                        AnimationManager am = animateObject.GetAnimationManager();
                        if (am != null)
                        {
                            m_cardLocator.SetAnimationManager(am);
                            am.StartAnimationToLocator(animateObject, m_cardLocator, 0, null, 0.0f);
                        }
                    }
                }
            }
            else
            {
                TwilightCardManager cardManager = m_ts.gameObject.GetComponent<TwilightCardManager>();

                // Relies on m_ScoringCardNumber having just been set by UpdateRegionData, so this
                // must stay after that call.
                GameObject tempCard = cardManager.CreateTemporaryCard(TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE + m_ScoringCardNumber);
                m_ownedCard = tempCard.GetComponent<TwilightCard>();
                if (m_ownedCard != null)
                    m_ownedCard.MakeFacedown(false);

                if (m_cardLocator != null)
                    m_cardLocator.PlaceAnimateObject(tempCard.GetComponent<AnimateObject>(), true, false, false);
                tempCard.SetActive(true);
            }
        }

        // A pending DEFCON level of 1 or lower turns on the DEFCON warning next to Commit.
        int pendingDefcon = TwilightLib.GetPendingDefconLevel(currentPlayerID);
        ShowPopupButtons(bIsResult, winner_index, pendingDefcon <= 1);
    }

    /// <summary>
    /// Shows a region's standing by index with no card in play. Buttons are forced into result
    /// mode, so only Check is offered, and a temporary card for the region's scoring card is
    /// displayed.
    /// </summary>
    public void UpdateDisplayNoCard(int regionIndex, TwilightStruggle ts)
    {
        m_SelectedScoringCardID = 0;
        m_ts = ts;
        ShowPopupButtons(true, 0, false);
        bool bUSA = (m_ts.m_GameWorld.GetSuperpowerFromPlayerID(m_ts.GetLocalPlayerIndex()) == EPlayer.US);
        
        if( m_USSR_Display != null )
            m_USSR_Display.SetActive(!bUSA);

        if( m_USA_Display != null )
            m_USA_Display.SetActive(bUSA);

        UpdateRegionData(regionIndex, 0);
        // Zeroed after UpdateRegionData so that pressing Check only shows the breakdown and does
        // not animate a VP change.
        m_ResultVictoryPoints = 0;
        TwilightCardManager cardManager = m_ts.gameObject.GetComponent<TwilightCardManager>();

        GameObject tempCard = cardManager.CreateTemporaryCard(TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE + m_ScoringCardNumber);
        m_ownedCard = tempCard.GetComponent<TwilightCard>();
        if (m_ownedCard != null)
            m_ownedCard.MakeFacedown(false);

        if (m_cardLocator != null)
            m_cardLocator.PlaceAnimateObject(tempCard.GetComponent<AnimateObject>(), true, false, false);
        tempCard.SetActive(true);
     }

    
    /// <summary>
    /// Pairs a flag image with its tooltip; Serializable so the flag arrays below can be filled in
    /// the inspector.
    /// </summary>
    [System.Serializable]
    public struct CountryFlag
    {
        public Image flagImage;
        public Tooltip_Location tooltip;
    }

    /// <summary>
    /// Maps state 3, 2 and 1 to their labels; any other value, including 0 or a negative, yields
    /// "NO PRESENCE".
    /// </summary>
    private string GetRegionString(int playerState)
    {
        if( playerState == 3 )
        {
            return "CONTROL";
        }
        else if( playerState == 2 )
        {
            return "DOMINATION";
        }
        else if( playerState == 1 )
        {
            return "PRESENCE";
        }
        return "NO PRESENCE";
    }

    /// <summary>
    /// Reads the score state, fills every text and flag for both sides, then derives the net VP and
    /// the winner. It returns 1 for a USSR win, 2 for a USA win, or 0.
    /// </summary>
    private int UpdateRegionData(int regionIndex, int scoreCardNumber)
    {
        int winner_index = 0;
        // The buffer is pinned so the garbage collector cannot move it while the library writes
        // k_maxDataSize bytes through the raw pointer.
        byte[] managedArray = new byte[k_maxDataSize];
        GCHandle pinnedArray = GCHandle.Alloc(managedArray, GCHandleType.Pinned);
        IntPtr pointer = pinnedArray.AddrOfPinnedObject();
        TwilightLib.GetGameRegionScoreState(regionIndex, scoreCardNumber, pointer, k_maxDataSize);
        // PtrToStructure copies the bytes into a managed struct, which is why the pin can be
        // released on the next line.
        GameData.GameRegionScoreState gameRegionScoreState = (GameData.GameRegionScoreState)Marshal.PtrToStructure(pointer, typeof(GameData.GameRegionScoreState));
        pinnedArray.Free();

        // Card number and region index come from the library's result and override the regionIndex
        // argument, which matters when it was called with region 0.
        m_ScoringCardNumber = (ushort)gameRegionScoreState.score_card_number;
        regionIndex = gameRegionScoreState.score_region_index;
        string cardName = TwilightCardDefinitions.GetCardName(m_ScoringCardNumber).ToUpper();
        // Cuts the name at " - ALLIED BERLIN" and everything after it, then drops any asterisks.
        int holdingBoxIndex = cardName.IndexOf(" - ALLIED BERLIN");
        if (holdingBoxIndex != -1)
            cardName = cardName.Remove(holdingBoxIndex);

        cardName = cardName.Replace("*", string.Empty);
        
        m_leftText.text = cardName;
        string space = " ";

        int nameLength = cardName.Length;
        // Inserts a space after every character for the spaced title; "ASIA" becomes "A S I A "
        // (trailing space included), since each insert at 2*i+1 lands just after the i-th original
        // letter.
        for (int i = 0; i < nameLength; i++)
        {
            cardName = cardName.Insert(2 * i + 1, space);
        }
        m_titleText.text = cardName;
        
        // Only region indexes 1, 2, 5 and 8 show the adjacency sections for both sides.
        if (regionIndex == 1 || regionIndex == 2 || regionIndex == 5 || regionIndex == 8)
        {
            m_USA_AdjacentBase.SetActive(true);
            m_USSR_AdjacentBase.SetActive(true);
        }
        else
        {
            m_USA_AdjacentBase.SetActive(false);
            m_USSR_AdjacentBase.SetActive(false);
        }

        string s;
        TempCountryManager c =  GameObject.Find("/TempCountryManager").GetComponent<TempCountryManager>();

        // Loops over a fixed 7 slots, showing one flag per controlled battleground and hiding the
        // rest. m_USA_BattlegroundFlags0 must hold at least 7 entries.
        for (int i = 0; i < 7; i++ )
        {
            if (i < gameRegionScoreState.control_battleground_count_usa)
            {
                m_USA_BattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
                s = Country.GetCountryDisplayName(gameRegionScoreState.control_battleground_list_usa[i]);
                m_USA_BattlegroundFlags0[i].flagImage.sprite = c.GetFlag(s);
                m_USA_BattlegroundFlags0[i].tooltip.m_tooltipText = s;
            }
            else
            {
                m_USA_BattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
            }
        }

        // Same pattern over 18 slots for non-battlegrounds; the inspector array must hold at least
        // 18 entries.
        for (int i = 0; i < 18; i++)
        {
            if (i < gameRegionScoreState.control_nonbattleground_count_usa)
            {
                m_USA_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
                s = Country.GetCountryDisplayName(gameRegionScoreState.control_nonbattleground_list_usa[i]);
                m_USA_NonBattlegroundFlags0[i].flagImage.sprite = c.GetFlag(s);
                m_USA_NonBattlegroundFlags0[i].tooltip.m_tooltipText = s;
            }
            else
            {
                m_USA_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
            }
        }

        // Same pattern over 6 slots for countries adjacent to the enemy; the array needs at least
        // 6 entries.
        for (int i = 0; i < 6; i++)
        {
            if (i < gameRegionScoreState.control_adjacent_to_enemy_count_usa)
            {
                m_USA_AdjacentFlags0[i].flagImage.gameObject.SetActive(true);
                s = Country.GetCountryDisplayName(gameRegionScoreState.control_adjacent_to_enemy_list_usa[i]);
                m_USA_AdjacentFlags0[i].flagImage.sprite = c.GetFlag(s);
                m_USA_AdjacentFlags0[i].tooltip.m_tooltipText = s;
            }
            else
            {
                m_USA_AdjacentFlags0[i].flagImage.gameObject.SetActive(false);
            }
        }

        m_USA_BattlegroundText.text = gameRegionScoreState.control_battleground_count_usa.ToString();
        m_USA_NonBattlegroundText.text = gameRegionScoreState.control_nonbattleground_count_usa.ToString();
        m_USA_AdjacentText.text = gameRegionScoreState.control_adjacent_to_enemy_count_usa.ToString();
        m_USA_RegionText.text = GetRegionString(gameRegionScoreState.player_score_state_usa);
        // For region 1, a player in state 3 shows "WIN" in place of the numeric region VP.
        m_USA_FinalText.text = (regionIndex == 1 && gameRegionScoreState.player_score_state_usa == 3) ? "WIN" : gameRegionScoreState.region_victory_points_usa.ToString();
        // The win marker for region 1 appears when the state VP reach 100 or more.
        m_USA_EuropeWin.SetActive((regionIndex == 1) && (gameRegionScoreState.player_state_victory_points_usa >= 100));
        // Reads activeSelf of the win marker set on the previous line, so these two lines must
        // stay in this order; region 7 always hides this base.
        m_USA_PDC_Base.SetActive((regionIndex != 7) && !m_USA_EuropeWin.activeSelf);

        // Region 7 counts 2 VP per battleground and 1 per non-battleground (3 battlegrounds show
        // "6"); other regions count 1 per battleground and show "0" for non-battlegrounds.
        m_USA_BattlegroundVPText.text = ((regionIndex == 7 ? 2 : 1) * gameRegionScoreState.control_battleground_count_usa).ToString();
        m_USA_NonBattlegroundVPText.text = (regionIndex == 7 ? gameRegionScoreState.control_nonbattleground_count_usa : 0).ToString();
        m_USA_AdjacentVPText.text = gameRegionScoreState.control_adjacent_to_enemy_count_usa.ToString();
        m_USA_RegionVPText.text = gameRegionScoreState.player_state_victory_points_usa.ToString();

        // USSR mirror of the USA block above, with the same slot counts and array-size needs.
        for (int i = 0; i < 7; i++)
        {
            if (i < gameRegionScoreState.control_battleground_count_ussr)
            {
                m_USSR_BattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
                s = Country.GetCountryDisplayName(gameRegionScoreState.control_battleground_list_ussr[i]);
                m_USSR_BattlegroundFlags0[i].flagImage.sprite = c.GetFlag(s);
                m_USSR_BattlegroundFlags0[i].tooltip.m_tooltipText = s;
            }
            else
            {
                m_USSR_BattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < 18; i++)
        {
            if (i < gameRegionScoreState.control_nonbattleground_count_ussr)
            {
                m_USSR_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(true);
                s = Country.GetCountryDisplayName(gameRegionScoreState.control_nonbattleground_list_ussr[i]);
                m_USSR_NonBattlegroundFlags0[i].flagImage.sprite = c.GetFlag(s);
                m_USSR_NonBattlegroundFlags0[i].tooltip.m_tooltipText = s;
            }
            else
            {
                m_USSR_NonBattlegroundFlags0[i].flagImage.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < 6; i++)
        {
            if (i < gameRegionScoreState.control_adjacent_to_enemy_count_ussr)
            {
                m_USSR_AdjacentFlags0[i].flagImage.gameObject.SetActive(true);
                s = Country.GetCountryDisplayName(gameRegionScoreState.control_adjacent_to_enemy_list_ussr[i]);
                m_USSR_AdjacentFlags0[i].flagImage.sprite = c.GetFlag(s);
                m_USSR_AdjacentFlags0[i].tooltip.m_tooltipText = s;
            }
            else
            {
                m_USSR_AdjacentFlags0[i].flagImage.gameObject.SetActive(false);
            }
        }

        m_USSR_BattlegroundText.text = gameRegionScoreState.control_battleground_count_ussr.ToString();
        m_USSR_NonBattlegroundText.text = gameRegionScoreState.control_nonbattleground_count_ussr.ToString();
        m_USSR_AdjacentText.text = gameRegionScoreState.control_adjacent_to_enemy_count_ussr.ToString();
        m_USSR_RegionText.text = GetRegionString(gameRegionScoreState.player_score_state_ussr);
        m_USSR_FinalText.text = (regionIndex == 1 && gameRegionScoreState.player_score_state_ussr == 3) ? "WIN" : gameRegionScoreState.region_victory_points_ussr.ToString();
        m_USSR_EuropeWin.SetActive((regionIndex == 1) && (gameRegionScoreState.player_state_victory_points_ussr >= 100));
        m_USSR_PDC_Base.SetActive((regionIndex != 7) && !m_USSR_EuropeWin.activeSelf);

        m_USSR_BattlegroundVPText.text = ((regionIndex == 7 ? 2 : 1) * gameRegionScoreState.control_battleground_count_ussr).ToString();
        m_USSR_NonBattlegroundVPText.text = (regionIndex == 7 ? gameRegionScoreState.control_nonbattleground_count_ussr : 0).ToString();
        m_USSR_AdjacentVPText.text = gameRegionScoreState.control_adjacent_to_enemy_count_ussr.ToString();
        m_USSR_RegionVPText.text = gameRegionScoreState.player_state_victory_points_ussr.ToString();

        // Positive means net VP to the USA, negative to the USSR. Example: USA 7 and USSR 4 give
        // 3; with the track at 18 the result is 21, which reaches 20 and returns winner 2.
        int victory_points = gameRegionScoreState.region_victory_points_usa - gameRegionScoreState.region_victory_points_ussr;
        int final_vp_track_value = m_ts.m_GameWorld.m_VPTrack + victory_points;
        // The ±20 bounds on the projected track decide the winner marker and the victory buttons
        // in ShowPopupButtons.
        if (final_vp_track_value <= -20)
        {
            m_winner.SetActive(true);
            winner_index = 1;
        }
        else if (final_vp_track_value >= 20)
        {
            m_winner.SetActive(true);
            winner_index = 2;
        }
        else
        {
            m_winner.SetActive(false);
        }

        // Only the gaining side's VP badge is shown. A gain over 100 reads "WIN"; otherwise "D2"
        // pads to two digits, so 3 shows "03" and -12 shows "12" on the USSR badge.
        if (victory_points > 0)
        {
            m_finalVP_Base_USA.SetActive(true);
            m_finalVP_Base_USSR.SetActive(false);
            if (victory_points > 100)
            {

                m_finalVP_Text_USA.text = "WIN";
            }
            else
            {
                m_finalVP_Text_USA.text =  victory_points.ToString("D2");
            }
        }
        else if (victory_points < 0)
        {
            m_finalVP_Base_USSR.SetActive(true);
            m_finalVP_Base_USA.SetActive(false);
            if (victory_points < -100)
            {
                m_finalVP_Text_USSR.text = "WIN";
            }
            else
            {
                m_finalVP_Text_USSR.text = ((-1)*victory_points).ToString("D2");
            }
        }
        else  //tie
        {
            m_finalVP_Base_USA.SetActive(false);
            m_finalVP_Base_USSR.SetActive(false);
            
        }

        // Kept for Check or Commit, which animate it and then reset it to 0.
        m_ResultVictoryPoints = victory_points;

        return winner_index;
    }

    /// <summary>
    /// Destroys only the temporary card this popup created; a card passed in through UpdateDisplay
    /// is never destroyed here.
    /// </summary>
    public void ReturnCard(bool bPlaceInHand)
    {
        if (m_ownedCard != null)
        {
            DestroyImmediate(m_ownedCard.gameObject);
            m_ownedCard = null;
        }
    }

    /// <summary>
    /// Undoes a card play: the card's definition index, cast to ECard, is popped from the resolve
    /// list and the card animates to the local hand tray. The reference is cleared even if no
    /// animation could start.
    /// </summary>
    private void ReturnAnimateCard()
    {
        if ((m_animateCard != null))
        {
            int cardIndex = m_animateCard.GetComponent<TwilightCard>().DefinitionIndex;
            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
            ts.m_GameWorld.PopResolveCard((ECard)cardIndex);

            AnimationLocator animationLocator = ts.m_LocalPlayerHandTray;
            if (animationLocator != null)
            {
                AnimateObject animateObject = m_animateCard.GetComponent<AnimateObject>();
                if (animateObject != null)
                {
                    AnimationManager am = animateObject.GetAnimationManager();
                    if (am != null)
                    {
                        am.StartAnimationToLocator(animateObject, animationLocator, 0, null, 0.0f);
                    }
                }
            }

            m_animateCard = null;
        }
    }

    /// <summary>
    /// Moves the played card to the resolving tray without touching the resolve list, then clears
    /// the reference so a later Cancel cannot also return it.
    /// </summary>
    private void ResolveAnimateCard()
    {
        if( m_animateCard != null )
        {
            TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

            AnimationLocator animationLocator = ts.m_ResolvingCardsTray;
            if (animationLocator != null)
            {
                AnimateObject animateObject = m_animateCard.GetComponent<AnimateObject>();
                if (animateObject != null)
                {
                    AnimationManager am = animateObject.GetAnimationManager();
                    if (am != null)
                    {
                        am.StartAnimationToLocator(animateObject, animationLocator, 0, null, 0.0f);
                    }
                }
            }

            m_animateCard = null;
        }
    }

    // leave these members public so we can grab them in design view
    public AnimationLocator m_cardLocator;
    /// <summary>
    /// Only one of these two side displays is active, chosen by the local player's superpower.
    /// </summary>
    public GameObject m_USSR_Display;
    public GameObject m_USA_Display;
    public Text m_titleText;
    public Text m_leftText;

    public Text m_USA_BattlegroundText;
    public Text m_USA_NonBattlegroundText;
    public Text m_USA_AdjacentText;
    public Text m_USA_RegionText;
    public Text m_USA_FinalText;
    public GameObject m_USA_PDC_Base;
    public GameObject m_USA_EuropeWin;

    public Text m_USA_BattlegroundVPText;
    public Text m_USA_NonBattlegroundVPText;
    public Text m_USA_AdjacentVPText;
    public Text m_USA_RegionVPText;
    public GameObject m_USA_AdjacentBase;

    /// <summary>
    /// Slot arrays must hold at least 7, 18 and 6 entries respectively, matching the loop bounds in
    /// UpdateRegionData.
    /// </summary>
    public CountryFlag[] m_USA_BattlegroundFlags0;
    public CountryFlag[] m_USA_NonBattlegroundFlags0;
    public CountryFlag[] m_USA_AdjacentFlags0;

    public Text m_USSR_BattlegroundText;
    public Text m_USSR_NonBattlegroundText;
    public Text m_USSR_AdjacentText;
    public Text m_USSR_RegionText;
    public Text m_USSR_FinalText;
    public GameObject m_USSR_PDC_Base;
    public GameObject m_USSR_EuropeWin;

    public Text m_USSR_BattlegroundVPText;
    public Text m_USSR_NonBattlegroundVPText;
    public Text m_USSR_AdjacentVPText;
    public Text m_USSR_RegionVPText;
    public GameObject m_USSR_AdjacentBase;

    public CountryFlag[] m_USSR_BattlegroundFlags0;
    public CountryFlag[] m_USSR_NonBattlegroundFlags0;
    public CountryFlag[] m_USSR_AdjacentFlags0;

    public Text m_finalVP_Text_USSR;
    public Text m_finalVP_Text_USA;
    /// <summary>
    /// UpdateRegionData shows one of these bases or neither; Check and Commit use the active one as
    /// the VP animation anchor.
    /// </summary>
    public GameObject m_finalVP_Base_USSR;
    public GameObject m_finalVP_Base_USA;

    /// <summary>
    /// Activated when the projected track value reaches -20 or 20.
    /// </summary>
    public GameObject m_winner;
    public Text m_winnerText;
    
    /// <summary>
    /// Every button reference is null-checked before use, so any may be left unassigned.
    /// </summary>
    [SerializeField]
    private GameObject m_ActionButton_Cancel = default;

    [SerializeField]
    private GameObject m_ActionButton_Check = default;

    [SerializeField]
    private GameObject m_ActionButton_Commit = default;

    [SerializeField]
    private GameObject m_ActionButton_DefconWarning = default;

    [SerializeField]
    private GameObject m_ActionButton_VictoryUSSR = default;

    [SerializeField]
    private GameObject m_ActionButton_VictoryUSA = default;

    /// <summary>
    /// Size of the pinned buffer handed to the library; the marshalled score-state struct must fit
    /// within it.
    /// </summary>
    public const int k_maxDataSize = 512;

    /// <summary>
    /// m_ownedCard is created and destroyed by this popup, while m_animateCard is an existing card
    /// that is only moved between trays.
    /// </summary>
    private TwilightCard        m_ownedCard;
    private TwilightCard        m_animateCard;
    private TwilightStruggle    m_ts;
    /// <summary>
    /// Set from the library's result and used to build the temporary card; zeroed on dismiss.
    /// </summary>
    private ushort              m_ScoringCardNumber;
    private ushort              m_SelectedScoringCardID;
    /// <summary>
    /// Net region VP (USA minus USSR) waiting to be animated; 0 means nothing to play.
    /// </summary>
    private int                 m_ResultVictoryPoints;
};
