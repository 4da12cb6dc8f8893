/*
 * Base of the online screens. Each one hears the Network's events from Awake (its own private Start
 * would hide one here) until it is destroyed, through NetworkEventCallback; NetworkStart and
 * NetworkOnDestroy mark those two points for the screen. The local user's id and profile are kept
 * here for all screens: the profile is refreshed whenever the server sends it.
 */
using System;
using UnityEngine;

public abstract class UI_NetworkBase : MonoBehaviour
{
	public static uint m_localUserID;
	public static NetworkPlayerProfileInfo m_localPlayerProfile;

	private static Action s_localPlayerProfileCallback;

	private Network m_network;

	void Awake()
	{
		m_network = Network.m_Network;
		if (m_network != null)
		{
			m_network.AddNetworkEventHandler(NetworkEventCallback);
		}
		NetworkStart();
	}

	void OnDestroy()
	{
		if (m_network != null)
		{
			m_network.RemoveNetworkEventHandler(NetworkEventCallback);
			m_network = null;
		}
		NetworkOnDestroy();
	}

	// Asks the server for the local user's profile; m_localPlayerProfile is updated and callback
	// called when it arrives (nothing happens when not logged in)
	public void RequestLocalPlayerProfile(Action callback)
	{
		m_localUserID = Network.NetworkGetLocalID();
		if (m_localUserID == 0)
		{
			// Not logged in: there is no profile to ask for
			return;
		}
		s_localPlayerProfileCallback = callback;
		Network.RequestNetworkPlayerProfile(m_localUserID);
	}

	// Logs in again with the last credentials and shows the connecting screen
	public void TryNetworkReconnect()
	{
		if (Network.Reconnect())
		{
			ScreenManager.instance.PushScene(ScreenManager.SceneNameRefs.ConnectingScreen, "Reconnect");
		}
		else
		{
			Debug.LogWarning("UI_NetworkBase: not logged in, cannot reconnect");
		}
	}

	protected virtual void NetworkStart()
	{
	}

	protected virtual void NetworkOnDestroy()
	{
	}

	protected virtual void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile && m_localUserID != 0 && (uint)eventData == m_localUserID)
		{
			Network.GetLocalPlayerProfileInfo(out m_localPlayerProfile);

			Action callback = s_localPlayerProfileCallback;
			s_localPlayerProfileCallback = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
