/*
 * Shows crisis card results in numbered slots and lets a slot be pressed to bring up that card.
 * SetCrisisCardResult takes a 1-based slot number, a card number and a value from 1 to 6. It finds
 * the card in the static table to learn its faction, picks a base sprite from the faction and the
 * value, then fills the slot's images and text. It also stores the card number and value in the
 * slot. OnCrisisCardResultDisplayPressed reads those stored values back to fetch the card object,
 * place it at the slot's locator and show it with that result. UpdateAnimationLocators registers
 * every slot locator with the animation manager.
 */
using UnityEngine;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class CrisisCardDefinition {
    public CrisisCardDefinition(int crisisCardNumber, TwilightCardDefinition.ECardFaction crisisCardFaction) {
        m_CrisisCardNumber = crisisCardNumber;
        m_CrisisCardFaction = crisisCardFaction;
    }

    public int m_CrisisCardNumber;

    public TwilightCardDefinition.ECardFaction m_CrisisCardFaction;
}

public class CrisisCardResultPanel : MonoBehaviour {

    /// <summary>
    /// The six cards are numbered 141 to 146. The position of each entry matters, because the same
    /// index selects the icon in m_CrisisCardSprites.
    /// </summary>
    static CrisisCardDefinition[] m_CrisisCardDefinitions = {
        new CrisisCardDefinition(141, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR),
        new CrisisCardDefinition(142, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA),
        new CrisisCardDefinition(143, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA),
        new CrisisCardDefinition(144, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR),
        new CrisisCardDefinition(145, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR),
        new CrisisCardDefinition(146, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA)
    };

    /// <summary>
    /// Slots are addressed 1-based through resultIndex. A stored card number of 0 marks the slot as
    /// empty, and pressing an empty slot does nothing.
    /// </summary>
    [SerializeField]
    CrisisCardResultDisplay[] m_CrisisCardResultDisplays;

    /// <summary>
    /// Index 1 is used for a low value, index 2 for a high value and index 0 for anything in
    /// between. The thresholds depend on the card's faction.
    /// </summary>
    [SerializeField]
    Sprite[] m_CrisisCardResultBaseSprites;

    //The array of card (icon) sprites has to be in the order as defined in CrisisCardDefinition above!!!
    [SerializeField]
    Sprite[] m_CrisisCardSprites;

    public void SetCrisisCardResult(int resultIndex, int crisisCardNumber, int resultValue) {
        if (m_CrisisCardDefinitions == null || m_CrisisCardResultDisplays == null || m_CrisisCardResultBaseSprites == null) {
            return;
        }

        if (resultIndex < 1 || resultIndex > m_CrisisCardResultDisplays.Length) {
            return;
        }
        // The slot is recorded as empty before the value and card are checked. Any early return
        // below therefore leaves it unpressable.
        m_CrisisCardResultDisplays[resultIndex - 1].m_CrisisCardNumber = 0;
        m_CrisisCardResultDisplays[resultIndex - 1].m_CrisisCardResult = 0;

        // A value of 0 hides the slot's base object. Other values outside 1..6 return without
        // changing any visuals.
        if (resultValue == 0) {
            if (m_CrisisCardResultDisplays[resultIndex - 1].m_ResultBase != null) {
                m_CrisisCardResultDisplays[resultIndex - 1].m_ResultBase.SetActive(false);
            }
            return;
        }
        else if (resultValue < 1 || resultValue > 6) {
            return;
        }

        // Linear search for the card number. An unknown card leaves the index at -1, and the
        // method returns.
        int cardDefIndex = -1;
        for (int i = 0; i < m_CrisisCardDefinitions.Length; i++) {
            if (m_CrisisCardDefinitions[i].m_CrisisCardNumber == crisisCardNumber) {
                cardDefIndex = i;
                break;
            }
        }
        if (cardDefIndex == -1) {
            return;
        }
        m_CrisisCardResultDisplays[resultIndex - 1].m_CrisisCardNumber = crisisCardNumber;
        m_CrisisCardResultDisplays[resultIndex - 1].m_CrisisCardResult = resultValue;

        // For a USSR card, 1–3 gives 1, 6 gives 2, and 4–5 gives 0. For a USA card, 1 gives 1, 4–6
        // gives 2, and 2–3 gives 0. For example, USA card 143 with a value of 3 uses sprite 0.
        int baseSpriteIndex = 0;
        if (m_CrisisCardDefinitions[cardDefIndex].m_CrisisCardFaction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR)
        {
            if (resultValue <= 3)
            {
                baseSpriteIndex = 1;
            }
            else if (resultValue >= 6)
            {
                baseSpriteIndex = 2;
            }
        }
        else if (m_CrisisCardDefinitions[cardDefIndex].m_CrisisCardFaction == TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA)
        {
            if (resultValue <= 1)
            {
                baseSpriteIndex = 1;
            }
            else if (resultValue >= 4)
            {
                baseSpriteIndex = 2;
            }
        }

        // Each visual part is set only if its reference is assigned and the sprite index exists. A
        // missing piece is skipped rather than failing.
        if (m_CrisisCardResultDisplays[resultIndex - 1].m_ResultBaseImage != null &&
            m_CrisisCardResultBaseSprites != null && baseSpriteIndex < m_CrisisCardResultBaseSprites.Length) {

            m_CrisisCardResultDisplays[resultIndex - 1].m_ResultBaseImage.sprite = m_CrisisCardResultBaseSprites[baseSpriteIndex];
            m_CrisisCardResultDisplays[resultIndex - 1].m_ResultBaseImage.gameObject.SetActive(true);
        }

        if (m_CrisisCardResultDisplays[resultIndex - 1].m_CardIconImage != null &&
            m_CrisisCardSprites != null && cardDefIndex < m_CrisisCardSprites.Length) {

            m_CrisisCardResultDisplays[resultIndex - 1].m_CardIconImage.sprite = m_CrisisCardSprites[cardDefIndex];
            m_CrisisCardResultDisplays[resultIndex - 1].m_CardIconImage.gameObject.SetActive(true);
        }

        if (m_CrisisCardResultDisplays[resultIndex - 1].m_ResultValue != null) {
            m_CrisisCardResultDisplays[resultIndex - 1].m_ResultValue.text = resultValue.ToString();
            m_CrisisCardResultDisplays[resultIndex - 1].m_ResultValue.gameObject.SetActive(true);
        }

        if(m_CrisisCardResultDisplays[resultIndex - 1].m_ResultBase != null) {
            m_CrisisCardResultDisplays[resultIndex - 1].m_ResultBase.SetActive(true);
        }
    }

