/*
 * Ties a lasting in-play effect, known by its own instance id, to the CardObject that caused it;
 * both are plain fields set and read through the accessors.
 */
using UnityEngine;

// A card's lasting effect in play, shown with its source card
public class CardInPlay : MonoBehaviour
{
    public CardObject m_SourceCard;

    private int m_CardInPlayInstanceID;

    public int GetCardInPlayInstanceID()
    {
        return m_CardInPlayInstanceID;
    }

    public void SetCardInPlayInstanceID(int cardInPlayInstanceID)
    {
        m_CardInPlayInstanceID = cardInPlayInstanceID;
    }

    public CardObject GetSourceCard()
    {
        return m_SourceCard;
    }

    public void SetSourceCard(CardObject card)
    {
        m_SourceCard = card;
    }

    /// <summary>
    /// Empty here; derived classes can override it.
    /// </summary>
    public virtual void UpdateSelectionState()
    {
    }
}
