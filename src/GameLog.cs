/*
 * Builds a horizontally scrolling strip of game-log entries from the native turn log and mirrors
 * the strip to a text file. UpdateGameLog asks the native library how many log entries exist and
 * passes each new or possibly changed index to UpdateSingleGameLogEntry. That method reads the
 * native buffer into pinned memory, decodes the packed fields of each entry, and writes a title, a
 * short description and a multi-line detail text onto a GameLogItem. NewLogItem creates plain
 * items on demand, and creates one "TURN n" header per turn when a headline phase is seen.
 * DisplayTurnLog then shows one turn's items plus the headers of all other turns. The two item
 * lists and m_logItemCurrent are shared by all of these methods, and ResetGameLog empties both
 * lists before rebuilding.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameLog : MonoBehaviour
{
    /// <summary>
    /// Byte capacity of the buffer pinned for GetGameTurnLogBuffer, and also the capacity value
    /// passed to that call.
    /// </summary>
    public const int k_maxDataSize = 4096;

    /// <summary>
    /// Every created item, plain or header, is parented under this group's transform, so the order
    /// of creation is the order shown.
    /// </summary>
    public HorizontalLayoutGroup    m_grid;
    public ScrollRect               m_scrollRect;
    /// <summary>
    /// Its width is recomputed in DisplayTurnLog from the number of visible items.
    /// </summary>
    public RectTransform            m_gridTransform;

    /// <summary>
    /// Newest plain item. Action-round entries stamp their turn onto it, NewLogItem may relabel it
    /// as a cleanup entry, and DisplayTurnLog reads its LayoutElement, so it must be set before
    /// DisplayTurnLog runs.
    /// </summary>
    private GameLogItem m_logItemCurrent = null;
	/// <summary>
	/// Plain items in native log order: element i shows native log index i.
	/// </summary>
	private List <GameLogItem> m_logItemList = new List <GameLogItem>();
    /// <summary>
    /// Header items, one per turn number; NewLogItem returns early on a duplicate turn.
    /// </summary>
    private List <GameLogItem> m_logItemListTurns = new List <GameLogItem>();
    /// <summary>
    /// Turn that was last displayed, reused when a plain item is added so the current filter stays
    /// in place.
    /// </summary>
    private int m_displayTurn = 0;

    // Use this for initialization
    void Start ()
    {
        // Zero sensitivity stops wheel scrolling; the view is moved only through
        // horizontalNormalizedPosition.
        m_scrollRect.scrollSensitivity = 0.0f;
    }
	
	// Update is called once per frame
	void Update ()
	{
	}

    public void DisplayTurnLog(int turnNumber)
    {
        m_displayTurn = turnNumber;

        int visibleItems = 0;
        foreach (var logItem in m_logItemList)
        {
            if ( logItem.turnNumber == 0 || logItem.turnNumber == turnNumber )
            {
                visibleItems++;
                logItem.gameObject.SetActive(true);
            }
            else
            {
                logItem.gameObject.SetActive(false);
            }
        }
        foreach (var logItem in m_logItemListTurns)
        {
            if ( logItem.turnNumber != turnNumber )
            {
                visibleItems++;
                logItem.gameObject.SetActive(true);
            }
            else
            {
                logItem.gameObject.SetActive(false);
            }
        }

        // The grid width is the visible count times one item's minWidth, minus the screen width.
        // For example, 10 visible items at minWidth 200 on a 1280-pixel-wide screen give a
        // sizeDelta.x of 2000 - 1280 = 720.
        LayoutElement itemLayout = m_logItemCurrent.gameObject.GetComponent <LayoutElement>();
        Vector2 currentDelta = m_gridTransform.sizeDelta;
        m_gridTransform.sizeDelta = new Vector2(itemLayout.minWidth*visibleItems - Screen.width, currentDelta.y);
        // 1.0 is the right edge, where the most recently parented items sit.
        m_scrollRect.horizontalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// With bIsTurn set, this adds a header for turnNumber unless one already exists, and switches
    /// the view to that turn. Otherwise it appends a plain item at turn 0 and makes it the current
    /// item.
    /// </summary>
    private void NewLogItem(bool bIsTurn, int turnNumber)
    {
        if (bIsTurn == true)
        {
            foreach(var turnItem in m_logItemListTurns)
            {
                if(turnItem.turnNumber == turnNumber)
                {
                    return;
                }
            }

            GameObject newLogItem = GameLogItem.Create(null);
            GameLogItem logItem = newLogItem.GetComponent <GameLogItem>();
            // The back-reference lets the header's ToggleOpen call DisplayTurnLog on this log.
            logItem.parent = this;
            m_logItemListTurns.Add(logItem);
            logItem.turnNumber = turnNumber;
            logItem.isTurnRoot = true;
            logItem.SetItemName("TURN " + turnNumber.ToString(), 0);
            logItem.SetItemDesc("Click to Expand");
            Transform newLogTransform = logItem.gameObject.transform;
            newLogTransform.SetParent(m_grid.transform, false);
            newLogTransform.localPosition = Vector3.zero;

            DisplayTurnLog(turnNumber);

            return;
        }

        GameObject newItem = GameLogItem.Create (null);

        if (m_logItemCurrent != null)
        {
            // A previous item that never received a turn is labelled as the cleanup of the turn
            // before. For example, adding an item during turn 5 renames it "Turn 4, Cleanup" with
            // turnNumber 4. The Count > 1 test leaves the very first item alone, because at that
            // point it is the only item in the list.
            if (m_logItemCurrent.turnNumber == 0 && m_logItemList.Count > 1)
            {
                m_logItemCurrent.turnNumber = turnNumber - 1;
                m_logItemCurrent.SetItemName("Turn " + (turnNumber-1) + ", Cleanup", 0);
            }
        }

        m_logItemCurrent = newItem.GetComponent <GameLogItem>();
        m_logItemList.Add(m_logItemCurrent);
        m_logItemCurrent.isTurnRoot = false;
        // Turn 0 keeps the item visible under any displayed turn until an action-round entry or
        // the cleanup relabel assigns one.
        m_logItemCurrent.turnNumber = 0;
        m_logItemCurrent.SetItemName("...", 0);
        m_logItemCurrent.SetItemDesc(string.Empty);
        DisplayTurnLog (m_displayTurn);

        Transform logTransform = m_logItemCurrent.gameObject.transform;
        logTransform.SetParent(m_grid.transform, false);
        logTransform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Fills plain item log_index from the native turn-log entry of the same index, first creating
    /// plain items until the list reaches that index. name stays empty unless an action-round or
    /// setup entry sets it. playerID stays 0 unless a non-headline action round sets it, and a 0
    /// leaves the item's colour unchanged.
    /// </summary>
    public void UpdateSingleGameLogEntry(int log_index)
    {
        var turnWorld = GameObject.Find ("/TwilightStruggle").GetComponent <TwilightStruggle>();
        
        // Items created here take the world's current turn, which only matters for the cleanup
        // relabel in NewLogItem.
        while (log_index >= m_logItemList.Count)
        {
            NewLogItem(false, turnWorld.m_GameWorld.m_Turn);
        }

        GameLogItem logItem = m_logItemList [log_index];

        if (logItem == null)
        {
            return;
        }

        // The array is pinned so the native call can write through a fixed address; the handle is
        // released at the end of the method.
        byte[] data = new byte[k_maxDataSize];
        GCHandle pinnedArray = GCHandle.Alloc(data, GCHandleType.Pinned);
        System.IntPtr pointer = pinnedArray.AddrOfPinnedObject();
        // The return value is used as the number of entries to decode from the buffer.
        int num_messages = TwilightLib.GetGameTurnLogBuffer (log_index, pointer, k_maxDataSize);
        string name = string.Empty;
        string desc = string.Empty;
        string detail = string.Empty;
        int playerID = 0;

        // The whole buffer is marshalled once, and its entries array is indexed up to num_messages
        // below.
        GameData.GameTurnLog turnLogEntry = (GameData.GameTurnLog)Marshal.PtrToStructure (pointer,typeof (GameData.GameTurnLog));

        // Entries are decoded in order. detail accumulates across all of them, while name and desc
        // are replaced by later action-round or setup entries, except headline reveals, which
        // append to desc.
        for (int log_entry = 0; log_entry < num_messages; log_entry++)
        {
            GameEvent.EventType logType = (GameEvent.EventType)turnLogEntry.entries[log_entry].logType;

            switch (logType)
            {
            // Turn boundaries add no text.
            case GameEvent.EventType.LogBeginTurn:
                break;
            case GameEvent.EventType.LogEndTurn:
                break;
            case GameEvent.EventType.LogBeginActionRound:

                int source = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int target = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int casIndex = turnLogEntry.entries[log_entry].logData;
                // logData packs the turn in bits 8-15 and the action round in bits 0-7, so 0x0503
                // decodes as turn 5, AR 3.
                int turnNumber = (casIndex>>8) & 0xFF;
                int AR_num =  (casIndex>>0) & 0xFF;

                // This writes to the newest plain item, not to logItem.
                m_logItemCurrent.turnNumber = turnNumber;

                // Action round 0 is the headline phase. It names the item and adds that turn's
                // header, which is skipped if the header already exists.
                if(AR_num == 0)
                {
                    name = "Turn " + turnNumber + ", Headline Phase";
                    desc = string.Empty;
                    NewLogItem(true, turnNumber);
                    break;
                }
                else
                {
                    // Superpower 0 maps to -1, which labels the item USSR and colours it with
                    // Colorize(false); any other superpower maps to 1, the US.
                    playerID = (turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (source) == 0) ? -1 :  1;
                    name = "Turn " + turnNumber + ", " + ((playerID == -1) ? "USSR " : "US ") + "AR" + AR_num;
                    // Card IDs in the log are offset by DOCUMENT_CARD_ID_RANGE. Subtracting that
                    // offset gives the index GetCardName expects, and the same step recurs in the
                    // cases below.
                    int cardNum = target - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                    desc = TwilightCardDefinitions.GetCardName(cardNum);
                }
                break;
            case GameEvent.EventType.LogEndActionRound:
                break;
            case GameEvent.EventType.LogBeginCardEvent:
                int ev_cardNum = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int ev_cardIndex = ev_cardNum - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;

                detail += "Event: " + TwilightCardDefinitions.GetCardName(ev_cardIndex) + "\n";
                break;
            case GameEvent.EventType.LogEndCardEvent:
                detail += "\n";
                break;
            case GameEvent.EventType.LogBeginOps:
                // logData selects the opsName entry (0 Place Influence up to 3 Space Race), and
                // the target field carries the ops value.
                int OpsType = turnLogEntry.entries[log_entry].logData;
                int OpsVal = turnLogEntry.entries[log_entry].logTargetInstanceID;
                string[] opsName = {"Place Influence", "Coup", "Realignment", "Space Race"};
                detail += string.Empty + opsName[OpsType] + " (" + OpsVal + " Ops):\n";
                break;
            case GameEvent.EventType.LogEndOps:
                detail += "\n";
                break;
            case GameEvent.EventType.LogInfluenceChange:
                // The source field is the country, and the target field is the side (0 prints
                // USSR). logData holds the amount in bits 0-6, a minus flag in bit 7, the adjusted
                // stability in bits 8-15 and the new stability in bits 16-23. For example,
                // 0x030282 prints "-2 ... [3][2]".
                int stabilityInf = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int playerInf = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int logDataInf = turnLogEntry.entries[log_entry].logData;
                int infVal = logDataInf & 0x7F;
                int negFlag = (logDataInf>>7) & 0x01;
                int adjustedStab = (logDataInf>>8)&0xFF;
                int newStab = (logDataInf>>16)&0xFF;

                detail += string.Empty + ((playerInf == 0) ? "USSR " : "US ") + ((negFlag == 1) ? "-" : "+") + infVal;
                detail += " in " + Country.GetCountryDisplayName(stabilityInf);
                detail += " [" + newStab +"][" + adjustedStab + "]\n";
                break;
            case GameEvent.EventType.LogRevealHeadline:
                int headlineSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int headlineTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int headlineSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (headlineSource);
                int headCardNum = headlineTarget - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                string headName = TwilightCardDefinitions.GetCardName(headCardNum);
                // Headline card names are joined into desc, so two reveals give "A & B".
                desc += ((desc == string.Empty) ? string.Empty : " & ") + headName;

                detail += string.Empty + ((headlineSide == 0) ? "USSR " : "US ") + "Headlines " + headName + "\n";
                break;
            case GameEvent.EventType.LogCoupResult:
                int coupTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int coupData = turnLogEntry.entries[log_entry].logData;

                // The fields are: bit 31 reroll flag, bits 24-30 roll, bits 16-23 coupsTarget, bit
                // 15 modifier sign, bits 8-14 modifier, bits 0-7 stability. Bit 31 makes the int
                // negative, but the arithmetic shift followed by the mask still yields 0 or 1.
                int coupRollBonusSign = (coupData>>31) & 0x01;
                int coupRoll = (coupData>>24) & 0x7F;
                int coupsTarget = (coupData>>16) & 0xFF;
                int coupplus = (coupData>>8) & 0x7F;
                int coupminusSign = (coupData>>15) & 0x01;
                int coupstability = (coupData>>0) & 0xFF;

                // A reroll entry skips the Target line and is prefixed "REROLL!" instead.
                if (coupRollBonusSign == 0)
                {
                    detail += "Target: " + Country.GetCountryDisplayName(coupTarget) + "\n";
                }
                else
                {
                    detail += "REROLL! ";
                }

                int coupminus = (coupminusSign == 1) ? -coupplus : coupplus;
                // The total is roll + coupsTarget ± modifier - 2×stability, and anything above 0
                // is a success. For example, roll 4, coupsTarget 3, +1 and stability 2 give 4 + 3
                // + 1 - 4 = 4, which is a SUCCESS.
                int coupTotal = coupRoll + coupsTarget + coupminus - (2 * coupstability);
                detail += string.Empty + ((coupTotal > 0) ? "SUCCESS: " : "FAILURE: ") + coupRoll + " [ + " + coupsTarget;

                if (coupplus != 0)
                {
                    detail += " (" + ((coupminusSign == 1) ? "-" : "+") + coupplus + ") ";
                }
                detail += " - 2x" + coupstability + " = " + coupTotal + " ]\n";

                break;
            case GameEvent.EventType.LogRealignmentResult:

                // Here the country comes from the source field.
                int realignTarget = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int realignData = turnLogEntry.entries[log_entry].logData;

                // The USSR uses bits 24-31 for the roll, bit 23 for the sign and bits 16-22 for
                // the modifier; the US uses bits 8-15, bit 7 and bits 0-6 in the same way.
                int realignResult_USSR = (realignData>>24) & 0xFF;
                int realignplus_USSR = (realignData>>16) & 0x7F;
                int realignminusSign_USSR = (realignData>>23) & 0x01;
                int realignResult_US = (realignData>>8) & 0xFF;
                int realignplus_US = (realignData>>0) & 0x7F;
                int realignminusSign_US = (realignData>>7) & 0x01;

                int realignminus_USSR = (realignminusSign_USSR == 1) ? -realignplus_USSR : realignplus_USSR;
                int realignminus_US = (realignminusSign_US == 1) ? -realignplus_US : realignplus_US;
                detail += "Target: " + Country.GetCountryDisplayName(realignTarget) + "\n";
                detail += "USSR rolls " + realignResult_USSR;
                // The modified total is printed only when there is a modifier, so USSR roll 5 with
                // -1 reads "USSR rolls 5 (-1) = 4".
                if (realignplus_USSR != 0)
                {
                    detail += " (" + ((realignminusSign_USSR == 1) ? "-" : "+") + realignplus_USSR + ") = " + (realignResult_USSR+realignminus_USSR);
                }
                detail +="\n";
                detail += "US rolls " + realignResult_US;
                if (realignplus_US != 0)
                {
                    detail += " (" + ((realignminusSign_US == 1) ? "-" : "+") + realignplus_US + ") = " + (realignResult_US+realignminus_US);
                }
                detail += "\n";
                break;
            case GameEvent.EventType.LogWarResult:
                int warTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int warData = turnLogEntry.entries[log_entry].logData;
                // The fields are: roll in bits 16-23, modifier sign in bit 15, modifier in bits
                // 8-14, and the instability threshold in bits 0-7.
                int warRoll = (warData>>16) & 0xFF;
                int warBonus = (warData>>8) & 0x7F;
                int warminusSign = (warData>>15) & 0x01;
                int warInstability = (warData>>0) & 0xFF;

                detail += "War in " + Country.GetCountryDisplayName(warTarget) + "\n";
                int warminus = (warminusSign == 1) ? -warBonus : warBonus;
                int warRollTotal = warRoll + warminus;
                // Victory needs roll ± modifier >= threshold. For example, roll 3 with +2 against
                // 4 gives 5 >= 4, a VICTORY.
                detail += string.Empty + ((warRollTotal >= warInstability) ? "VICTORY: " : "DEFEAT: ") + warRoll;
                if (warBonus != 0)
                {
                    detail += " (" + ((warminusSign == 1) ? "-" : "+") + warBonus + ") ";
                }
                detail += ((warRollTotal >= warInstability) ? " >= " : " < ") + warInstability + "\n";
                break;
            case GameEvent.EventType.LogMilitaryOps:
                int moSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int moTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                // Unlike most cases, the source is compared with 0 directly rather than mapped
                // through GetSuperpowerFromPlayerID, and the target is printed as a plain number.
                detail += string.Empty + ((moSource == 0) ? "USSR " : "US ") + "Military Ops to " + moTarget + "\n";
                break;
            case GameEvent.EventType.LogDefconLevel:
                int DefconSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int DefconTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                // The source level is the one printed; it reads "improves" when it is above the
                // target level and "degrades" otherwise.
                detail += "DEFCON " + ((DefconSource > DefconTarget) ? "improves to " : "degrades to ") + DefconSource + "\n";
                break;
            case GameEvent.EventType.LogVPTrack:
                int vpDelta =  turnLogEntry.entries[log_entry].logSourceInstanceID;
                int vpTrack =  turnLogEntry.entries[log_entry].logTargetInstanceID;
                // The source is printed as the score and the target is compared against it, with
                // positive values on the US side. For example, source 1 and target -2 print "US
                // gains 3 VP. Score is US 1."
                if(vpDelta == vpTrack)
                {
                    detail += "No VP awarded. ";
                }
                else
                {
                    detail += string.Empty + ((vpDelta > vpTrack) ? "US gains " : "USSR gains ") + System.Math.Abs(vpDelta - vpTrack) + " VP. ";
                }
                if (vpDelta > 0)
                {
                    detail += "Score is US " + vpDelta + ".\n";
                }
                else if (vpDelta < 0)
                {
                    detail += "Score is USSR " + -vpDelta + ".\n";
                }
                else
                {
                    detail += "Score is even.\n";
                }
                break;
            case GameEvent.EventType.LogSpaceRaceResult:
                int srRollResult = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int srChance = turnLogEntry.entries[log_entry].logData;
                // The roll succeeds when it is at or below the needed value.
                detail += "Die roll: " + srRollResult + ((srRollResult <= srChance) ? " -- Success! " : " -- Failed! ") +"(Needed " + srChance + " or less)\n";;
                break;
            case GameEvent.EventType.LogSpaceRaceAdvance:
                int srAdvanceSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int srAdvanceTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int srAdvanceSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (srAdvanceSource);
                detail += string.Empty + ((srAdvanceSide == 0) ? "USSR " : "US ") + "advances to " + srAdvanceTarget + " in the Space Race.\n";
                break;
            case GameEvent.EventType.LogDiscard:
                int discardSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int discardTargetCardNum = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int discardSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (discardSource);
                // A card field of 0 means the side had nothing to discard.
                if(discardTargetCardNum == 0)
                {
                    detail += (string.Empty + ((discardSide == 0) ? "USSR" : "US") + " has no cards to discard\n");
                }
                else
                {
                    int discardCardIndex = discardTargetCardNum - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                    string discardName = TwilightCardDefinitions.GetCardName(discardCardIndex);
                    detail += string.Empty + ((discardSide == 0) ? "USSR" : "US") + " discards " + discardName + "\n";
                }
                break;
            case GameEvent.EventType.LogCardInPlayStatus:
                // Here the card comes from the source field, and any nonzero logData is reported
                // as "in play".
                int scoringSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int scoringStatus = turnLogEntry.entries[log_entry].logData;
                int scoringCardIndex = scoringSource - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                string scoringName = TwilightCardDefinitions.GetCardName(scoringCardIndex);
                detail += string.Empty + scoringName + ((scoringStatus != 0) ? " is now in play.\n" : " is no longer in play.\n");
                break;
            case GameEvent.EventType.LogCancelAction:
                detail += "Action Cancelled.\n";
                break;
            // The braces give this section its own scope for its buffer, handle and player-info
            // locals.
            case GameEvent.EventType.LogReportSides:
            {
                int bidAmount = turnLogEntry.entries[log_entry].logData;

                // One 512-byte pinned buffer is reused for both players' info. A player slot
                // holding -1 is skipped.
                byte[] data2 = new byte[512];
                GCHandle pinnedArray2 = GCHandle.Alloc(data2, GCHandleType.Pinned);
                System.IntPtr pointer2 = pinnedArray2.AddrOfPinnedObject();

                name = "SETUP";
                if (turnWorld.m_GameWorld.m_PlayerID[0] != -1)
                {
                    int num_players2 = TwilightLib.GetGamePlayerInfo (turnWorld.m_GameWorld.m_PlayerID[0], pointer2,data2.Length);
                    GamePlayerInfo playerInfo2 = (GamePlayerInfo)Marshal.PtrToStructure (pointer2,typeof (GamePlayerInfo));
                    detail += playerInfo2.displayName + " will play as USSR.\n";
                }
                if (turnWorld.m_GameWorld.m_PlayerID[1] != -1)
                {
                    int num_players2 = TwilightLib.GetGamePlayerInfo (turnWorld.m_GameWorld.m_PlayerID[1], pointer2,data2.Length);
                    GamePlayerInfo playerInfo2 = (GamePlayerInfo)Marshal.PtrToStructure (pointer2,typeof (GamePlayerInfo));
                    detail += playerInfo2.displayName + " will play as USA.\n";
                }

                System.IntPtr hgp = TwilightLib.GetGameParameters();
                GameParameters gp = (GameParameters)Marshal.PtrToStructure (hgp, typeof (GameParameters));

                // The bid difference goes to the US when positive and to the USSR when negative.
                // For example, bid 3 with additionalInfluence 1 prints "US +2" for bidding and
                // then "US +1" for handicap.
                int bidDifference = bidAmount - gp.additionalInfluence;
                if(bidDifference != 0)
                {
                    detail += "Additional Influence from bidding: " + ((bidDifference > 0) ? "US +" : "USSR +") + Mathf.Abs(bidDifference) + "\n";
                }
                if(gp.additionalInfluence != 0)
                {
                    detail += "Handicap influence: " + ((gp.additionalInfluence > 0) ? "US +" : "USSR +") + Mathf.Abs(gp.additionalInfluence) + "\n";
                }
                if(gp.scenario == (int)GameEvent.ScenarioType.ScenarioStandard)
                {
                    detail += "Scenario: Standard\n";
                }
                else if(gp.scenario == (int)GameEvent.ScenarioType.ScenarioChineseCivilWar)
                {
                    detail += "Scenario: Chinese Civil War\n";
                }
                else if(gp.scenario == (int)GameEvent.ScenarioType.ScenarioLateWar)
                {
                    detail += "Scenario: Late War\n";
                }
                else if(gp.scenario == (int)GameEvent.ScenarioType.Scenario80s)
                {
                    detail += "Scenario: Turn Zero\n";
                }

                // additionalCardFlags is tested bit by bit, so several option lines can appear
                // together.
                if((gp.additionalCardFlags & (uint)TSConstants.E_ADDITIONAL_CARD_FLAG.E_FLAG_SPACE_RACE_WILD_CARD) != 0)
                {
                    detail += "Alternative Space Race Track\n";
                }
                if((gp.additionalCardFlags & 1u) != 0)
                {
                    detail += "Optional Cards Added\n";
                }
                if((gp.additionalCardFlags & 2u) != 0)
                {
                    detail += "Promo Pack 1 Added\n";
                }
                if((gp.additionalCardFlags & 4u) != 0)
                {
                    detail += "Promo Pack 2 Added\n";
                }

                // Only online games add the per-player starting timer.
                if(TwilightLib.GetIsOnlineGame())
                {
                    int playerTimerAmount = TwilightLib.NetworkGetGameStartingTimer(TwilightLib.GetCurrentGameID());
                    detail += "Time per Player: " + PlayerTimers.GetTimeStringFromSeconds(playerTimerAmount) +"\n";
                }


                // Releases this section's pinned buffer; the main buffer is freed after the loop.
                pinnedArray2.Free ();
                break;
            }
            case GameEvent.EventType.LogRevealCard:
                int revealSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int revealTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int revealSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (revealSource);
                if(revealTarget == 0)
                {
                    detail += (string.Empty + ((revealSide == 0) ? "USSR " : "US ") + "has no cards to reveal\n");
                }
                else
                {
                    int revealCardIndex = revealTarget - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                    string revealName = TwilightCardDefinitions.GetCardName(revealCardIndex);
                    detail += string.Empty + ((revealSide == 0) ? "USSR " : "US ") + "reveals " + revealName + "\n";
                }
                break;
            case GameEvent.EventType.LogPlayAdditionalCard:
                int playCardSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int playCardTarget = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int playCardSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (playCardSource);
                int playCardCardIndex = playCardTarget - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                string playCardName = TwilightCardDefinitions.GetCardName(playCardCardIndex);
                detail += string.Empty + ((playCardSide == 0) ? "USSR" : "US") + " plays " + playCardName + "\n";
                break;
            case GameEvent.EventType.LogTrapResult:
                int trapSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int trapTargetCard = turnLogEntry.entries[log_entry].logTargetInstanceID;
                int trapRoll = turnLogEntry.entries[log_entry].logData;

                int trapSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (trapSource);
                int trapCardIndex = trapTargetCard - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                string trapCardName = TwilightCardDefinitions.GetCardName(trapCardIndex);
                detail += string.Empty + ((trapSide == 0) ? "USSR " : "US ") + "discards " + trapCardName + "\n";
                // Rolls above 4 keep the trap in effect; 4 or below escape it.
                detail += "Trap Roll: " + trapRoll + ((trapRoll > 4) ? " > 4 -- Trap Remains in Effect\n" : " <= 4 -- Trap Escaped\n");
                break;
            case GameEvent.EventType.LogBiddingResult:
                int bid1 =  turnLogEntry.entries[log_entry].logSourceInstanceID;
                int bid2 =  turnLogEntry.entries[log_entry].logTargetInstanceID;
                // Bit 0 of logData gives the first player's side and bit 1 the second's, where a
                // set bit means USA. Both bids come from the source and target fields.
                bool side1 = (turnLogEntry.entries[log_entry].logData &0x01) == 0 ? false : true;
                bool side2 = (turnLogEntry.entries[log_entry].logData&0x02) == 0 ? false : true;

                int player1_id = turnWorld.m_GameWorld.m_PlayerID [0];
                int player2_id = turnWorld.m_GameWorld.m_PlayerID [1];

                // A single 256-byte pinned buffer is reused for both GetGamePlayerInfo reads
                // before being freed below.
                byte[] data3 = new byte[256];
                GCHandle pinnedArray3 = GCHandle.Alloc(data3, GCHandleType.Pinned);
                System.IntPtr pointer3 = pinnedArray3.AddrOfPinnedObject();
                int num_players3 = TwilightLib.GetGamePlayerInfo (player1_id,pointer3,256);
                GamePlayerInfo player1Info3;
                player1Info3 = (GamePlayerInfo)Marshal.PtrToStructure (pointer3,typeof (GamePlayerInfo));

                detail += string.Empty + player1Info3.displayName + " bids " + bid1 + " Influence for " +(side1 ? "USA" : "USSR") + "\n";

                int num_players4 = TwilightLib.GetGamePlayerInfo (player2_id,pointer3,256);
                GamePlayerInfo player2Info3;
                player2Info3 = (GamePlayerInfo)Marshal.PtrToStructure (pointer3,typeof (GamePlayerInfo));

                detail += string.Empty + player2Info3.displayName + " bids " + bid2 + " Influence for "  +(side2 ? "USA" : "USSR") + "\n";

                // A tie is reported only when both players bid the same amount for the same side.
                if (side1 == side2 && bid1 == bid2) {
                    detail += "TIE! Sides chosen randomly\n";
                }

                pinnedArray3.Free();
                break;
            case GameEvent.EventType.LogGrainSalesResult:
                int grainSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int grainCardInHand =  turnLogEntry.entries[log_entry].logTargetInstanceID;
                int grainPlays =  turnLogEntry.entries[log_entry].logData;

                int grainSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (grainSource);

                // A card field of 0 means an empty hand. Otherwise a nonzero logData means the
                // card is played, and zero means it is returned.
                if(grainCardInHand == 0)
                {
                    // In this case side 0 prints US as the side revealing from hand, and USSR as
                    // the side that plays or returns the card.
                    detail += (string.Empty + ((grainSide == 0) ? "US" : "USSR") + " has no cards in hand to reveal\n");
                }
                else
                {
                    int grainCardIndex = grainCardInHand - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
                    string grainName = TwilightCardDefinitions.GetCardName(grainCardIndex);
                    detail += string.Empty + ((grainSide == 0) ? "US" : "USSR") + " reveals " + grainName + " from hand\n";
                    if (grainPlays != 0) {
                        detail += string.Empty + ((grainSide == 0) ? "USSR" : "US") + " plays " + grainName + "\n";
                    }
                    else {
                        detail += string.Empty + ((grainSide == 0) ? "USSR" : "US") + " returns " + grainName + " to " + ((grainSide == 0) ? "US" : "USSR") + "\n";
                    }
                }
                break;
            case GameEvent.EventType.LogChernobyl:
                int chernobylSource = turnLogEntry.entries[log_entry].logSourceInstanceID;
                int chernobylChosenRegion =  turnLogEntry.entries[log_entry].logTargetInstanceID;

                int chernobylSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (chernobylSource);

                // Only a positive region value adds a "chooses" line; each listed value is printed
                // as a region name.
                if (chernobylChosenRegion > 0) {
                    detail += string.Empty + ((chernobylSide == 0) ? "USSR" : "US") + " chooses ";
                    switch(chernobylChosenRegion)
                    {
                    case 3:
                        detail += "Europe\n";
                        break;
                    case 12:
                        detail += "Asia\n";
                        break;
                    case 16:
                        detail += "Middle East\n";
                        break;
                    case 32:
                        detail += "Africa\n";
                        break;
                    case 64:
                        detail += "Central America\n";
                        break;
                    case 128:
                        detail += "South America\n";
                        break;
                    }
                }
                break;
            case GameEvent.EventType.LogOlympics:
                int olympicsSource = turnLogEntry.entries [log_entry].logSourceInstanceID;
                int olympicsChoice = turnLogEntry.entries [log_entry].logTargetInstanceID;

                int olympicsSide = (int)turnWorld.m_GameWorld.GetSuperpowerFromPlayerID (olympicsSource);
                // A choice of 1 reads "participate in", and any other value reads "boycott". Side
                // 0 prints US here.
                detail += string.Empty + ((olympicsSide == 0) ? "US" : "USSR") + " chooses to " + ((olympicsChoice == 1) ? "participate in" : "boycott") + " the Olympics\n";
                break;
            case GameEvent.EventType.LogReshuffle:
                detail += "*RESHUFFLE*\n";
                break;
            default:
                // Unhandled types still leave a visible line carrying their numeric type.
                detail += "UNKNOWN LOG ENTRY, TYPE: " + ((int)logType).ToString() + "\n";
                break;
            }
        }

        // The three strings are written even when empty, which clears any earlier text on a
        // reprocessed item.
        logItem.SetItemName (name,playerID);
        logItem.SetItemDesc(desc);
        logItem.SetItemDetail(detail);
        pinnedArray.Free();
    }

    /// <summary>
    /// Puts the newest items, at the right edge, in view.
    /// </summary>
    public void ScrollLogToRight()
    {
        m_scrollRect.horizontalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Brings the strip up to the native log count and rewrites the log file if anything changed.
    /// The file lives in a Logs folder under the current directory, named after the game ID for
    /// online games and AI.txt otherwise.
    /// </summary>
    public void UpdateGameLog ()
    {
        var turnWorld = GameObject.Find ("/TwilightStruggle").GetComponent <TwilightStruggle>();

        string baseFolder = "";
        string fileName = "";
        if (TwilightLib.GetIsOnlineGame() == true)
        {
            baseFolder = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Logs");
            fileName = System.IO.Path.Combine(baseFolder, TwilightLib.GetCurrentGameID().ToString() + ".txt");
        }
        else
        {
            baseFolder = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Logs");
            fileName = System.IO.Path.Combine(baseFolder, "AI.txt");
        }

        int num_messages = TwilightLib.GetGameTurnLogCount();
        bool modified = false;
        string old_string = "";

        int start_index;
        // Processing restarts at the last existing item because it may still gain entries; earlier
        // items are treated as final. For example, with 5 items and 7 native entries, indices 4, 5
        // and 6 are processed.
        if (m_logItemList.Count > 0)
        {
            start_index = m_logItemList.Count - 1;
        }
        else
        {
            start_index = 0;
        }

        for (int log_entry = start_index; log_entry < num_messages; log_entry++)
        {
            // An index past the list end means a new item will be created, which counts as a
            // change. Otherwise the current detail is kept for comparison.
            if(log_entry >= m_logItemList.Count)
            {
                modified = true;
            }
            else
            {
                old_string = m_logItemList [log_entry].m_LogItemDetail.text;
            }

            UpdateSingleGameLogEntry (log_entry);

            // Only the detail text is compared, so a change to name or desc alone does not trigger
            // a rewrite.
            if (old_string != m_logItemList [log_entry].m_LogItemDetail.text) {
                modified = true;
            }				
        }

        if (modified == true) {
            Directory.CreateDirectory(baseFolder);
            // Creating and closing the file truncates it, so the append loop below rebuilds it
            // from scratch.
            File.Create (fileName).Close();

            int num_entries = m_logItemList.Count;
            for(int log_entry = 0; log_entry < num_entries; log_entry++)
            {
                GameLogItem lItem = m_logItemList[log_entry];
                // Each item reopens the file in append mode and writes its name, description and
                // detail as three lines.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(fileName, true))
                {
                    file.WriteLine(lItem.m_LogItemName.text);
                    file.WriteLine(lItem.m_LogItemDesc.text);
                    file.WriteLine(lItem.m_LogItemDetail.text);
                }
            }
        }
    }
    /// <summary>
    /// Destroys every plain and header item and clears both lists, then rebuilds from native log
    /// index 0, since an empty list makes UpdateGameLog start at 0. Unity's Destroy takes effect at
    /// the end of the frame, after the lists are already cleared.
    /// </summary>
    public void ResetGameLog()
    {
        foreach (GameLogItem logItem in m_logItemList)
        {
            Destroy(logItem.gameObject);
        }
        
        m_logItemList.Clear();
        foreach (GameLogItem turnItem in m_logItemListTurns)
        {
            Destroy(turnItem.gameObject);
        }
        m_logItemListTurns.Clear();
        UpdateGameLog();
    }
}
