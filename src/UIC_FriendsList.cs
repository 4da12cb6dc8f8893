/*
 * The list of UIP_FriendSlots on the friends screen and the create game screen. Online it shows the
 * user's friends and follows the server's friend replies; offline it shows the local profiles.
 * Online slots can be dragged onto a seat to invite that friend: the screen that takes the drop
 * sets m_bWasDragSuccessful, and the invited friend stays marked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIC_FriendsList : MonoBehaviour
{
	public GameObject m_friendSlotPrefab;
	public Transform m_contentContainer;

	// Set by the screen that accepted the slot being dragged
	public bool m_bWasDragSuccessful;

	private Network m_network;
	private Action<UIP_FriendSlot, UIP_FriendSlot.ClickEventType> m_onClick;
	private List<UIP_FriendSlot> m_slots = new List<UIP_FriendSlot>();

	public void Initialize(Network network, Action<UIP_FriendSlot, UIP_FriendSlot.ClickEventType> onClick, INotifyParentMenu parent)
	{
		Destroy();

		m_network = network;
		m_onClick = onClick;
		m_network.AddNetworkEventHandler(NetworkEventCallback);

		if (m_network.m_bConnectedToServer)
		{
			RebuildOnlineList();
		}
		else
		{
			RebuildOfflineList();
		}
	}

	public void Destroy()
	{
		ClearList();
		if (m_network != null)
		{
			m_network.RemoveNetworkEventHandler(NetworkEventCallback);
			m_network = null;
		}
	}

	public void RebuildOfflineList()
	{
		ClearList();

		ProfileManager profileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();
		for (int i = 0; i < profileManager.Count(); ++i)
		{
			UIP_FriendSlot slot = CreateSlot();
			slot.SetOfflineProfile(profileManager.Get(i));

			UI_DragSource dragSource = slot.GetComponent<UI_DragSource>();
			if (dragSource != null)
			{
				dragSource.enabled = false;
			}
		}
	}

	public void Remove(uint userID)
	{
		for (int i = 0; i < m_slots.Count; ++i)
		{
			if (m_slots[i].GetUserID() == userID)
			{
				Destroy(m_slots[i].gameObject);
				m_slots.RemoveAt(i);
				return;
			}
		}
	}

	public UIP_FriendSlot GetFriendSlotByDisplayName(string displayName)
	{
		UIP_FriendSlot slot = FindSlot(displayName);
		if (slot == null && m_network != null && m_network.m_bConnectedToServer)
		{
			// A friend added just now may not be listed yet
			RebuildOnlineList();
			slot = FindSlot(displayName);
		}
		return slot;
	}

	private UIP_FriendSlot FindSlot(string displayName)
	{
		for (int i = 0; i < m_slots.Count; ++i)
		{
			// The server matches user names without case
			if (string.Equals(m_slots[i].GetDisplayName(), displayName, StringComparison.OrdinalIgnoreCase))
			{
				return m_slots[i];
			}
		}
		return null;
	}

	private void RebuildOnlineList()
	{
		ClearList();

		List<FriendInfo> friends = Network.GetFriendsList();
		for (int i = 0; i < friends.Count; ++i)
		{
			UIP_FriendSlot slot = CreateSlot();
			slot.SetFriendInfo(friends[i]);

			UI_DragSource dragSource = slot.GetComponent<UI_DragSource>();
			if (dragSource != null)
			{
				dragSource.enabled = true;
				dragSource.SetDragListeners(HandleBeginDrag, HandleEndDrag);
			}
		}
	}

	private UIP_FriendSlot CreateSlot()
	{
		GameObject slotObject = Instantiate(m_friendSlotPrefab);
		slotObject.transform.SetParent(m_contentContainer);
		slotObject.transform.localScale = Vector3.one;
		slotObject.transform.localPosition = new Vector3(slotObject.transform.localPosition.x, slotObject.transform.localPosition.y, 0);

		UIP_FriendSlot slot = slotObject.GetComponent<UIP_FriendSlot>();
		slot.SetClickListener(HandleClickOnSlot);
		m_slots.Add(slot);
		return slot;
	}

	private void ClearList()
	{
		for (int i = 0; i < m_slots.Count; ++i)
		{
			Destroy(m_slots[i].gameObject);
		}
		m_slots.Clear();
	}

	private void HandleClickOnSlot(UIP_FriendSlot slot, UIP_FriendSlot.ClickEventType evt)
	{
		if (m_onClick != null)
		{
			m_onClick(slot, evt);
		}
	}

	private void HandleBeginDrag(UI_DragSource source)
	{
		m_bWasDragSuccessful = false;
	}

	private void HandleEndDrag(UI_DragSource source)
	{
		if (m_bWasDragSuccessful)
		{
			UIP_FriendSlot invited = source.GetComponent<UIP_FriendSlot>();
			for (int i = 0; i < m_slots.Count; ++i)
			{
				m_slots[i].TurnOnSelectedMode(m_slots[i] == invited);
			}
		}
	}

	private void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		if (eventType == NetworkEvent.EventType.Event_FriendRequestReply && m_network.m_bConnectedToServer)
		{
			RebuildOnlineList();
		}
	}
}
