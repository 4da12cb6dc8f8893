/*
 * Lets a UI element be dragged with the pointer (a friend slot onto a seat of the create game
 * screen). It follows the pointer while dragged and goes back to its place when released; a
 * UI_DropTarget under the pointer receives it. The owner of the element hears the start and end of
 * each drag.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_DragSource : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private Action<UI_DragSource> m_onBeginDrag;
	private Action<UI_DragSource> m_onEndDrag;
	private Vector3 m_startPosition;
	private bool m_bDragging;

	public void SetDragListeners(Action<UI_DragSource> onBeginDrag, Action<UI_DragSource> onEndDrag)
	{
		m_onBeginDrag = onBeginDrag;
		m_onEndDrag = onEndDrag;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!enabled)
		{
			return;
		}
		m_bDragging = true;
		m_startPosition = transform.localPosition;
		if (m_onBeginDrag != null)
		{
			m_onBeginDrag(this);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (m_bDragging)
		{
			transform.position = new Vector3(eventData.position.x, eventData.position.y, transform.position.z);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!m_bDragging)
		{
			return;
		}
		m_bDragging = false;
		transform.localPosition = m_startPosition;
		if (m_onEndDrag != null)
		{
			m_onEndDrag(this);
		}
	}

	public bool IsDragging()
	{
		return m_bDragging;
	}
}
