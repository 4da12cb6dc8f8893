using System.Collections.Generic;
using UnityEngine;

// Creates the card objects and keeps one per card instance id
public class CardManager : MonoBehaviour
{
    [SerializeField]
    protected AnimationManager m_AnimationManager;
    [SerializeField]
    protected DragManager m_DragManager;

    protected Dictionary<int, GameObject> m_MasterCardList = new Dictionary<int, GameObject>();

    public virtual GameObject CreateCard(int cardInstanceID, string cardName)
    {
        GameObject newCardObj = new GameObject(cardName);
        newCardObj.AddComponent<CardObject>();
        FinishCreateCard(newCardObj, cardInstanceID);
        return newCardObj;
    }

    public virtual GameObject CreateCardFromInstanceID(int instanceID)
    {
        GameObject newCardObj = CreateCard(instanceID, "Card: " + instanceID);
        if (newCardObj != null)
        {
            m_MasterCardList.Add(instanceID, newCardObj);
        }
        return newCardObj;
    }

    // a new card knows its instance id and managers; it stays hidden until it is placed
    public void FinishCreateCard(GameObject card, int cardInstanceID)
    {
        CardObject cardObject = card.GetComponent<CardObject>();
        if (cardObject != null)
        {
            cardObject.SetCardInstanceID(cardInstanceID);
            cardObject.SetupCallbacks();
        }

        AnimateObject animateObject = card.GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animateObject.SetAnimationManager(m_AnimationManager);
        }

        DragObject dragObject = card.GetComponent<DragObject>();
        if (dragObject != null)
        {
            dragObject.SetDragManager(m_DragManager);
        }

        card.SetActive(false);
    }

    public GameObject GetCardFromInstanceID(int instanceID)
    {
        return GetCardFromInstanceID(instanceID, true);
    }

    // the card of that instance id, created on first request unless bCreate is false
    public GameObject GetCardFromInstanceID(int instanceID, bool bCreate)
    {
        GameObject card;
        if (m_MasterCardList.TryGetValue(instanceID, out card))
        {
            return card;
        }
        return bCreate ? CreateCardFromInstanceID(instanceID) : null;
    }
}