    /// <summary>
    /// Called with the 1-based slot number. It works only once SetCrisisCardResult has stored a
    /// card there.
    /// </summary>
    public void OnCrisisCardResultDisplayPressed(int resultIndex) {
        if (m_CrisisCardResultDisplays == null) {
            return;
        }

        if (resultIndex < 1 || resultIndex > m_CrisisCardResultDisplays.Length) {
            return;
        }

        CrisisCardResultDisplay ccrDisplay = m_CrisisCardResultDisplays[resultIndex - 1];
        if (ccrDisplay.m_CrisisCardNumber == 0) {
            return;
        }

        if (ccrDisplay.m_CrisisCardResultLocator == null) {
            return;
        }

        GameObject goTS = GameObject.Find("/TwilightStruggle");
        if (goTS == null) {
            return;
        }
        TwilightCardManager tcManager = goTS.GetComponent<TwilightCardManager>();
        if (tcManager == null) {
            return;
        }

        // Card objects are keyed by card number plus DOCUMENT_CARD_ID_RANGE. If the card is
        // already active in the hierarchy, nothing happens, so a repeated press does not place it
        // again.
        GameObject goCard = tcManager.GetCardFromInstanceID(ccrDisplay.m_CrisisCardNumber + TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE, false);
        if(goCard == null || goCard.activeInHierarchy) {
            return;
        }
        goCard.SetActive(true);


        ccrDisplay.m_CrisisCardResultLocator.PlaceAnimateObject(goCard.GetComponent<AnimateObject>(), true, true, true);

        // The stored value is passed to the card before it is magnified, so the card can show that
        // result.
        TwilightCard tCard = goCard.GetComponent<TwilightCard>();
        if(tCard != null) {
            tCard.SetActiveCrisisCardResult(m_CrisisCardResultDisplays[resultIndex - 1].m_CrisisCardResult);

            tCard.Magnify(false);
        }
    }

    /// <summary>
    /// Each slot with a locator is registered under the first key 16 and its 1-based slot number.
    /// This numbering matches the resultIndex used by the other methods.
    /// </summary>
    public void UpdateAnimationLocators(AnimationManager animation_manager) {
        if (m_CrisisCardResultDisplays == null || animation_manager == null) {
            return;
        }
        for (int i = 0; i < m_CrisisCardResultDisplays.Length; i++) {
            if (m_CrisisCardResultDisplays[i].m_CrisisCardResultLocator != null) {
                animation_manager.SetAnimationLocator(16, (i + 1), m_CrisisCardResultDisplays[i].m_CrisisCardResultLocator);
            }
        }
    }
}
