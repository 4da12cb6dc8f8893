/*
 * One button of the card gallery (UI_CardGallery.m_buttons): holds a copy of a card, shown small
 * under m_cardLocator, and the index of that card in the gallery's card list. m_Fade covers the
 * button while another card is enlarged. Pressing it asks the gallery to enlarge its card.
 */
using System;
using UnityEngine;

public class UIP_CardGalleryButton : MonoBehaviour
{
	public GameObject m_Fade;
	public Transform m_cardLocator;
	public UI_CardGallery m_gallery;

	private TwilightCard m_card;
	private int m_index = -1;

	public void SetCard(TwilightCard card, int index)
	{
		ReleaseCard();

		m_card = card;
		m_index = index;

		Transform locator = (m_cardLocator != null) ? m_cardLocator : transform;
		card.transform.SetParent(locator);
		card.transform.localPosition = Vector3.zero;
		card.transform.localScale = Vector3.one;
	}

	public TwilightCard GetCard()
	{
		return m_card;
	}

	public int GetIndex()
	{
		return m_index;
	}

	public void ReleaseCard()
	{
		if (m_card != null)
		{
			Destroy(m_card.gameObject);
		}
		m_card = null;
		m_index = -1;
	}

	public void OnPressButton()
	{
		if (m_gallery != null)
		{
			m_gallery.OnCardGalleryButtonPressed(Array.IndexOf(m_gallery.m_buttons, this));
		}
	}
}
