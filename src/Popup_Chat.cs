/*
 * The chat panel: the lobby's (channel 0, all chat) and a game's (channel = game id). UpdateDisplay
 * shows the channel's latest messages, the local user's in m_localChatColor and the others' in
 * m_otherChatColor1 / m_otherChatColor2 by turns, and marks them read. OnSendPressed posts the input
 * line. New messages arrive through Event_ChatMessageReceived while the panel is shown.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using GameData;

public class Popup_Chat : MonoBehaviour
{
	public Text m_chatText;
	public InputField m_chatInput;
	public ScrollRect m_scrollRect;

	public Color m_localChatColor = Color.white;
	public Color m_otherChatColor1 = Color.white;
	public Color m_otherChatColor2 = Color.white;

	// Colours of each side, for Recolor
	public Color m_USSRChatColor = Color.red;
	public Color m_USAChatColor = Color.blue;

	private const int k_maxMessagesShown = 64;
	private const int k_messagesPerRequest = 32;

	/// <summary>
	/// Channel of the last UpdateDisplay, reused by OnSendPressed and the network callback; 0 is
	/// the lobby.
	/// </summary>
	private uint m_channelID;
	private string m_localUsername = string.Empty;
	/// <summary>
	/// RRGGBB hex strings for the rich-text colour tags, null until SetColorStrings first runs.
	/// </summary>
	private string m_localColorString;
	private string m_otherColorString1;
	private string m_otherColorString2;
	/// <summary>
	/// Kept so OnDisable removes the handler from the same Network instance it was added to.
	/// </summary>
	private Network m_network;

	void OnEnable()
	{
		m_network = Network.m_Network;
		if (m_network != null)
		{
			m_network.AddNetworkEventHandler(NetworkEventCallback);
		}
	}

	void OnDisable()
	{
		if (m_network != null)
		{
			m_network.RemoveNetworkEventHandler(NetworkEventCallback);
			m_network = null;
		}
	}

	public void SetLocalUsername(string name)
	{
		m_localUsername = name;
	}

	// Colours for the local player's side (USA or USSR) against the opponent's
	public void Recolor(bool bIsUSA)
	{
		m_localChatColor = bIsUSA ? m_USAChatColor : m_USSRChatColor;
		// Both opponent colours become the same, so the alternation between them shows nothing in
		// a game.
		m_otherChatColor1 = m_otherChatColor2 = bIsUSA ? m_USSRChatColor : m_USAChatColor;
		ResetColorStrings();
	}

	public void ResetColorStrings()
	{
		SetColorStrings();
		// Redraws only when text is already shown, so recolouring never fetches a channel before
		// one has been displayed.
		if (m_chatText != null && !string.IsNullOrEmpty(m_chatText.text))
		{
			UpdateDisplay(m_channelID);
		}
	}

	public void UpdateDisplay(uint channelID)
	{
		m_channelID = channelID;
		if (m_localColorString == null)
		{
			SetColorStrings();
		}

		uint count = TwilightLib.NetworkGetChatChannelMessageCount(channelID);
		uint first = (count > k_maxMessagesShown) ? count - k_maxMessagesShown : 0;

		StringBuilder text = new StringBuilder();
		string lastSender = null;
		bool bOtherColor1 = true;
		uint lastIndex = 0;
		bool bAnyMessage = false;

		// Buffer sized to the marshalled list and pinned so native code can write into it; it is
		// freed only after every batch has been read.
		int listSize = Marshal.SizeOf(typeof(ChatChannelMessageList));
		byte[] data = new byte[listSize];
		GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
		IntPtr pData = handle.AddrOfPinnedObject();
		while (first < count)
		{
			uint received = TwilightLib.NetworkGetChatChannelMessageList(channelID, first, k_messagesPerRequest, pData, listSize);
			if (received == 0)
			{
				// A request that returns nothing ends the loop, which otherwise would never
				// advance.
				break;
			}
			ChatChannelMessageList list = (ChatChannelMessageList)Marshal.PtrToStructure(pData, typeof(ChatChannelMessageList));
			// Also bounded by the struct's array length, in case more is reported received than it
			// can hold.
			for (int i = 0; i < received && i < list.entries.Length; ++i)
			{
				ChatChannelMessageEntry entry = list.entries[i];
				string color;
				if (entry.chatUserDisplayName == m_localUsername)
				{
					color = m_localColorString;
				}
				else
				{
					// Each new sender takes the other colour than the one before
					if (lastSender != null && lastSender != entry.chatUserDisplayName)
					{
						// Senders A, A, B, A get colours 1, 1, 2, 1; a local message between
						// counts as a change of sender.
						bOtherColor1 = !bOtherColor1;
					}
					color = bOtherColor1 ? m_otherColorString1 : m_otherColorString2;
				}
				lastSender = entry.chatUserDisplayName;

				// Only the timestamp and name sit inside the colour tag; the message follows
				// uncoloured.
				text.Append("<color=#" + color + ">" + entry.chatTimestamp + " " + entry.chatUserDisplayName + ":</color> " + entry.chatMessage + "\n");
				lastIndex = entry.chatMessageIndex;
				bAnyMessage = true;
			}
			first += received;
		}
		handle.Free();

		m_chatText.text = text.ToString();
		if (m_scrollRect != null)
		{
			// 0 is the bottom of the scroll area, so the newest line is in view.
			m_scrollRect.verticalNormalizedPosition = 0.0f;
		}

		// All shown messages count as read
		if (bAnyMessage)
		{
			TwilightLib.NetworkSubmitChatPosition(channelID, lastIndex);
		}
	}

	public void OnSendPressed()
	{
		string message = m_chatInput.text;
		if (string.IsNullOrEmpty(message))
		{
			return;
		}
		// The length passed is in UTF-8 bytes, not characters; "é" counts as 2.
		TwilightLib.NetworkSubmitChatMessage(m_channelID, (uint)Encoding.UTF8.GetByteCount(message), message);
		m_chatInput.text = string.Empty;
		UpdateDisplay(m_channelID);
	}

	private void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
	{
		// The lobby view redraws on any chat event; a game view only when eventData is its
		// channel.
		if (eventType == NetworkEvent.EventType.Event_ChatMessageReceived && (m_channelID == 0 || (uint)eventData == m_channelID))
		{
			UpdateDisplay(m_channelID);
		}
	}

	private void SetColorStrings()
	{
		m_localColorString = ToColorString(m_localChatColor);
		m_otherColorString1 = ToColorString(m_otherChatColor1);
		m_otherColorString2 = ToColorString(m_otherChatColor2);
	}

	private static string ToColorString(Color color)
	{
		// Alpha is dropped and each channel clamped to 0..1 then scaled; (1, 0.5, 0) gives 255,
		// 127, 0, that is "FF7F00".
		return ((int)(Mathf.Clamp01(color.r) * 255)).ToString("X2") + ((int)(Mathf.Clamp01(color.g) * 255)).ToString("X2") + ((int)(Mathf.Clamp01(color.b) * 255)).ToString("X2");
	}
}
