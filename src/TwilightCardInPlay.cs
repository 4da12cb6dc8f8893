/*
 * Tracks a card in play: its owner player index, a duration and a duplicate-free list of ability
 * instance IDs. UpdateSelectionState scans that list against GameOptions and turns the source
 * card's glow icon on or off to match.
 */
using System.Collections.Generic;

public class TwilightCardInPlay : CardInPlay
{
    private int m_OwnerPlayerIndex = 0;
    private int m_Duration = 0;
    private List<int> m_AbilityInstanceList = null;

    // Methods...

    public TwilightCardInPlay() { }

    public int GetOwnerPlayerIndex()
    {
        return m_OwnerPlayerIndex;
    }
    public void SetOwnerPlayerIndex(int ownerPlayerIndex)
    {
        m_OwnerPlayerIndex = ownerPlayerIndex;
    }

    public int GetDuration()
    {
        return m_Duration;
    }
    public void SetDuration(int duration)
    {
        m_Duration = duration;
    }

    /// <summary>
    /// The list is created on the first add, so null means no abilities, and IsAbilityInstance
    /// reads null as empty. An ID that is already present is ignored, so each ID is stored once.
    /// </summary>
    public void AddAbilityInstance(int abilityInstanceID)
    {
        if (m_AbilityInstanceList == null)
        {
            m_AbilityInstanceList = new List<int>();
        }
        if (!m_AbilityInstanceList.Contains(abilityInstanceID))
        {
            m_AbilityInstanceList.Add(abilityInstanceID);
        }
    }
    public bool IsAbilityInstance(int abilityInstanceID)
    {
        return m_AbilityInstanceList != null && m_AbilityInstanceList.Contains(abilityInstanceID);
    }

    /// <summary>
    /// The glow turns on when at least one ability ID is selectable. It turns off when the list is
    /// null or nothing matches. Nothing changes when the source card is not a TwilightCard.
    /// </summary>
    public override void UpdateSelectionState()
    {
        bool haveAbilityInSelectionList = false;
        if (m_AbilityInstanceList != null)
        {
            foreach (int instanceID in m_AbilityInstanceList)
            {
                // The cast keeps only the low 16 bits, so for example 65537 is checked as 1.
                if (GameOptions.IsSelectableInstanceID((ushort)instanceID))
                {
                    haveAbilityInSelectionList = true;
                    break;
                }
            }
        }

        TwilightCard twilightCard = m_SourceCard as TwilightCard;
        if (twilightCard != null)
        {
            twilightCard.SetGlowIcon(haveAbilityInSelectionList);
        }
    }
}
