/*
 * Drives one screen that switches between two modes depending on the server connection: online it
 * manages friends through the Network calls, offline it lists local profiles held by a
 * ProfileManager. OnEnterMenu must run first, since it fetches the ProfileManager, resets the
 * request flags and shows the objects for the current mode; OnExitMenu stops any pending wait and
 * tears the list down. Slot clicks arrive through HandleClickOnSlot, popup confirmations through
 * Notified, and server replies through NetworkEventCallback. Adding or removing a friend opens a
 * "please wait" popup whose result is shown no sooner than m_minDialogDisplayTime, coordinated by
 * shared flags between ProcessDelayTime and the event callback. Both modes write into the same set
 * of stat labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using EazyTools.SoundManager;
using TMPro;

/// <summary>
/// Implements INotifyParentMenu so child popups such as the add-friend dialog report their confirm
/// and cancel results through Notified.
/// </summary>
public class UI_FriendsList : UI_NetworkBase, INotifyParentMenu
{
	public GameObject m_confirmPopup;
	public Text m_confirmPopupText;
	public Text m_confirmPopupTitleText;

	public Text m_addFriendPopupText;
	public Text m_friendListTitleText;

	public Text m_localPlayerNameText;
	public Avatar_UI m_localPlayerAvatar;

	public GameObject m_rightSideProfile;
	public GameObject m_rightSideProfilePopup;
	public GameObject m_nonGameFriend;
	public Text m_nonGameFriendText;

	public GameObject m_messagePopup;
	public GameObject m_messagePopupCancelButton;
	public Text m_messagePopupTitle;
	public Text m_messagePopupText;
	/// <summary>
	/// Minimum seconds the "please wait" popup stays up before a friend request reply replaces it;
	/// counted by ProcessDelayTime.
	/// </summary>
	public float m_minDialogDisplayTime;

	public UIC_FriendsList m_friendsList;

	public GameObject m_friendInfoDisplayRoot;
	public GameObject m_friendInfoProfileSubRoot;

	public Text m_localPlayerName;
	public Text m_localPlayerRating;
	public Text m_displayNameLabel;
	public Text m_ratingTextLabel;
	public Text m_ratingNumLabel;
	public Text m_WLDLabel;
	public Text m_inProgressNumLabel;

	public Text m_winsVSTextLabel;
	public Text m_winsVSLocalTextLabel;
	public Text m_winsVSNumLabel;
	public Text m_lossesVSTextLabel;
	public Text m_lossesVSTextLocalLabel;
	public Text m_lossesVSNumLabel;

	public Text m_stdRatingNumLabel;
	public Text m_stdGamesCompletedNumLabel;
	public Text m_stdForfeitsNumLabel;
	public Text m_stdUSWinsNumLabel;
	public Text m_stdUSSRWinsNumLabel;
	public Text m_stdUSLossesNumLabel;
	public Text m_stdUSSRLossesNumLabel;

	public Text m_altRatingNumLabel;
	public Text m_altGamesCompletedNumLabel;
	public Text m_altForfeitsNumLabel;
	public Text m_altUSWinsNumLabel;
	public Text m_altUSSRWinsNumLabel;
	public Text m_altUSLossesNumLabel;
	public Text m_altUSSRLossesNumLabel;

	public Text m_addFriendUserName;

	public UIP_ProfilePopup m_ProfilePopup;

	public GameObject[] m_OfflineOnlyObjects;
	public GameObject[] m_OnlineOnlyObjects;
	private ProfileManager m_offlineProfileManager;
	/// <summary>
	/// Index into the ProfileManager list of the offline profile being shown, and the one that save
	/// and delete act on; -1 until SetOfflineStats runs.
	/// </summary>
	private int m_selectedProfile = -1;

	/// <summary>
	/// Running ProcessDelayTime instance, kept so OnExitMenu can stop it when the menu closes
	/// mid-wait.
	/// </summary>
	private Coroutine m_delayCoroutine;
	private string m_currentFriendDisplayName;
	/// <summary>
	/// User ID of the friend currently shown; 0 means the local player's own profile is shown,
	/// which AskToRemoveFriend and RemoveFriend check before acting.
	/// </summary>
	private uint m_currentFriendDisplayedID;
	/// <summary>
	/// User ID whose full profile has been requested from the server and not yet displayed, or 0
	/// when none is pending; NetworkEventCallback matches profile updates against it.
	/// </summary>
	private uint m_requestedFriendId;
	/// <summary>
	/// Reply code held back when a friend request reply arrives before the minimum popup time has
	/// passed; m_bProcessFriendRequestReply marks that one is waiting.
	/// </summary>
	private int m_processFriendRequestReplyData;
	/// <summary>
	/// Set by ProcessDelayTime once the minimum time has elapsed; decides whether a reply is shown
	/// at once or deferred.
	/// </summary>
	private bool m_bMinDialogDisplayTimeReached;
	private bool m_bProcessFriendRequestReply;

	private void Start ()
	{
		// Hides the friend info panel until DisplayTopUserInfo reveals it for a rated player.
		if (m_friendInfoDisplayRoot != null)
		{
			m_friendInfoDisplayRoot.SetActive (false);
		}
	}
	
	public void OnEnterMenu ()
	{
		if(m_offlineProfileManager == null)
        {
			// Looked up once and cached; GameObject.Find needs an active object at the root path
			// "/ScreenManager".
			m_offlineProfileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();
		}
		
		//hide the non game friend display by default
		m_nonGameFriend.SetActive(false);

		// Header fields come from the shared static local profile; in offline mode SetOfflineStats
		// later blanks them.
		m_localPlayerName.text = UI_NetworkBase.m_localPlayerProfile.displayName;
		m_localPlayerRating.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();

		// Clears timer and reply state from any earlier visit so a stale flag cannot trigger a
		// reply popup in this one.
		m_delayCoroutine = null;
		m_bMinDialogDisplayTimeReached = false;
		m_bProcessFriendRequestReply = false;

		// Registers HandleClickOnSlot as the slot click callback and this menu as the parent.
		m_friendsList.Initialize (Network.m_Network, HandleClickOnSlot, this);
		// Shows the cached local stats immediately, then asks for a fresh copy;
		// HandleUpdatedLocalPlayerProfile redraws only if no friend has been selected in the
		// meantime.
		DisplayLocalPlayerProfile ();
		RequestLocalPlayerProfile ((HandleUpdatedLocalPlayerProfile));
		OnProfileButtonPressed();
		//initialize displaying the local player profile information
		if (m_friendInfoDisplayRoot != null)
		{
			// Hidden again here because DisplayLocalPlayerProfile has just activated it whenever
			// the local rating is nonzero.
			m_friendInfoDisplayRoot.SetActive (false);
		}

		//hide object for online mode if in offline mode, and vice versa
		if (Network.m_Network.m_bConnectedToServer == true)
		{
			for (int index = 0; index < m_OfflineOnlyObjects.Length; ++index)
			{
				m_OfflineOnlyObjects [index].SetActive (false);
			}
			for (int index = 0; index < m_OnlineOnlyObjects.Length; ++index)
			{
				m_OnlineOnlyObjects [index].SetActive (true);
			}

			// The shared add popup and list title are relabelled per mode; offline, the same popup
			// creates a profile instead of adding a friend.
			m_addFriendPopupText.text = "ADD FRIEND";
			m_friendListTitleText.text = "FRIENDS LIST";

			//local player name text
			m_localPlayerNameText.text = UI_NetworkBase.m_localPlayerProfile.displayName;
			m_localPlayerAvatar.SetAvatar (UI_NetworkBase.m_localPlayerProfile.userAvatar0);
		}
		else
		{
			for (int index = 0; index < m_OfflineOnlyObjects.Length; ++index)
			{
				m_OfflineOnlyObjects [index].SetActive (true);
			}
			for (int index = 0; index < m_OnlineOnlyObjects.Length; ++index)
			{
				m_OnlineOnlyObjects [index].SetActive (false);
			}

			// -1 makes SetOfflineStats pick the ProfileManager's current profile, overwriting the
			// online stats DisplayLocalPlayerProfile wrote above.
			SetOfflineStats(-1);
			m_addFriendPopupText.text = "CREATE PROFILE";
			m_friendListTitleText.text = "PROFILES LIST";
		}
	}

	/// <summary>
	/// Shows an offline profile's stats by index and records it as m_selectedProfile, which
	/// SaveOfflineProfile, AskToRemoveFriend and RemoveFriend then act on. Passing -1 resolves to
	/// the index of the ProfileManager's current profile. The two header fields are blanked at the
	/// end because offline profiles have no network name or rating to show there.
	/// </summary>
	public void SetOfflineStats(int index)
    {
		if(index == -1)
        {
			index = m_offlineProfileManager.GetIndex(m_offlineProfileManager.GetCurrentProfile());
		}
		m_selectedProfile = index;
		ProfileManager.OfflineProfileEntry mProfile = m_offlineProfileManager.Get(index);

		// The avatar comes from the profile's USSR-side avatar index.
		m_localPlayerAvatar.SetAvatar((int)mProfile.avatarIndex_USSR);
		m_localPlayerNameText.text = mProfile.name;
		m_stdGamesCompletedNumLabel.text = mProfile.completed.ToString();
		m_stdForfeitsNumLabel.text = mProfile.forfeits.ToString();
		// Win labels show wins-losses, so 5 wins and 3 losses reads "5-3"; the loss labels below
		// repeat the loss count alone.
		m_stdUSWinsNumLabel.text = mProfile.USA_wins.ToString() + "-" + mProfile.USA_losses.ToString();
		m_stdUSSRWinsNumLabel.text = mProfile.USSR_wins.ToString() + "-" + mProfile.USSR_losses.ToString();
		m_stdUSLossesNumLabel.text = mProfile.USA_losses.ToString();
		m_stdUSSRLossesNumLabel.text = mProfile.USSR_losses.ToString();

		// The _var fields feed the alt variant labels, mirroring the std block above.
		m_altGamesCompletedNumLabel.text = mProfile.completed_var.ToString();
		m_altForfeitsNumLabel.text = mProfile.forfeits_var.ToString();
		m_altUSWinsNumLabel.text = mProfile.USA_wins_var.ToString() + "-" + mProfile.USA_losses_var.ToString();
		m_altUSSRWinsNumLabel.text = mProfile.USSR_wins_var.ToString() + "-" + mProfile.USSR_losses_var.ToString();
		m_altUSLossesNumLabel.text = mProfile.USA_losses_var.ToString();
		m_altUSSRLossesNumLabel.text = mProfile.USSR_losses_var.ToString();

		//offline mode always has these
		m_localPlayerName.text = "";
		m_localPlayerRating.text = "";
	}

	public void ResetLocalProfile()
	{
	}
	
	/// <summary>
	/// Stops a pending minimum-display wait so ProcessDelayTime cannot pop up a reply after the
	/// menu has closed.
	/// </summary>
	public void OnExitMenu (bool bUnderPopup)
	{
		if (m_delayCoroutine != null)
		{
			StopCoroutine (m_delayCoroutine);
			m_delayCoroutine = null;
		}

		// Slots are released on exit; OnEnterMenu builds them again through Initialize.
		m_friendsList.Destroy ();

		if (m_friendInfoDisplayRoot != null)
		{
			m_friendInfoDisplayRoot.SetActive (false);
		}
	}

	/// <summary>
	/// Offline, makes the selected profile the ProfileManager's current one and persists it; online
	/// it does nothing.
	/// </summary>
	public void SaveOfflineProfile()
    {
		if(!Network.m_Network.m_bConnectedToServer)
        {
			var p = m_offlineProfileManager.Get(m_selectedProfile);
			Debug.Log("Setting current Profile: " + p.name);
			m_offlineProfileManager.SetCurrentProfile(m_offlineProfileManager.Get(m_selectedProfile));
			m_offlineProfileManager.Save();
		}
    }

	/// <summary>
	/// Online, nothing happens while the local profile is shown (ID 0). Offline, the confirmation
	/// opens only when more than one profile exists, so the last remaining profile cannot be
	/// deleted from here.
	/// </summary>
	public void AskToRemoveFriend ()
	{
		if (Network.m_Network.m_bConnectedToServer)
		{
			if (m_currentFriendDisplayedID != 0)
			{
				m_confirmPopupTitleText.text = "DELETE THIS FRIEND?";
				m_confirmPopupText.text = "Are you sure you want to remove \"" + m_currentFriendDisplayName + "\" as a friend?";
				m_confirmPopup.SetActive (true);
			}
		}
		else
        {
			if(m_offlineProfileManager.Count() > 1)
            {
				m_confirmPopupTitleText.text = "DELETE THIS PROFILE?";
				m_confirmPopupText.text = "Are you sure you want to delete the profile \"" + m_offlineProfileManager.Get(m_selectedProfile).name + "\"?";
				m_confirmPopup.SetActive(true);
			}
        }
	}

	/// <summary>
	/// Online, sends the removal and shows a wait popup with no cancel button; the list entry is
	/// dropped later in ProcessFriendRequestReply when the E_UPDATE_FRIEND_REMOVED reply arrives.
	/// Offline, deletes the selected profile at once, rebuilds the list and shows the first
	/// profile.
	/// </summary>
	public void RemoveFriend ()
	{
		if (Network.m_Network.m_bConnectedToServer)
		{
			if (m_currentFriendDisplayedID != 0)
			{
				m_messagePopupTitle.text = "Please Wait";
				m_messagePopupText.text = "Removing \"" + m_currentFriendDisplayName + "\" as a friend.";
				m_messagePopup.SetActive (true);
				m_messagePopupCancelButton.SetActive (false);
				// The timer starts before the request goes out so it is already running if the
				// reply comes back quickly.
				m_delayCoroutine = StartCoroutine (ProcessDelayTime (m_minDialogDisplayTime));
				Network.RemoveFriendWithUserId (m_currentFriendDisplayedID);
			}
		}
		else
        {
			m_offlineProfileManager.Delete(m_selectedProfile);
			m_friendsList.RebuildOfflineList();
			SetOfflineStats(0);
		}
	}

	/// <summary>
	/// Restores the right-side panels hidden for non-game friends; if the popup reports the user is
	/// no longer a friend, the slot is removed and the view falls back to the local player.
	/// </summary>
	public void OnProfilePopupClose ()
	{
		m_rightSideProfile.SetActive (true);
		m_rightSideProfilePopup.SetActive (true);
		m_nonGameFriend.SetActive (false);

		if (m_ProfilePopup.GetIsFriend () == false)
		{
			m_friendsList.Remove (m_currentFriendDisplayedID);
			DisplayLocalPlayerProfile();
		}
	}

    public void OnProfileButtonPressed ()
	{
	}

    public void OnFriendListButtonPressed()
    {
    }

    public void Notified (PopupNotificationType type, string childPopupName, object data = null)
	{
		switch (type)
		{
		case PopupNotificationType.PopupOpened:
			break;

		case PopupNotificationType.PopupClosedConfirm:
			// Only a confirmed popup named exactly "Add Friend" with a non-empty name does
			// anything; the name comparison is case-sensitive.
			if (childPopupName.Equals ("Add Friend") && !string.IsNullOrEmpty(m_addFriendUserName.text))
			{
				if(Network.m_Network.m_bConnectedToServer)
                {
					int requestResult = Network.AddFriendFromUsername(m_addFriendUserName.text);
					// 0 means the request went out and the answer will arrive as
					// Event_FriendRequestReply; any other result is treated as a reply code and
					// shown at once without the wait popup.
					if (requestResult == 0)
					{
						m_messagePopupTitle.text = "Please Wait";
						m_messagePopupText.text = "Adding \"" + m_addFriendUserName.text + "\" as a friend.";
						m_messagePopup.SetActive(true);
						m_messagePopupCancelButton.SetActive(false);
						m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
					}
					else
					{
						ProcessFriendRequestReply(requestResult);
					}
				}
                else
                {
					// Create fails when the name already exists; on success the last entry, index
					// Count() - 1, is selected, so with three profiles the new one is index 2.
					if (m_offlineProfileManager.Create(m_addFriendUserName.text))
					{
						m_friendsList.RebuildOfflineList();
						SetOfflineStats(m_offlineProfileManager.Count() - 1);
					}
					else
					{
						m_messagePopupTitle.text = "WARNING";
						m_messagePopupText.text = "A profile with that name already exists.";
						m_messagePopup.SetActive(true);
						m_messagePopupCancelButton.SetActive(true);
					}
				}
			}
			break;

		case PopupNotificationType.PopupClosedCancel:
			break;

		case PopupNotificationType.PopupData:
			break;
		}
	}

//protected - common over/override across all network derived classes
	protected override void NetworkStart ()
	{
		//nothing
	}
	
	protected override void NetworkOnDestroy ()
	{
		//nothing
	}
	
	/// <summary>
	/// Base handling runs first. A profile update is used only if it matches the pending
	/// m_requestedFriendId, and zeroing the ID afterwards makes later updates for the same user be
	/// ignored.
	/// </summary>
	protected override void NetworkEventCallback (NetworkEvent.EventType eventType, int eventData)
	{
		base.NetworkEventCallback (eventType, eventData);
		
//post-base network event callback specific to this derived class
		if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile)
		{
			// The event carries the user ID as an int, cast back to uint for the comparison.
			uint friendId = (uint)eventData;
			if (m_requestedFriendId == friendId)
			{
				NetworkPlayerProfileInfo profileInfo;
				Network.GetRemotePlayerProfileInfo ((int)m_requestedFriendId, out profileInfo);
				DisplayFriendProfileInfo (profileInfo);
				m_requestedFriendId = 0;
			}
		}
		else if (eventType == NetworkEvent.EventType.Event_FriendRequestReply)
		{
			//The "please wait" message dialog shows either for a minimum amount of time or until the request reply is received, whichever is longer.
			if (m_bMinDialogDisplayTimeReached == true)
			{
				//if this passes the min dialog display time then just process it now
				ProcessFriendRequestReply (eventData);
			}
			else
			{
				// The reply arrived before the minimum time, so it is stored for ProcessDelayTime
				// to handle when its timer ends.
				m_processFriendRequestReplyData = eventData;
				m_bProcessFriendRequestReply = true;
			}
		}
	}
	
	/// <summary>
	/// Sums frame-to-frame Time.time deltas until totalDelayTime is reached, so the count stalls
	/// while timeScale is 0. It then sets the reached flag and handles any reply that arrived
	/// early. With a 1.5 s minimum, a reply at 0.4 s is shown at about 1.5 s, while a reply at 2 s
	/// is shown on arrival by NetworkEventCallback.
	/// </summary>
	private IEnumerator ProcessDelayTime (float totalDelayTime)
	{
		float accumulatedTime = 0;
		float previousTime = Time.time;
		m_bMinDialogDisplayTimeReached = false;
		
		while (accumulatedTime < totalDelayTime)
		{
			accumulatedTime += (Time.time - previousTime);
			previousTime = Time.time;
			yield return new WaitForEndOfFrame ();
		}
		m_bMinDialogDisplayTimeReached = true;

		if (m_bProcessFriendRequestReply == true)
		{
			ProcessFriendRequestReply (m_processFriendRequestReplyData);
		}
	}
	
	/// <summary>
	/// Online, the friend's rating decides between the full profile popup and the notice for a
	/// friend who has never played; both paths record the slot's name and ID so removal targets it.
	/// Offline, the slot's profile is mapped back to its index and shown.
	/// </summary>
	private void HandleClickOnSlot (UIP_FriendSlot slot, UIP_FriendSlot.ClickEventType evt)
	{
		if (slot != null)
		{
			if (Network.m_Network.m_bConnectedToServer)
			{
				//if this is a game friend then a profile request may be made if not in the profile cache
				if (slot.GetFriendInfo ().userRating > 0)
				{
					m_ProfilePopup.gameObject.SetActive(true);
					m_rightSideProfile.SetActive (true);
					m_rightSideProfilePopup.SetActive (true);
					m_nonGameFriend.SetActive (false);
					m_ProfilePopup.DisplayPlayerProfile (slot.GetFriendInfo ().userID);
					m_currentFriendDisplayName = slot.GetFriendInfo ().displayName;
					m_currentFriendDisplayedID = slot.GetFriendInfo ().userID;
				}
				//the unregistered friend will not have a user rating over 0, this is how we distinguish this type
				else
				{

					// Resets the popup avatar to 0 since there is no game profile to supply one.
					if (m_ProfilePopup.m_avatar != null)
					{
						m_ProfilePopup.m_avatar.SetAvatar(0);
					}

					m_ProfilePopup.gameObject.SetActive(true);
					m_rightSideProfile.SetActive (false);
					m_rightSideProfilePopup.SetActive (false);
					m_nonGameFriend.SetActive (true);
					m_nonGameFriendText.text = "\"" + slot.GetFriendInfo ().displayName + "\" has not logged into the Twilight Struggle servers.";
					m_currentFriendDisplayName = slot.GetFriendInfo ().displayName;
					m_currentFriendDisplayedID = slot.GetFriendInfo ().userID;

				}
			}
			else
			{
				m_nonGameFriend.SetActive(false);
				var index = m_offlineProfileManager.GetIndex(slot.GetOfflineProfile());
				
				SetOfflineStats(index);
			}
		}
	}
	
	/// <summary>
	/// Does nothing if this friend is already shown. A full profile is requested only when the
	/// friend has an avatar above 0 and a nonzero rating; the result arrives as
	/// Event_UpdatedPlayerProfile and is matched through m_requestedFriendId.
	/// </summary>
	private void RequestFriendProfile (FriendInfo friendInfo)
	{
		if (m_currentFriendDisplayedID != friendInfo.userID)
		{
			m_currentFriendDisplayName = friendInfo.displayName;
			m_currentFriendDisplayedID = friendInfo.userID;
			
			if (friendInfo.userAvatar0 > 0 && friendInfo.userRating != 0)
			{
				DisplayTopUserInfo (friendInfo.displayName, friendInfo.userRating, string.Empty);
				Network.RequestNetworkPlayerProfile (friendInfo.userID);
				m_requestedFriendId = friendInfo.userID;
			}
			else
			{
				DisplayTopUserInfo (friendInfo.displayName, 0, "No user profile found.");
				m_friendInfoProfileSubRoot.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// A rating of 0 hides the rating labels; a nonzero rating shows them and also reveals the
	/// friend info panel. altString goes into m_WLDLabel, where it carries the not-found notice.
	/// </summary>
	private void DisplayTopUserInfo (string name, ushort rating, string altString)
	{
		m_displayNameLabel.text = name;
		if (rating != 0)
		{
			m_ratingTextLabel.enabled = true;
			m_ratingNumLabel.enabled = true;
			m_ratingNumLabel.text = rating.ToString ();
			if (m_friendInfoDisplayRoot != null)
			{
				m_friendInfoDisplayRoot.SetActive (true);
			}
		}
		else
		{
			m_ratingTextLabel.enabled = false;
			m_ratingNumLabel.enabled = false;
		}
		m_WLDLabel.text = altString;
	}
	
	public void HandleClickOnLocalPlayer ()
	{
		DisplayLocalPlayerProfile ();
	}
	
	/// <summary>
	/// Always refreshes the header; redraws the body only when no friend is shown or pending, so a
	/// friend's stats are not overwritten.
	/// </summary>
	private void HandleUpdatedLocalPlayerProfile ()
	{
		m_localPlayerName.text = UI_NetworkBase.m_localPlayerProfile.displayName;
		m_localPlayerRating.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
		
		if (m_currentFriendDisplayedID == 0 && m_requestedFriendId == 0)
		{
			DisplayLocalPlayerProfile ();
		}
	}
	
	/// <summary>
	/// Returns the view to the local player: clearing the friend tracking makes stale profile
	/// replies be ignored, and both variants' stats are filled from the shared local profile.
	/// </summary>
	private void DisplayLocalPlayerProfile ()
	{
		//enable stuff hidden by friend display
		m_rightSideProfile.SetActive(true);
		m_rightSideProfilePopup.SetActive(true);
		m_nonGameFriend.SetActive(false);
		
		//reset friend tracking variables
		m_currentFriendDisplayName = string.Empty;
		m_currentFriendDisplayedID = 0;
		m_requestedFriendId = 0;

		//top user info
		DisplayTopUserInfo (UI_NetworkBase.m_localPlayerProfile.displayName, UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating, string.Empty);

		//profile sub-display
		m_friendInfoProfileSubRoot.SetActive (true);

		//current games display info
		m_inProgressNumLabel.text = UI_NetworkBase.m_localPlayerProfile.inProgressGames.ToString ();
		
		//vs record shows backwards compared to how the value is stored
		m_winsVSLocalTextLabel.gameObject.SetActive (true);
		m_lossesVSTextLocalLabel.gameObject.SetActive (true);
		
		// A head-to-head record against oneself has no meaning, so the numeric vs labels are
		// hidden.
		m_winsVSTextLabel.enabled = false;
		m_winsVSNumLabel.enabled = false;
		m_lossesVSTextLabel.enabled = false;
		m_lossesVSNumLabel.enabled = false;
		
		//std game type
		m_stdRatingNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.userRating.ToString ();
		m_stdGamesCompletedNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.completedGames.ToString ();
		m_stdForfeitsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.forfeits.ToString ();
		// Same wins-losses text as offline, for example "5-3".
		m_stdUSWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.wins_us.ToString () + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_us.ToString ();
		m_stdUSSRWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.wins_ussr.ToString () + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_ussr.ToString ();
		m_stdUSLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_us.ToString ();
		m_stdUSSRLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_std.losses_ussr.ToString ();
		
		//alt game type
		m_altRatingNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.userRating.ToString ();
		m_altGamesCompletedNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.completedGames.ToString ();
		m_altForfeitsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.forfeits.ToString ();
		m_altUSWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.wins_us.ToString () + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_us.ToString ();
		m_altUSSRWinsNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.wins_ussr.ToString () + "-" + UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_ussr.ToString ();
		m_altUSLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_us.ToString ();
		m_altUSSRLossesNumLabel.text = UI_NetworkBase.m_localPlayerProfile.userGameTypeStats_alt.losses_ussr.ToString ();
	}
	
	/// <summary>
	/// Win fields here hold the win count alone, unlike the "wins-losses" text used for the local
	/// player. The name and top rating come from the DisplayTopUserInfo call in
	/// RequestFriendProfile.
	/// </summary>
	private void DisplayFriendProfileInfo (NetworkPlayerProfileInfo profileInfo)
	{
		//profile sub-display
		m_friendInfoProfileSubRoot.SetActive (true);
		
		//current games display info
		m_inProgressNumLabel.text = profileInfo.inProgressGames.ToString ();
		
		//vs record shows backwards compared to how the value is stored
		m_winsVSLocalTextLabel.gameObject.SetActive (false);
		m_lossesVSTextLocalLabel.gameObject.SetActive (false);
		
		m_winsVSTextLabel.enabled = true;
		m_winsVSNumLabel.enabled = true;
		m_lossesVSTextLabel.enabled = true;
		m_lossesVSNumLabel.enabled = true;
		
		// wins_vs and losses_vs are shown as received, under the friend-facing labels enabled
		// above.
		m_winsVSNumLabel.text = profileInfo.wins_vs.ToString ();
		m_lossesVSNumLabel.text = profileInfo.losses_vs.ToString ();
		
		//std game type
		m_stdRatingNumLabel.text = profileInfo.userGameTypeStats_std.userRating.ToString ();
		m_stdGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_std.completedGames.ToString ();
		m_stdForfeitsNumLabel.text = profileInfo.userGameTypeStats_std.forfeits.ToString ();
		m_stdUSWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_us.ToString ();
		m_stdUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_ussr.ToString ();
		m_stdUSLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_us.ToString ();
		m_stdUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_ussr.ToString ();
		
		//alt game type
		m_altRatingNumLabel.text = profileInfo.userGameTypeStats_alt.userRating.ToString ();
		m_altGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_alt.completedGames.ToString ();
		m_altForfeitsNumLabel.text = profileInfo.userGameTypeStats_alt.forfeits.ToString ();
		m_altUSWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_us.ToString ();
		m_altUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_ussr.ToString ();
		m_altUSLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_us.ToString ();
		m_altUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_ussr.ToString ();
	}
	
	/// <summary>
	/// Clears the deferred flag first so ProcessDelayTime does not handle the same reply a second
	/// time. Each case shows the cancel button, letting the user dismiss the popup.
	/// </summary>
	private void ProcessFriendRequestReply (int eventData)
	{
		m_bProcessFriendRequestReply = false;
		EUpdateFriendReply replyType = (EUpdateFriendReply)eventData;
		
		switch (replyType)
		{
		case EUpdateFriendReply.E_UPDATE_FRIEND_ADDED:
			m_messagePopupTitle.text = "SUCCESS";
			m_messagePopupText.text = "Successfully added \"" + m_addFriendUserName.text + "\" as a friend.";
			m_messagePopupCancelButton.SetActive (true);
			m_messagePopup.SetActive (true);
			// After an add, the new slot is found by display name to load the friend's profile; if
			// no slot with that name exists yet, no profile is loaded.
			UIP_FriendSlot friendSlot = m_friendsList.GetFriendSlotByDisplayName (m_addFriendUserName.text);
			if (friendSlot != null)
			{
				RequestFriendProfile (friendSlot.GetFriendInfo ());
			}
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_REMOVED:
			// Removes the ID stored when the slot was clicked before DisplayLocalPlayerProfile
			// runs, because that call zeroes the ID.
			m_friendsList.Remove (m_currentFriendDisplayedID);
			DisplayLocalPlayerProfile ();
			m_messagePopupTitle.text = "SUCCESS";
			m_messagePopupText.text = "Successfully removed friend.";
			m_messagePopupCancelButton.SetActive (true);
			m_messagePopup.SetActive (true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_NOT_FOUND:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "User \"" + m_addFriendUserName.text + "\" not found.";
			m_messagePopupCancelButton.SetActive (true);
			m_messagePopup.SetActive (true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_DUPLICATE:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "\"" + m_addFriendUserName.text + "\" is already your friend.";
			m_messagePopupCancelButton.SetActive (true);
			m_messagePopup.SetActive (true);
			break;
		case EUpdateFriendReply.E_UPDATE_FRIEND_FAILED:
			m_messagePopupTitle.text = "ERROR";
			m_messagePopupText.text = "Adding friend\"" + m_addFriendUserName.text + "\" failed.";
			m_messagePopupCancelButton.SetActive (true);
			m_messagePopup.SetActive (true);
			break;
		}
	}
}
