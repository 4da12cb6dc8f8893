/*
 * Shows the realignment popup for one country, either as a preview of odds before the roll or as
 * the result after both dice are in. UpdateDisplay reads a native state block for the current
 * player and country, then fills the title, flags, modifiers, affecting cards and a temporary
 * country copy from it. It also chooses which buttons to show. The buttons send the stored country
 * index back through GameOptions or just close the popup. DismissPopup hides the buttons and calls
 * Reset, which destroys the temporary country and card objects made by UpdateDisplay and clears
 * the stored selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ActionPopup_Realignment : Popup_Base
{
    /// <summary>
    /// Size of the byte buffer that the native call fills; UpdateDisplay passes it as the limit.
    /// </summary>
    public const int k_maxDataSize = 256;

    [Serializable]
    public struct CountryFlag
    {
        public Image flagImage;
        public Tooltip_Location tooltip;
    }

    [Serializable]
    public struct ProbabilityResult
    {
        public GameObject   group;
        public Text         text;
        public GenericInfluence influenceDisplay;
    }

    public ProbabilityResult[]  m_rolls;
    public CountryFlag[]        m_USAflags;
    public CountryFlag[]        m_USSRflags;

    public AnimationLocator[]   m_affectingCardLocators;

    public GameObject           m_USSR_Display;
    public GameObject           m_USA_Display;

    public Text                 m_titleText;

    public Text                 m_leftText;
    public Text                 m_rightText;

    public GameObject           m_centerCountryLocator;

    public GameObject           m_rightCountryLocator;
    public GameObject           m_rightSidePreview;
    public GameObject           m_rightSideResult;

    public GameObject           m_blueDie;
    public GameObject           m_redDie;
    public GameObject           m_centerDie;
    public Color                m_colorBlue;
    public Color                m_colorRed;
    public Sprite[]             m_dieSprites;

    public GameObject           m_dieMessageObj;
    public Text                 m_dieMessage;

    [SerializeField] private GameObject    m_ActionButton_Cancel;
    [SerializeField] private GameObject    m_ActionButton_Check;
    [SerializeField] private GameObject    m_ActionButton_Roll;
    [SerializeField] private GameObject    m_ActionButton_DefconWarning;

    /// <summary>
    /// Temporary objects made by UpdateDisplay and owned by this popup; Reset and rebuilds destroy
    /// them.
    /// </summary>
    GameObject[] m_affectingCards = null;
    GameObject m_countryBefore = null;
    GameObject m_countryAfter = null;
    /// <summary>
    /// Country index kept from the last UpdateDisplay so the roll button can submit it; 0 means
    /// nothing is selected.
    /// </summary>
    UInt16 m_SelectedRealignCountry = 0;

    /// <summary>
    /// One preview outcome: chances counts the two-die combinations out of 36, bDisplayUSA true
    /// means the USA side loses influence, and infLost is how much, capped at that side's current
    /// influence.
    /// </summary>
    public struct ProbRes
    {
        public int  chances;
        public bool bDisplayUSA;
        public int  infLost;
    }

    public override void ActivatePopup()
    {
        gameObject.SetActive(true);
    }

    public override void DismissPopup()
    {
        HidePopupButtons();
        Reset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The flags are checked in order, so if both Realignment_RollBTN_HIDE and
    /// Realignment_RollBTN_SHOW are set, the later show check wins and the roll button ends up
    /// visible. The DEFCON warning is hidden in both cases.
    /// </summary>
    public override void HandleTutorialFlags(uint tutorialFlags)
    {
        if ((tutorialFlags & (uint)EPopupTutorialFlags.Realignment_CancelBTN_HIDE) != 0)
        {
            if (null != m_ActionButton_Cancel)
            {
                m_ActionButton_Cancel.SetActive(false);
            }
        }
        if ((tutorialFlags & (uint)EPopupTutorialFlags.Realignment_RollBTN_HIDE) != 0)
        {
            if (null != m_ActionButton_Roll)
            {
                m_ActionButton_Roll.SetActive(false);
            }
            if (null != m_ActionButton_DefconWarning)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
        if ((tutorialFlags & (uint)EPopupTutorialFlags.Realignment_CheckResultBtn_HIDE) != 0)
        {
            if (null != m_ActionButton_Check)
            {
                m_ActionButton_Check.SetActive(false);
            }
        }
        if ((tutorialFlags & (uint)EPopupTutorialFlags.Realignment_RollBTN_SHOW) != 0)
        {
            if (null != m_ActionButton_Roll)
            {
                m_ActionButton_Roll.SetActive(true);
            }
            if (null != m_ActionButton_DefconWarning)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
    }

    public void HidePopupButtons()
    {
        if (null != m_ActionButton_Cancel)
        {
            m_ActionButton_Cancel.SetActive(false);
        }
        if (null != m_ActionButton_Roll)
        {
            m_ActionButton_Roll.SetActive(false);
        }
        if (null != m_ActionButton_Check)
        {
            m_ActionButton_Check.SetActive(false);
        }
    }
    /// <summary>
    /// In result mode only the check button stays visible. In preview mode cancel and roll are
    /// shown, and the DEFCON warning shows only when bDefconWarning is true.
    /// </summary>
    public void ShowPopupButtons(bool bIsResult, bool bDefconWarning)
    {
        if (bIsResult)
        {
            if (null != m_ActionButton_Check)
            {
                m_ActionButton_Check.SetActive(true);
            }
            if (null != m_ActionButton_Cancel)
            {
                m_ActionButton_Cancel.SetActive(false);
            }
            if (null != m_ActionButton_Roll)
            {
                m_ActionButton_Roll.SetActive(false);
            }
            if (null != m_ActionButton_DefconWarning)
            {
                m_ActionButton_DefconWarning.SetActive(false);
            }
        }
        else
        {
            if (null != m_ActionButton_Cancel)
            {
                m_ActionButton_Cancel.SetActive(true);
            }
            if (null != m_ActionButton_Roll)
            {
                m_ActionButton_Roll.SetActive(true);
            }
            if (null != m_ActionButton_DefconWarning)
            {
                m_ActionButton_DefconWarning.SetActive(bDefconWarning);
            }
            if (null != m_ActionButton_Check)
            {
                m_ActionButton_Check.SetActive(false);
            }
        }
    }
    /// <summary>
    /// If the cancel hint is currently selectable, it is chosen as a game option before the popup
    /// closes; otherwise the popup just closes.
    /// </summary>
    public override void OnActionButtonCancel()
    {
        if (GameOptions.IsSelectableHint((int)EGHint.Realign_CancelHint))
        {
            GameOptions.SelectOptionByHint((int)EGHint.Realign_CancelHint);
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }
    public override void OnActionButtonCheck()
    {
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Submits the stored country only when one was set and GameOptions still lists it as
    /// selectable, then closes the popup either way.
    /// </summary>
    public override void OnActionButtonRoll()
    {
        if (m_SelectedRealignCountry != 0)
        {
            if (GameOptions.IsSelectableInstanceID(m_SelectedRealignCountry))
            {
                GameOptions.SelectOptionByInstanceID(m_SelectedRealignCountry);
            }
        }
        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// Destroys the temporary card and country objects immediately, so nothing from the last
    /// display lingers before the next one is built. The card array itself is kept for reuse.
    /// </summary>
    public void Reset()
    {
        if (m_affectingCards != null)
        {
            for (int i = 0; i < m_affectingCards.Length; i++)
            {
                if (m_affectingCards[i] != null)
                {
                    DestroyImmediate(m_affectingCards[i]);
                    m_affectingCards[i] = null;
                }
            }
        }

        if (m_countryBefore != null)
        {
            DestroyImmediate(m_countryBefore);
            m_countryBefore = null;
        }
        if (m_countryAfter != null)
        {
            DestroyImmediate(m_countryAfter);
            m_countryAfter = null;
        }

        m_SelectedRealignCountry = 0;
    }

    /// <summary>
    /// Shows one die tinted blue or red; results outside 1 to 6 leave the previous sprite and
    /// colour unchanged. An empty message hides the message object.
    /// </summary>
    public void DisplaySingle(int dieResult, bool bIsUSA, string message)
    {
        m_blueDie.SetActive(false);
        m_redDie.SetActive(false);
        m_centerDie.SetActive(true);

        // Die faces map to sprites by index, so a roll of 1 uses m_dieSprites[0] and a roll of 6
        // uses m_dieSprites[5].
        if (dieResult > 0 && dieResult < 7)
        {
            Image die = m_centerDie.GetComponent<Image>();
            die.color = bIsUSA ? m_colorBlue : m_colorRed;
            die.sprite = m_dieSprites[dieResult - 1];
        }

        if (message.Length > 0)
        {
            m_dieMessageObj.SetActive(true);
            m_dieMessage.text = (message);
        }
        else
        {
            m_dieMessageObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows both dice and hides the centre die; as in DisplaySingle, a value outside 1 to 6 keeps
    /// that die's old sprite.
    /// </summary>
    public void DisplayDouble(int dieResultUS, int dieResultUSSR)
    {
        m_blueDie.SetActive(true);
        m_redDie.SetActive(true);
        m_centerDie.SetActive(false);

        if (dieResultUS > 0 && dieResultUS < 7)
        {
            Image die = m_blueDie.GetComponent<Image>();
            die.sprite = m_dieSprites[dieResultUS - 1];
        }

        if (dieResultUSSR > 0 && dieResultUSSR < 7)
        {
            Image die = m_redDie.GetComponent<Image>();
            die.sprite = m_dieSprites[dieResultUSSR - 1];
        }
    }


    /// <summary>
    /// Builds the whole popup from the native realignment state. The result view is used when both
    /// die results are nonzero; otherwise a preview of outcome odds is shown. A player ID of -1, or
    /// zero bytes returned by the native call, leaves the display as it was.
    /// </summary>
    public void UpdateDisplay(int currentPlayerID, int countryDefIndex, TwilightStruggle ts)
    {
        if (-1 == currentPlayerID) return;

        m_SelectedRealignCountry = (UInt16)countryDefIndex;

        // Get realign data
        byte[] bytes = new byte[k_maxDataSize];
        // The buffer is pinned so the native library can write into it through a fixed address.
        // The handle is released on the early return and again at the end of the method.
        GCHandle pinnedValue = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        var ptr = pinnedValue.AddrOfPinnedObject();
        int iBytes = TwilightLib.GetGamePlayerRealignmentCountryState(currentPlayerID, countryDefIndex, ptr, k_maxDataSize);
        if (iBytes == 0)
        {
            pinnedValue.Free();
            return;
        }

        // Converts the raw bytes into the managed state struct read by every later step.
        GameData.PlayerRealignmentCountryState state = (GameData.PlayerRealignmentCountryState)Marshal.PtrToStructure(ptr, typeof(GameData.PlayerRealignmentCountryState));

        // Is there a DEFCON Decrease on the way?
        int DefconForPlayer = TwilightLib.GetPendingDefconLevel(currentPlayerID);
        // Result mode is chosen when both dice have a result. The DEFCON warning shows when the
        // pending level for this player is 1 or lower.
        ShowPopupButtons(((state.realign_die_result_ussr != 0) && (state.realign_die_result_usa != 0)), DefconForPlayer <= 1);


        // Play sound
        if ((0 == state.realign_die_result_ussr) || (0 == state.realign_die_result_usa) || (ts.m_GameWorld.GetSuperpowerFromPlayerID(state.realign_player_index) != GameWorld.m_LocalPlayerSuperpower))
        {
            // The realignment sound plays for a preview, or for a result when the realigning
            // player is not the local superpower.
            ts.m_musicHandler.PlaySoundEffect(SoundEffects.Realignment);
        }

        // Update display and title
        bool bDisplayUSA = (ts.m_GameWorld.GetSuperpowerFromPlayerID(state.realign_player_index) == EPlayer.US);
        // bDisplayUSA is true when the realigning player is the US, and it selects the colours and
        // which side's panel is active.
        Colorize(bDisplayUSA);

        if (m_USSR_Display != null)
        {
            m_USSR_Display.SetActive(!bDisplayUSA);
        }
        if (m_USA_Display != null)
        {
            m_USA_Display.SetActive(bDisplayUSA);
        }

        var ctryName = Country.GetCountryDisplayName(countryDefIndex).ToUpper();
        var spacerChar = " ";
        var len = ctryName.Length;
        // Inserts a space after each character; for example "IRAN" becomes "I R A N ", with a
        // trailing space.
        for (int i = 0; i < len; ++i)
        {
            ctryName = ctryName.Insert((2 * i) + 1, spacerChar);
        }
        m_titleText.text = "R E A L I G N M E N T  I N  " + ctryName;

        TwilightCardManager cardManager = ts.gameObject.GetComponent<TwilightCardManager>();

        if (m_countryBefore != null)
        {
            DestroyImmediate(m_countryBefore);
        }
        // Any previous copy is destroyed first. The new temporary country shows the influence
        // before the roll and sits at the centre locator.
        m_countryBefore = Country.CreateTemporaryCountry(countryDefIndex);
        if (m_countryBefore != null)
        {
            Country countryBefore = m_countryBefore.GetComponent<Country>();
            if (countryBefore != null)
            {
                countryBefore.SetInfluence(
                    state.realign_country_before_influence_ussr,
                    state.realign_country_before_influence_usa);
            }
            m_countryBefore.transform.SetParent(m_centerCountryLocator.transform, false);
            m_countryBefore.transform.localPosition = Vector3.zero;
        }

        // Flags
        string cname;
        // Assumes a TempCountryManager object exists at the scene root; it supplies flag sprites
        // by display name.
        TempCountryManager tm = GameObject.Find("/TempCountryManager").GetComponent<TempCountryManager>();
        // Six slots per side. A zero entry hides that flag slot; any other value is a country
        // index whose flag and tooltip name are shown.
        for (int i = 0; i < 6; i++)
        {
            if (state.realign_adjacent_control_usa[i] == 0)
            {
                m_USAflags[i].flagImage.gameObject.SetActive(false);
            }
            else
            {
                m_USAflags[i].flagImage.gameObject.SetActive(true);

                cname = Country.GetCountryDisplayName(state.realign_adjacent_control_usa[i]);
                m_USAflags[i].flagImage.sprite = tm.GetFlag(cname);

                m_USAflags[i].tooltip.m_tooltipText = cname;
            }

            if (state.realign_adjacent_control_ussr[i] == 0)
            {
                m_USSRflags[i].flagImage.gameObject.SetActive(false);
            }
            else
            {
                m_USSRflags[i].flagImage.gameObject.SetActive(true);

                cname = Country.GetCountryDisplayName(state.realign_adjacent_control_ussr[i]);
                m_USSRflags[i].flagImage.sprite = tm.GetFlag(cname);

                m_USSRflags[i].tooltip.m_tooltipText = cname;
            }
        }

        // Add ups
        int fUSA = state.realign_die_roll_adjust_usa + state.realign_die_roll_bonus_usa;
        int fUSSR = state.realign_die_roll_adjust_ussr + state.realign_die_roll_bonus_ussr;

        // Each side's modifier is its adjustment plus its bonus. Non-negative totals get an
        // explicit plus sign, so 0 shows as "+0" and -1 shows as "-1".
        m_leftText.text = (fUSA >= 0 ? "+" : string.Empty) + fUSA;
        m_rightText.text = (fUSSR >= 0 ? "+" : string.Empty) + fUSSR;

        // Card events
        int iCardEvent = 0;
        // iCardEvent is declared outside both loops, so the trailing loop below hides only the
        // locators not used by an adjustment entry.
        if (state.realign_die_roll_adjust_count > 0)
        {
            if (m_affectingCards == null)
            {
                // The array is created once, sized to the locator count, and reused by later
                // calls.
                m_affectingCards = new GameObject[m_affectingCardLocators.Length];
            }

            for (; iCardEvent < state.realign_die_roll_adjust_count; iCardEvent++)
            {
                // Each entry packs the card ID in the low 16 bits and the player in the high 16
                // bits; 0x00020015 gives card 21 and player 2.
                int iCardID  = (state.realign_die_roll_adjust_id[iCardEvent] & 0x0000FFFF);
                int iPlayer  = (state.realign_die_roll_adjust_id[iCardEvent] >> 16) & 0x0000FFFF;
                // Only IDs at or above the document card range get a card object. Other entries
                // hide their locator, and any object created earlier for that slot stays in place.
                if (iCardID >= TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE)
                {
                    if (m_affectingCards[iCardEvent] != null)
                    {
                        DestroyImmediate(m_affectingCards[iCardEvent]);
                    }

                    GameObject obj = cardManager.CreateTemporaryCard(iCardID);
                    if (obj != null)
                    {
                        // Player 0 leaves the card's default background; any other player tints
                        // the icon to that superpower.
                        if (iPlayer != 0)
                        {
                            TwilightCard card = obj.GetComponent<TwilightCard>();
                            if (card != null)
                            {
                                EPlayer player = ts.m_GameWorld.GetSuperpowerFromPlayerID(iPlayer);
                                cardManager.SetCardIconBackground(card, player);
                            }
                        }

                        m_affectingCardLocators[iCardEvent].PlaceAnimateObject(obj.GetComponent<AnimateObject>());
                        obj.SetActive(true);
                        m_affectingCardLocators[iCardEvent].gameObject.SetActive(true);
                    }
                    m_affectingCards[iCardEvent] = obj;
                }
                else
                {
                    m_affectingCardLocators[iCardEvent].gameObject.SetActive(false);
                }
            }
        }

        for (; iCardEvent < m_affectingCardLocators.Length; iCardEvent++)
        {
            m_affectingCardLocators[iCardEvent].gameObject.SetActive(false);
        }

        // Got we got a result/preview state?
        if (0 != state.realign_die_result_ussr && 0 != state.realign_die_result_usa)
        {
            // Result view: the preview panel is replaced by the dice, the after-country and the
            // outcome message.
            m_rightSidePreview.SetActive(false);
            m_rightSideResult.SetActive(true);

            // A positive value means the USA total is higher and the USSR loses influence; zero or
            // negative means the USA loses. Example: USA modifier +1 with die 5, USSR modifier 0
            // with die 3 gives 6 - 3 = 3, so the USSR loses.
            int infLoss = fUSA + state.realign_die_result_usa - (fUSSR + state.realign_die_result_ussr);
            bool bUSSRLoses = infLoss > 0;

            // Display country
            if (m_countryAfter != null)
            {
                DestroyImmediate(m_countryAfter);
            }
            m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
            if (m_countryAfter != null)
            {
                m_countryAfter.transform.SetParent(m_rightCountryLocator.transform, false);
                m_countryAfter.transform.localPosition = Vector3.zero;
                Country country = m_countryAfter.GetComponent<Country>();

                // The after-country drops the loser's influence but never below 0. The reported
                // loss is capped at what the loser had, so a margin of 3 against 2 USSR influence
                // reads "USSR LOSES 2".
                int infDiff = Mathf.Abs(infLoss);
                if (bUSSRLoses)
                {
                    if (country != null)
                    {
                        country.SetInfluence(Math.Max(0, state.realign_country_before_influence_ussr - infDiff),
                            state.realign_country_before_influence_usa);
                    }
                    // Update text
                    infLoss = Math.Min(state.realign_country_before_influence_ussr, infDiff);
                }
                else
                {
                    if (country != null)
                    {
                        country.SetInfluence(state.realign_country_before_influence_ussr,
                            Math.Max(0, state.realign_country_before_influence_usa - infDiff));
                    }
                    // Update text
                    infLoss = Math.Min(state.realign_country_before_influence_usa, infDiff);
                }
            }

            // Display dice and result
            DisplayDouble(state.realign_die_result_usa, state.realign_die_result_ussr);
            // Message
            if (m_dieMessageObj != null)
            {
                m_dieMessageObj.SetActive(true);
            }

            if (m_dieMessage != null)
            {
                if (infLoss != 0)
                {
                    // The favourable sound plays when the realigning side is the winner: a USA
                    // realign where the USSR loses, or a USSR realign where the USA loses.
                    ts.m_musicHandler.PlaySoundEffect(((bDisplayUSA == bUSSRLoses)
                        ? SoundEffects.DieRollFavorableResult
                        : SoundEffects.DieRollUnfavorableResult));
                    m_dieMessage.text = (bUSSRLoses ? "USSR LOSES " : "USA LOSES ") + infLoss;
                }
                else
                {
                    // A tie gives infLoss 0, so the message reads "NO CHANGE" with the failure
                    // sound.
                    ts.m_musicHandler.PlaySoundEffect(SoundEffects.DieRollFailure);
                    m_dieMessage.text = ("NO CHANGE");
                }
            }
        }
        else
        {
            // Preview view: lists the chance of each influence outcome instead of dice.
            m_rightSidePreview.SetActive(true);
            m_rightSideResult.SetActive(false);

            List<ProbRes> Probabilities = new List<ProbRes>();

            // Calculate result probabilities
            for (int diceRoll = -5; diceRoll <= 5; diceRoll++)
            {
                // diceRoll is the USA die minus the USSR die over every pair of two six-sided
                // dice, and only the winning margin is added to that side's total. For example,
                // diceRoll -2 adds 2 to the USSR total.
                int fUSAadd = fUSA + (diceRoll > 0 ? diceRoll : 0);
                int fUSSRadd = fUSSR + (diceRoll < 0 ? Mathf.Abs(diceRoll) : 0);

                bool bResultUSA;
                int diff;
                // The higher total takes influence from the other side, capped at that side's
                // before value. A tie falls into the else branch as a USA loss of 0.
                if (fUSAadd > fUSSRadd)
                {
                    diff = fUSAadd - fUSSRadd;
                    if (diff > state.realign_country_before_influence_ussr)
                    {
                        diff = state.realign_country_before_influence_ussr;
                    }
                    bResultUSA = false;
                }
                else
                {
                    diff = fUSSRadd - fUSAadd;
                    if (diff > state.realign_country_before_influence_usa)
                    {
                        diff = state.realign_country_before_influence_usa;
                    }
                    bResultUSA = true;
                }

                // Search for similar inf gain/loss
                int find = Probabilities.FindIndex(delegate (ProbRes test)
                {
                    // All zero-loss outcomes merge into one entry whatever the side. Nonzero
                    // outcomes merge only when both the side and the amount match.
                    return ((test.infLost == diff && diff == 0) || (test.bDisplayUSA == bResultUSA && test.infLost == diff));
                });
                // If nothing is close, just add it
                if (find == -1)
                {
                    ProbRes newProbRes;
                    newProbRes.bDisplayUSA = bResultUSA;
                    newProbRes.infLost = diff;
                    // A margin d occurs in 6 - |d| of the 36 die pairs, so d = 0 has 6 ways and d
                    // = ±5 has 1 way; the 11 weights add up to 36.
                    newProbRes.chances = 6 - Mathf.Abs(diceRoll);

                    Probabilities.Add(newProbRes);
                }
                else
                {
                    ProbRes temp = Probabilities[find];
                    temp.chances += 6 - Mathf.Abs(diceRoll);
                    Probabilities[find] = temp;
                }
            }

            // Most likely outcomes come first; equal chances may come out in any order, since
            // List.Sort is not stable.
            Probabilities.Sort(SortProbabilities);

            // Display data
            for (int i = 0; i < m_rolls.GetLength(0); i++)
            {
                // Slots beyond the number of distinct outcomes are hidden.
                if (i >= Probabilities.Count || Probabilities[i].chances == 0)
                {
                    m_rolls[i].group.SetActive(false);
                }
                else
                {
                    m_rolls[i].group.SetActive(true);
                    // For example, 6 chances shows "16.7%" and 1 chance shows "2.8%".
                    float chance = Probabilities[i].chances / 36f * 100f;
                    m_rolls[i].text.text = chance.ToString("F1") + "%";

                    // Losses are passed as negative amounts to the side that loses them.
                    if (Probabilities[i].infLost == 0)
                    {
                        m_rolls[i].influenceDisplay.SetZeroInfluence();
                    }
                    else if (Probabilities[i].bDisplayUSA)
                    {
                        m_rolls[i].influenceDisplay.SetInfluenceUSA(-1 * Probabilities[i].infLost, false);
                    }
                    else //USSR
                    {
                        m_rolls[i].influenceDisplay.SetInfluenceUSSR(-1 * Probabilities[i].infLost, false);
                    }
                }
            }
        }

        // Releases the pin taken before the native call; the state struct was already copied out.
        pinnedValue.Free();
    }

    /// <summary>
    /// Comparison for a descending sort by chances.
    /// </summary>
    private static int SortProbabilities(ProbRes i1, ProbRes i2)
    {
        return i2.chances- i1.chances;
    }
}
