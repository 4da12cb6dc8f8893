using UnityEngine;

// A card on the board: it is moved by animations and dragged by the player
[RequireComponent(typeof(AnimateObject), typeof(DragObject))]
public class CardObject : MonoBehaviour
{
    private int m_CardInstanceID;

    public int GetCardInstanceID()
    {
        return m_CardInstanceID;
    }

    public void SetCardInstanceID(int cardInstanceID)
    {
        m_CardInstanceID = cardInstanceID;
    }

    // hooks the card to its AnimateObject and DragObject once it is created
    public virtual void SetupCallbacks()
    {
    }
}
