/*
 * One row of the friends list (UIC_FriendsList): a friend of the online user, or, offline, one of
 * the local profiles. Pressing it reports a click to the list's listener; online it can also be
 * dragged (UI_DragSource) onto a seat of the create game screen to invite that friend.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIP_FriendSlot : MonoBehaviour
{
	public enum ClickEventType
	{
		Evt_Click_Unknown,
		Evt_Click_Friend,
		Evt_Click_OfflineProfile,
	}

	public Text m_displayNameText;
	public Text m_ratingText;
	public Avatar_UI m_avatar;
	public GameObject m_selectedOverlay;

	private FriendInfo m_friendInfo;
	private ProfileManager.OfflineProfileEntry m_offlineProfile;
	private Action<UIP_FriendSlot, ClickEventType> m_callback;

	public void SetFriendInfo(FriendInfo friendInfo)
	{
		m_friendInfo = friendInfo;
		m_offlineProfile = null;

		m_displayNameText.text = friendInfo.displayName;
		// A friend who never logged into the game servers has no rating
		m_ratingText.text = (friendInfo.userRating > 0) ? friendInfo.userRating.ToString() : string.Empty;
		if (m_avatar != null)
		{
			m_avatar.SetAvatar(friendInfo.userAvatar0);
		}
		TurnOnSelectedMode(false);
	}

	public void SetOfflineProfile(ProfileManager.OfflineProfileEntry profile)
	{
		m_friendInfo = new FriendInfo();
		m_friendInfo.displayName = profile.name;
		m_offlineProfile = profile;

		m_displayNameText.text = profile.name;
		m_ratingText.text = string.Empty;
		if (m_avatar != null)
		{
			m_avatar.SetAvatar((int)profile.avatarIndex_USSR);
		}
		TurnOnSelectedMode(false);
	}

	public void SetClickListener(Action<UIP_FriendSlot, ClickEventType> cb)
	{
		m_callback = cb;
	}

	public void OnPressSlot()
	{
		ClickEventType clickEvent = (m_offlineProfile != null) ? ClickEventType.Evt_Click_OfflineProfile : ClickEventType.Evt_Click_Friend;
		if (m_callback != null)
		{
			m_callback(this, clickEvent);
		}
	}

	public void TurnOnSelectedMode(bool bSelectModeOn)
	{
		if (m_selectedOverlay != null)
		{
			m_selectedOverlay.SetActive(bSelectModeOn);
		}
	}

	public FriendInfo GetFriendInfo()
	{
		return m_friendInfo;
	}

	public ProfileManager.OfflineProfileEntry GetOfflineProfile()
	{
		return m_offlineProfile;
	}

	public string GetDisplayName()
	{
		return m_friendInfo.displayName;
	}

	public uint GetUserID()
	{
		return m_friendInfo.userID;
	}
}
