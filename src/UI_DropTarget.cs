/*
 * A place a UI_DragSource can be dropped on (a seat of the create game screen). The drop is passed
 * to m_onDrop, set to the screen's handler, e.g. UI_OnlineCreateGame.FriendInviteDropped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_DropTarget : MonoBehaviour, IDropHandler
{
	public Action<UI_DragSource, UI_DropTarget> m_onDrop;

	public void OnDrop(PointerEventData eventData)
	{
		if (eventData.pointerDrag == null)
		{
			return;
		}
		UI_DragSource source = eventData.pointerDrag.GetComponent<UI_DragSource>();
		if (source != null && source.enabled && source.IsDragging() && m_onDrop != null)
		{
			m_onDrop(source, this);
		}
	}
}
