/*
 * Extends the animation locator with card presentation settings set in the Unity inspector:
 * whether its cards are hidden, whether the local player may still see them, drag interception,
 * drag type, display state and scale. The getters only expose these values, while
 * SetVisibleToLocalPlayer changes visibility and pushes the resulting face-or-back choice to every
 * TwilightCard beneath the locator.
 */
using UnityEngine;

public class TwilightAnimationLocator : AnimationLocator
{
	[SerializeField] bool m_bHidden;
	[SerializeField] bool m_bVisibleToLocalPlayer;
	[SerializeField] bool m_bInterceptHorizontalCardDrag;
	[SerializeField] ETwilightCardDragType m_CardDragType;

	[SerializeField] ETwilightCardDisplayState m_CardDisplayState = ETwilightCardDisplayState.DISPLAY_HALF;
	[SerializeField] float m_CardDisplayScale = 1f;

	/******************************************************************************/
	// IsHiddenToLocalPlayer
	public bool IsHiddenToLocalPlayer()
	{
		// Cards count as hidden only when the locator is hidden and not revealed; hidden true with
		// visible false gives true, and any other pair gives false.
		return m_bHidden && !m_bVisibleToLocalPlayer;
	}

	/******************************************************************************/
	// InterceptHorizontalCardDrag
	public bool InterceptHorizontalCardDrag()
	{
		return m_bInterceptHorizontalCardDrag;
	}

	/******************************************************************************/
	// GetCardDisplayState
	public ETwilightCardDisplayState GetCardDisplayState()
	{
		return m_CardDisplayState;
	}

	/******************************************************************************/
	// GetCardDisplayScale
	public float GetCardDisplayScale()
	{
		return m_CardDisplayScale;
	}

	/******************************************************************************/
	// GetCardDragType
	public ETwilightCardDragType GetCardDragType()
	{
		return m_CardDragType;
	}

	/******************************************************************************/
	// SetVisibleToLocalPlayer
	// This makes the locator and it's children block interactions based off card held states
	public void SetVisibleToLocalPlayer(bool bVisible)
	{
		// Returning on an unchanged value skips the child search.
		if (m_bVisibleToLocalPlayer == bVisible)
		{
			return;
		}

		m_bVisibleToLocalPlayer = bVisible;

		// Read after the assignment so it reflects the new value.
		bool bDisplayCardBack = IsHiddenToLocalPlayer();

		// Find and update card visibility
		TwilightCard[] cardChildrenArray = GetComponentsInChildren<TwilightCard>();

		foreach (TwilightCard card in cardChildrenArray)
		{
			card.DisplayCardBack(bDisplayCardBack);
		}
	}
}
