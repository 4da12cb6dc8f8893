/*
 * Shows a gallery of cards filtered by war period, faction and card set, with one card enlarged
 * beside the list. RebuildCardListsAsync reads the filter toggles into bit masks and loads every
 * card prefab in standard or deluxe art, but only when the art style has changed. It then fills
 * the button list with the cards whose period, faction and set all match. Pressing a button puts a
 * copy of its card at m_cardLocator in the current display mode, and the history toggle swaps that
 * copy for a popup showing the card's history text. ClearCardLists runs before every rebuild so
 * that old card copies are released.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI_CardGallery : MonoBehaviour
{
    /// <summary>
    /// Values are distinct powers of two so one filter can hold several of them, and a card matches
    /// when its value ANDed with the filter is nonzero; the faction and set enums below work the
    /// same way.
    /// </summary>
    public enum CardGalleryWarPeriod
    {
        EarlyWar = 1,
        MidWar = 2,
        LateWar = 4,
        Crisis = 8,
        Statecraft = 16
    };

    public enum CardGalleryFaction
    {
        Neutral = 1,
        USSR = 2,
        USA = 4
    };

    public enum CardGallerySet
    {
        Standard = 1,
        Promo = 2,
        TurnZero = 4
    };

    /// <summary>
    /// One gallery entry set up in the Inspector; card is filled at runtime with the prefab loaded
    /// for the current art style, and the entry's position in m_cards is the index the buttons
    /// carry.
    /// </summary>
    [Serializable]
    public struct CardGalleryCard
    {
        [HideInInspector]
        public GameObject card;

        public CardGalleryWarPeriod period;
        public CardGalleryFaction faction;
        public CardGallerySet cardset;

        /// <summary>
        /// Appended to "Cards/Standard/C" or "Cards/Deluxe/D" to form the Resources path.
        /// </summary>
        public string m_cardFileName;
        public string m_cardName;

        [TextArea(3, 10)]
        public string m_history;
    }

    public CardGalleryCard[] m_cards;
    /// <summary>
    /// Fixed pool of list buttons; on each rebuild the matching cards take consecutive positions
    /// starting at 0.
    /// </summary>
    public UIP_CardGalleryButton[] m_buttons;

    // Card Display
    int m_DisplayMode = 0;
    /// <summary>
    /// True while the history popup covers the enlarged card.
    /// </summary>
    bool m_bDisplayingHistory = false;
    /// <summary>
    /// Index into m_cards of the enlarged card, or -1 when none is shown.
    /// </summary>
    int m_DisplayingCardIndex = -1;

    // Card Locator
    public GameObject m_cardLocator;
    /// <summary>
    /// Copy of a card made for the enlarged view; it is destroyed whenever another card is shown or
    /// the list is cleared.
    /// </summary>
    TwilightCard m_fullCard;

    // Card Size
    public float m_cardScale;
    /// <summary>
    /// Used instead of m_cardScale for the full card only when the Crisis toggle is on in Turn Zero
    /// mode.
    /// </summary>
    public float m_cardScaleCrisisCard;

    public GameObject m_loadingScreen;

    public GameObject m_displayButton;

    // History Popup
    public GameObject m_historyPopup;
    public Text m_historyPopupTitle;
    public Text m_historyPopupText;
    public ScrollRect m_historyScroll;

    //Filter Toggle Groups (So disable shows/hides)
    public GameObject m_ToggleGroupStandardAndPromo;   
    public GameObject m_ToggleGroupStandardAndPromo_Factions;
    public GameObject m_ToggleGroupTurnZero;

    // Individual Filter Toggles
    public Toggle m_ToggleCardDisplay;
    public Toggle m_ToggleDeluxeCardDisplay;
    public Toggle m_TogglePromoCardDisplay;
    public Toggle m_ToggleTurnZeroDisplay;
    public Toggle m_ToggleHistoryDisplay;
    public GameObject m_ToggleHistoryDisplayShadow;

    public Toggle m_ToggleEarlyWar;
    public Toggle m_ToggleMidWar;
    public Toggle m_ToggleLateWar;
    public Toggle m_ToggleTZ_Crisis;
    public Toggle m_ToggleTZ_Statecraft;

    public Toggle m_ToggleUSSR;
    public Toggle m_ToggleUSA;
    public Toggle m_ToggleNeutral;

    // Windows
    public AutoType m_lowerText;

    public AudioSource m_rebuildAudio;

    // For loading.
    int m_loadedSet = -1;

    /// <summary>
    /// Set during OnEnterMenu so the rebuild it starts plays no sound.
    /// </summary>
    bool m_bIgnoreAudio;

    // Use this for initialization
    void Start ()
    {
        // Set inactive early to prevent Start issues with the card.
        m_historyPopup.SetActive(false);

        // Set Cards Null
        for (int i = 0; i < m_cards.GetLength(0); i++)
            m_cards[i].card = null;
    }
	
	// Update is called once per frame
	void Update ()
    {
        
    }
    #region Menu
    public void OnEnterMenu()
    {
        // Disable audio
        m_bIgnoreAudio = true;

        //Clear Cards
        m_loadingScreen.SetActive(true);
        // Clears first so nothing from the previous visit stays on screen while the rebuild
        // starts.
        ClearCardLists();

        RebuildCardLists();

        // Enable audio
        m_bIgnoreAudio = false;
    }

    /// <summary>
    /// Dropping every prefab reference and resetting m_loadedSet to -1 lets UnloadUnusedAssets free
    /// the card assets and makes the next entry load them again; bUnderPopup is not read.
    /// </summary>
    public void OnExitMenu(bool bUnderPopup)
    {
        ClearCardLists();

        // Set Cards Null
        for (int i = 0; i < m_cards.Length; i++)
            m_cards[i].card = null;

        // Reset me.
        m_loadedSet = -1;

        // Clean controlled resources
        Resources.UnloadUnusedAssets();
    }
    #endregion

    /// <summary>
    /// The sound plays before the toggles are checked, so it also plays when the rebuild then stops
    /// on a filter that is not valid.
    /// </summary>
    public void RebuildCardLists()
    {
        if (!m_bIgnoreAudio)
            m_rebuildAudio.Play();

        StartCoroutine(RebuildCardListsAsync());
    }

    IEnumerator RebuildCardListsAsync ()
    {
        Debug.Log("Rebuild Card List");

        // Init
        int setFlag = (int)CardGallerySet.Standard;
        int warFlags = 0;
        if (m_ToggleEarlyWar.isOn)
            warFlags |= (int)CardGalleryWarPeriod.EarlyWar;
        if (m_ToggleMidWar.isOn)
            warFlags |= (int)CardGalleryWarPeriod.MidWar;
        if (m_ToggleLateWar.isOn)
            warFlags |= (int)CardGalleryWarPeriod.LateWar;

        int factionFlags = 0;
        if (m_ToggleNeutral.isOn)
            factionFlags |= (int)CardGalleryFaction.Neutral;
        if (m_ToggleUSSR.isOn)
            factionFlags |= (int)CardGalleryFaction.USSR;
        if (m_ToggleUSA.isOn)
            factionFlags |= (int)CardGalleryFaction.USA;

        // Check to see if toggles are setup correctly correctly (Turn Zero mode checks its own below).
        bool bTurnZeroMode = m_ToggleTurnZeroDisplay.isOn && !m_TogglePromoCardDisplay.isOn;
        if (!bTurnZeroMode && warFlags != (int)CardGalleryWarPeriod.EarlyWar &&
            warFlags != (int)CardGalleryWarPeriod.MidWar &&
            warFlags != (int)CardGalleryWarPeriod.LateWar)
        {
            // Reached unless exactly one period is on: Early and Mid together give 3 and none
            // gives 0, and neither equals a single flag, so the rebuild stops and the current list
            // stays.
            yield break;
        }

        if (!bTurnZeroMode && factionFlags != (int)CardGalleryFaction.Neutral &&
            factionFlags != (int)CardGalleryFaction.USSR &&
            factionFlags != (int)CardGalleryFaction.USA)
        {
            // Same rule for factions: exactly one of Neutral, USSR and USA must be on.
            yield break;
        }

        if (m_ToggleCardDisplay.isOn == m_ToggleDeluxeCardDisplay.isOn)
        {
            // Exactly one of standard and deluxe art must be on; both on or both off stops here.
            yield break;
        }

        bool bShowHistory = true;

        // Promo or Turn Zero mode, disable faction and war toggles.
        if (m_TogglePromoCardDisplay.isOn && !m_ToggleTurnZeroDisplay.isOn)
        {
            // Promo mode keeps the period and faction filters read above and only changes which
            // set matches.
            m_ToggleGroupStandardAndPromo.SetActive(true);
            m_ToggleGroupStandardAndPromo_Factions.SetActive(true);
            m_ToggleGroupTurnZero.SetActive(false);

            setFlag = (int)CardGallerySet.Promo;
        }
        else if (m_ToggleTurnZeroDisplay.isOn && !m_TogglePromoCardDisplay.isOn)
        {
            // Turn Zero cards get no history toggle, and their own Crisis and Statecraft toggles
            // replace the period filter.
            bShowHistory = false;

            m_ToggleGroupStandardAndPromo.SetActive(false);
            m_ToggleGroupStandardAndPromo_Factions.SetActive(false);
            m_ToggleGroupTurnZero.SetActive(true);

            setFlag = (int)CardGallerySet.TurnZero;

            // Setup Filter.
            warFlags = 0;
            if (m_ToggleTZ_Crisis.isOn)
                warFlags |= (int)CardGalleryWarPeriod.Crisis;
            if (m_ToggleTZ_Statecraft.isOn)
                warFlags |= (int)CardGalleryWarPeriod.Statecraft;

            if (warFlags != (int)CardGalleryWarPeriod.Crisis &&
            warFlags != (int)CardGalleryWarPeriod.Statecraft)
            {
                // Again, exactly one of the two must be on.
                yield break;
            }

            // All three faction bits (value 7), so every Turn Zero card passes the faction test.
            factionFlags = (int)CardGalleryFaction.Neutral | (int)CardGalleryFaction.USSR | (int)CardGalleryFaction.USA;
        }
        else // Reset all other flags
        {
            // If promo and Turn Zero are both on or both off, the standard set is used.
            m_ToggleGroupStandardAndPromo.SetActive(true);
            m_ToggleGroupStandardAndPromo_Factions.SetActive(true);
            m_ToggleGroupTurnZero.SetActive(false);
        }
        

        // Loading
        m_loadingScreen.SetActive(true);

        //Clear Cards
        ClearCardLists();

        // Wait a little bit.
        yield return new WaitForEndOfFrame();

        // Load Cards
        if (m_TogglePromoCardDisplay.isOn && !m_ToggleTurnZeroDisplay.isOn)
            m_lowerText.SetMessage("PROMO CARDS");
        else if (m_ToggleTurnZeroDisplay.isOn && !m_TogglePromoCardDisplay.isOn)
            m_lowerText.SetMessage("TURN ZERO CARDS");
        else // Standard
        {
            // The checks above leave exactly one standard period in warFlags here, so any value
            // other than early or mid means late.
            string act = warFlags == (int)CardGalleryWarPeriod.EarlyWar ? "EARLY" :
                warFlags == (int)CardGalleryWarPeriod.MidWar ? "MID" : "LATE";
            m_lowerText.SetMessage(act + " WAR CARDS");
        }

        // Load
        if ((m_ToggleCardDisplay.isOn && m_loadedSet != 0) ||
            (m_ToggleDeluxeCardDisplay.isOn && m_loadedSet != 1))
        {
            // Set path
            string path = m_ToggleCardDisplay.isOn ? "Cards/Standard/C" : "Cards/Deluxe/D";

            // m_loadedSet is 0 for standard art, 1 for deluxe and -1 for none, so changing filters
            // within one art style skips this block and reuses the prefabs already loaded.
            for (int i = 0; i < m_cards.GetLength(0); i++)
            {
                // Load Async
                ResourceRequest request = Resources.LoadAsync<GameObject>(path + m_cards[i].m_cardFileName);
                // Each load is awaited in turn, one card per step, with the loading screen
                // covering the whole load.
                yield return request;

                // Set
                m_cards[i].card = (GameObject)request.asset; ;
            }            

            // Loaded
            m_loadedSet = m_ToggleCardDisplay.isOn ? 0 : 1;
            Debug.Log("Loaded path: " + path);
        }

        // Wait a little bit.
        yield return new WaitForEndOfFrame();

        // Counts the matching cards and so is always the next free list button.
        int index = 0;
        for (int i = 0; i < m_cards.GetLength(0); i++)
        {
            var card = m_cards[i];
            // A card is shown only when its faction, period and set each share a bit with the
            // filter; a USSR mid war standard card passes with factionFlags 2, warFlags 2 and
            // setFlag 1.
            if(((int)card.faction & factionFlags) != 0 && 
                ((int)card.period & warFlags) != 0 &&
                ((int)card.cardset & setFlag) != 0)
            {
                // Instantiate
                var c = TwilightCard.CreateFromPrefab(card.card);
                var twCard = c.GetComponent<TwilightCard>();

                // Set Card in list
                m_buttons[index].gameObject.SetActive(true);
                // SetCard stores i, the position in m_cards, which OnCardGalleryButtonPressed
                // reads back through GetIndex.
                m_buttons[index++].SetCard(twCard, i);

                // Dragging is turned off so the card cannot be dragged in the gallery.
                c.GetComponent<DragObject>().enabled = false;
            }
        }

        // With no matching cards there is no history to show, so its toggle is hidden too.
        if (index == 0)
            bShowHistory = false;

        m_ToggleHistoryDisplay.gameObject.SetActive(bShowHistory);
        m_ToggleHistoryDisplayShadow.SetActive(bShowHistory);

        // Wait a little bit.
        yield return new WaitForEndOfFrame();

        // Show this
        OnCardGalleryButtonPressed(0);

        // Clean controlled resources
        Resources.UnloadUnusedAssets();

        // Hide loading screen
        m_loadingScreen.SetActive(false);
    }

    void ClearCardLists()
    {
        // Turn off history if we are.
        if(m_bDisplayingHistory)
        {
            // Closing history before the enlarged card is destroyed sets m_bDisplayingHistory
            // false through OnHistoryButtonPressed, so the next card shown is not left hidden.
            m_ToggleHistoryDisplay.isOn = false;
            OnHistoryButtonPressed();
        }

        // Remove cards.
        for (int i = 0; i < m_buttons.GetLength(0); i++)
        {
            // Release card
            m_buttons[i].ReleaseCard();

            // Show Fade
            m_buttons[i].m_Fade.SetActive(true);

            // Set Inactive
            m_buttons[i].gameObject.SetActive(false);
        }

        // Resetting m_DisplayingCardIndex to -1 marks that no card is enlarged.
        if(m_fullCard != null)
        {
            Destroy(m_fullCard.gameObject);
            m_fullCard = null;
            m_DisplayingCardIndex = -1;
        }

        // Clean controlled resources
        Resources.UnloadUnusedAssets();
    }

    #region Button Events
    /// <summary>
    /// Does nothing when the button holds no card. Otherwise it fades every button and unfades the
    /// pressed one, replaces the enlarged copy, and loads the title and history text of the
    /// matching m_cards entry.
    /// </summary>
    public void OnCardGalleryButtonPressed(int index)
    {
        var button = m_buttons[index];
        var card = button.GetCard();
        if(card != null)
        {
            // Clear Existing Fade
            for (int i = 0; i < m_buttons.GetLength(0); i++)
            {
                m_buttons[i].m_Fade.SetActive(true);
            }
                

            // Destroy Card
            if (m_fullCard != null)
            {
                Destroy(m_fullCard.gameObject);
                m_fullCard = null;
            }

            // Hide Fade
            button.m_Fade.SetActive(false);

            // set displayed card index
            m_DisplayingCardIndex = button.GetIndex();

            // Update Title History
            m_historyPopupTitle.text = m_cards[m_DisplayingCardIndex].m_cardName;
            m_historyPopupText.text = m_cards[m_DisplayingCardIndex].m_history;
            // 1 is the top of the scroll range, so each card's history starts at its first line.
            m_historyScroll.verticalNormalizedPosition = 1.0f;


            // Instantiate
            var c = TwilightCard.CreateFromPrefab(card.gameObject);
            m_fullCard = c.GetComponent<TwilightCard>();
            c.GetComponent<DragObject>().enabled = false;

            // Set Position
            c.transform.SetParent(m_cardLocator.transform);
            // Placed at the locator's origin at unit scale; further sizing is left to
            // SetCardDisplay.
            c.transform.localPosition = Vector3.zero;
            c.transform.localScale = Vector3.one;

            // Set Card Display
            SetCardDisplay(m_fullCard);

            // Check if history is open, hide.
            if(m_bDisplayingHistory)
                m_fullCard.gameObject.SetActive(!m_bDisplayingHistory);
        }
    }

    /// <summary>
    /// Keeps the toggle, m_bDisplayingHistory, the popup and the enlarged card in step, so the
    /// popup is shown exactly when the card is hidden. With no enlarged card, the toggle is forced
    /// back off and nothing else changes.
    /// </summary>
    public void OnHistoryButtonPressed()
    {
        if (m_fullCard == null)
        {
            m_ToggleHistoryDisplay.isOn = false;
            return;
        }

        //Toggle History.
        m_bDisplayingHistory = m_ToggleHistoryDisplay.isOn;

        // open history.
        m_historyPopup.SetActive(m_bDisplayingHistory);

        //Toggle Card
        if (m_fullCard != null)
            m_fullCard.gameObject.SetActive(!m_bDisplayingHistory);
    }

    void SetCardDisplay(TwilightCard card)
    {
        // m_ToggleGroupTurnZero is active only in Turn Zero mode, so a Crisis toggle left on from
        // that mode does not change the scale anywhere else.
        float scale = m_ToggleTZ_Crisis.isOn && m_ToggleGroupTurnZero.activeSelf ? m_cardScaleCrisisCard : m_cardScale;
        card.enabled = true; // enable so we can set back to disabled for attempted fix.

        // Only full card mode uses the computed scale, and the other modes pass -1.0f; a mode
        // outside 0 to 3 falls back to full card.
        switch (m_DisplayMode)
        {
            case 0: // Full Card
                card.ShowFullCard(scale);
                break;
            case 1: // Half Card
                card.ShowHalfCard(-1.0f);
                break;
            case 2: // Double Half Card
                card.ShowDoubleHalfCard(-1.0f);
                break;
            case 3: // Icon
                card.ShowIcon(-1.0f);
                break;
            default:
                card.ShowFullCard(scale);
                break;
        }

        // Disable Scripts.
        card.enabled = false;
    }

    public void DisplayTypeButtonPressed()
    {
        // Cycles 0, 1, 2, 3 and back to 0, so mode 3 becomes 0; only the enlarged card is redrawn
        // in the new mode.
        m_DisplayMode = (m_DisplayMode + 1) % 4;

        // will update the corresponding card
        if (m_fullCard != null)
            SetCardDisplay(m_fullCard);
    }
    #endregion
}
