/*
 * The lobby's list of UIP_GameSlots: either the active games (staging and playing games, then the
 * quick match requests) or the completed games. The list is rebuilt whenever the server reports a
 * change to the user's games; slots whose opponent's online status is needed ask for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIC_OnlineGameList : MonoBehaviour
{
	public GameObject m_gameSlotPrefab;
	public Transform m_contentContainer;	// Scroll view content container
	public ScrollRect m_scrollRect;
	public GameObject m_noGamesMessage;

	private Network m_network;
	private Action<UIP_GameSlot, UIP_GameSlot.ClickEventType> m_onClick;
	private UI_OnlineLobby m_lobby;
	private List<UIP_GameSlot> m_gameSlots = new List<UIP_GameSlot>();
	private bool m_bEnabled;
	private bool m_bCompletedList;

	public void Initialize(Network network, Action<UIP_GameSlot, UIP_GameSlot.ClickEventType> onClick, UI_OnlineLobby lobby)
	{
		Destroy();

		m_network = network;
		m_onClick = onClick;
		m_lobby = lobby;
		m_network.AddNetworkEventHandler(NetworkEventCallback);

		m_bEnabled = true;
		BuildGameList();
	}

	public void Destroy()
	{
		ClearGameList();
		if (m_network != null)
		{
			m_network.RemoveNetworkEventHandler(NetworkEventCallback);
			m_network = null;
		}
	}

	// Shows the active or the completed games from the top, or hides the list
	public void EnableGameList(bool bEnable, bool bCompletedList)
	{
		m_bEnabled = bEnable;
		m_bCompletedList = bCompletedList;

		if (bEnable && m_network != null)
		{
			BuildGameList();
		}
		else
		{
			ClearGameList();
			if (m_noGamesMessage != null)
			{
				m_noGamesMessage.SetActive(false);
			}
		}

		if (m_scrollRect != null)
		{
			m_scrollRect.verticalNormalizedPosition = 1.0f;
		}
	}

	public void RemoveGameSlotFromList(UIP_GameSlot slot)
	{
		if (m_gameSlots.Remove(slot))
		{
			Destroy(slot.gameObject);
		}
		if (m_noGamesMessage != null)
		{
			m_noGamesMessage.SetActive(m_gameSlots.Count == 0);
		}
	}

	private void BuildGameList()
	{
		ClearGameList();

		if (m_bCompletedList)
		{
			AddGameSlots(Network.GetCompletedGameList(), UIP_GameSlot.ESlotType.Active_Online);
		}
		else
		{
			AddGameSlots(Network.GetActiveGameList(), UIP_GameSlot.ESlotType.Active_Online);
			AddGameSlots(Network.GetMatchmakingGameList(), UIP_GameSlot.ESlotType.Matchmaking);
		}

		if (m_noGamesMessage != null)
		{
			m_noGamesMessage.SetActive(m_gameSlots.Count == 0);
		}

		// Opponents' online status for the slots that show it
		List<uint> userIDs = new List<uint>();
		for (int i = 0; i < m_gameSlots.Count; ++i)
		{
			if (m_gameSlots[i].NeedsOnlineStatusUpdate() && !userIDs.Contains(m_gameSlots[i].GetOnlineStatusUpdateUserId()))
			{
				userIDs.Add(m_gameSlots[i].GetOnlineStatusUpdateUserId());
			}
		}
		Network.RequestUsersOnlineStatus(userIDs.ToArray());
	}

	private void AddGameSlots(List<ShortSaveStruct> games, UIP_GameSlot.ESlotType slotType)
	{
		for (int i = 0; i < games.Count; ++i)
		{
			GameObject gameSlotObject = Instantiate(m_gameSlotPrefab);

			UIP_GameSlot gameSlot = gameSlotObject.GetComponent<UIP_GameSlot>();
			gameSlot.InitializeNetwork(m_network);
			gameSlot.SetData(games[i], slotType);
			gameSlot.SetClickListener(HandleClickOnSlot);
			gameSlot.SetSlotIndex(m_gameSlots.Count);

			gameSlotObject.transform.SetParent(m_contentContainer);
			gameSlotObject.transform.localScale = Vector3.one;
			gameSlotObject.transform.localPosition = new Vector3(gameSlotObject.transform.localPosition.x, gameSlotObject.transform.localPosition.y, 0);
			m_gameSlots.Add(gameSlot);
		}
	}

	private void ClearGameList()
	{
		for (int i = 0; i < m_gameSlots.Count; ++i)
		{
			Destroy(m_gameSlots[i].gameObject);
		}
		m_gameSlots.Clear();
	}

	private void HandleClickOnSlot(UIP_GameSlot slot, UIP_GameSlot.ClickEventType evt)
	{
		if (m_onClick != null)
		{
			m_onClick(slot, evt);
		}
	}

	private void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		if (eventType == NetworkEvent.EventType.Event_UpdatedGameList && m_bEnabled)
		{
			BuildGameList();
		}
	}
}
