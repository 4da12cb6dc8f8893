/*
 * Shows a player's profile and lets the viewer add or remove that player as a friend.
 * DisplayPlayerProfile records the user id, checks the local friends list and requests the
 * profile. The labels are filled later, when NetworkEventCallback receives an updated-profile
 * event for that same id. A friend request shows a "Please Wait" popup for at least
 * m_minDialogDisplayTime. A reply that arrives sooner is stored and replayed by the
 * ProcessDelayTime coroutine, and the two sides share the flags below to hand it over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// class that displays a player's stats using the userID.
/// </summary>
public class UIP_ProfilePopup : UI_NetworkBase
{
    public GameObject m_addRemoveFriendButton;

    public GameObject m_messagePopup;
    public GameObject m_messagePopupCancelButton;
    public Text m_messagePopupTitle;
    public Text m_messagePopupText;
    public float m_minDialogDisplayTime;
    public Text m_confirmMessagePopup;

    public Text m_displayNameLabel;
    public Text m_ratingNumLabel;
    public Text m_winsVSNumLabel;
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

	public Avatar_UI m_avatar;

    public AutoType m_addRemoveFriendButtonText;

    private bool m_bDisplayingLocal;
    private bool m_bDisplayingFriend;

    /// <summary>
    /// Id of the profile being shown. It filters profile events, and while it is 0 the friend
    /// button does nothing.
    /// </summary>
    private uint m_requestedFriendId;
    /// <summary>
    /// Reply code held back while the minimum wait time is still running; it is valid only while
    /// m_bProcessFriendRequestReply is true.
    /// </summary>
    private int m_processFriendRequestReplyData;
    private bool m_bMinDialogDisplayTimeReached;
    private bool m_bProcessFriendRequestReply;

    private Coroutine m_delayCoroutine;

    // Used for initialization
    void Start()
    {
    }

    private void Update()
    {
    }

    // Display the player profile and query the network for the player data.
    public void DisplayPlayerProfile(uint userID)
    {
        // When offline, the popup hides itself at once and sends no request.
        if (Network.m_Network.m_bConnectedToServer == false)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // Clears the wait state left from an earlier profile so that an old stored reply is not
        // replayed for this one.
        OnExit();
        m_bMinDialogDisplayTimeReached = false;
        m_bProcessFriendRequestReply = false;

        // The friend button stays hidden until this profile's data arrives. The viewer's own
        // profile gets no friend button.
        m_bDisplayingLocal = (userID == UI_NetworkBase.m_localUserID);
        m_addRemoveFriendButton.SetActive(false);

        // Send a request to update the player info.
        Network.RequestNetworkPlayerProfile(userID);
        m_requestedFriendId = userID;

        m_bDisplayingFriend = false;

        // Check the friends list for this player.
        System.Collections.Generic.List<FriendInfo> friends = Network.GetFriendsList();
        // Friend status is decided once, from the local list, when the profile opens. The button
        // text that depends on it is set later in DisplayProfileInfo.
        for (int index = 0; index < friends.Count; ++index)
        {
            FriendInfo friend = friends[index];
            if (friend.userID == userID)
            {
                m_bDisplayingFriend = true;
                break;
            }
        }
    }

    /// <summary>
    /// Stops the wait timer so that a reply stored during the wait is not shown after the popup is
    /// left.
    /// </summary>
    public void OnExit()
    {
        if (m_delayCoroutine != null)
        {
            StopCoroutine(m_delayCoroutine);
            m_delayCoroutine = null;
        }
    }

    public bool GetIsFriend()
    {
        return m_bDisplayingFriend;
    }

    public void FriendButtonClicked()
    {
        // Both branches show a wait popup with no cancel button and start the minimum display
        // timer. The outcome popup comes from ProcessFriendRequestReply, either right away or
        // through the deferral path.
        if (m_bDisplayingFriend)
        {
            // Remove this user as a friend.
            if (m_requestedFriendId != 0)
            {
                m_messagePopupTitle.text = "Please Wait";
                m_messagePopupText.text = "Removing \"" + m_displayNameLabel.text + "\" as a friend.";
                m_messagePopup.SetActive(true);
                m_messagePopupCancelButton.SetActive(false);
                m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
                Network.RemoveFriendWithUserId(m_requestedFriendId);
            }
        }
        else
        {
            // Add this user as a friend.
            if (m_requestedFriendId != 0)
            {
                // Adding goes by the display name shown in the label, not by id. A nonzero code is
                // an immediate result and is shown at once, with no wait popup or timer.
                int resultCode = Network.AddFriendFromUsername(m_displayNameLabel.text);

                if (resultCode == 0)
                {
                    m_messagePopupTitle.text = "Please Wait";
                    m_messagePopupText.text = "Adding \"" + m_displayNameLabel.text + "\" as a friend.";
                    m_messagePopup.SetActive(true);
                    m_messagePopupCancelButton.SetActive(false);
                    m_delayCoroutine = StartCoroutine(ProcessDelayTime(m_minDialogDisplayTime));
                }
                else
                {
                    ProcessFriendRequestReply(resultCode);
                }
            }
        }
    }

    /// <summary>
    /// Turns a reply code into the result popup. It clears the pending flag first so the coroutine
    /// will not show the same reply again. Only added and removed change m_bDisplayingFriend and
    /// refresh the button and confirm texts. The error codes leave the friend state as it was, and
    /// codes not listed only clear the flag.
    /// </summary>
    private void ProcessFriendRequestReply(int eventData)
    {
        m_bProcessFriendRequestReply = false;
        switch ((EUpdateFriendReply)eventData)
        {
            case EUpdateFriendReply.E_UPDATE_FRIEND_ADDED:
                m_messagePopupTitle.text = "SUCCESS"; m_messagePopupText.text = "Successfully added \"" + m_displayNameLabel.text + "\" as a friend.";
                m_messagePopupCancelButton.SetActive(true); m_messagePopup.SetActive(true);
                m_bDisplayingFriend = true;
                m_addRemoveFriendButtonText.SetMessage(m_bDisplayingFriend ? "REMOVE FRIEND" : "ADD FRIEND");
                if (m_confirmMessagePopup != null)
                {
                    m_confirmMessagePopup.text = m_bDisplayingFriend ? "Are you sure you want to remove this friend?" : "Add this player to your friend list?";
                }
                break;
            case EUpdateFriendReply.E_UPDATE_FRIEND_REMOVED:
                m_messagePopupTitle.text = "SUCCESS"; m_messagePopupText.text = "Successfully removed friend.";
                m_messagePopupCancelButton.SetActive(true); m_messagePopup.SetActive(true);
                m_bDisplayingFriend = false;
                m_addRemoveFriendButtonText.SetMessage(m_bDisplayingFriend ? "REMOVE FRIEND" : "ADD FRIEND");
                if (m_confirmMessagePopup != null)
                {
                    m_confirmMessagePopup.text = m_bDisplayingFriend ? "Are you sure you want to remove this friend?" : "Add this player to your friend list?";
                }
                break;
            case EUpdateFriendReply.E_UPDATE_FRIEND_NOT_FOUND:
                m_messagePopupTitle.text = "ERROR"; m_messagePopupText.text = "User \"" + m_displayNameLabel.text + "\" not found.";
                m_messagePopupCancelButton.SetActive(true); m_messagePopup.SetActive(true);
                break;
            case EUpdateFriendReply.E_UPDATE_FRIEND_DUPLICATE:
                m_messagePopupTitle.text = "ERROR"; m_messagePopupText.text = "\"" + m_displayNameLabel.text + "\" is already your friend.";
                m_messagePopupCancelButton.SetActive(true); m_messagePopup.SetActive(true);
                break;
            case EUpdateFriendReply.E_UPDATE_FRIEND_FAILED:
                m_messagePopupTitle.text = "ERROR"; m_messagePopupText.text = "Adding friend\"" + m_displayNameLabel.text + "\" failed.";
                m_messagePopupCancelButton.SetActive(true); m_messagePopup.SetActive(true);
                break;
        }
    }

    private void DisplayProfileInfo(NetworkPlayerProfileInfo profileInfo)
    {
        // The button text follows m_bDisplayingFriend as it was set in DisplayPlayerProfile or by
        // a later reply.
        m_addRemoveFriendButton.SetActive(!m_bDisplayingLocal);
        m_addRemoveFriendButtonText.SetMessage(m_bDisplayingFriend ? "REMOVE FRIEND" : "ADD FRIEND");
        if (m_confirmMessagePopup != null)
        {
            m_confirmMessagePopup.text = m_bDisplayingFriend ? "Are you sure you want to remove this friend?" : "Add this player to your friend list?";
        }

        m_avatar.SetAvatar(profileInfo.userAvatar0);

        Debug.Log("Displaying user: " + profileInfo.displayName);

        // Update the labels
        m_displayNameLabel.text = profileInfo.displayName;
        // The headline rating is the standard-game rating.
        m_ratingNumLabel.text = profileInfo.userGameTypeStats_std.userRating.ToString();
        m_winsVSNumLabel.text = profileInfo.wins_vs.ToString() + "-" + profileInfo.losses_vs.ToString();

        // Standard games
        m_stdRatingNumLabel.text = profileInfo.userGameTypeStats_std.userRating.ToString();
        m_stdGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_std.completedGames.ToString();
        m_stdForfeitsNumLabel.text = profileInfo.userGameTypeStats_std.forfeits.ToString();
        // Pairs are written as wins-losses, so 12 wins and 5 losses gives "12-5".
        m_stdUSWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_us.ToString() + "-" + profileInfo.userGameTypeStats_std.losses_us.ToString();
        m_stdUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_std.wins_ussr.ToString() + "-" + profileInfo.userGameTypeStats_std.losses_ussr.ToString();
        m_stdUSLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_us.ToString();
        m_stdUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_std.losses_ussr.ToString();

        // Alt games
        m_altRatingNumLabel.text = profileInfo.userGameTypeStats_alt.userRating.ToString();
        m_altGamesCompletedNumLabel.text = profileInfo.userGameTypeStats_alt.completedGames.ToString();
        m_altForfeitsNumLabel.text = profileInfo.userGameTypeStats_alt.forfeits.ToString();
        m_altUSWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_us.ToString() + "-" + profileInfo.userGameTypeStats_alt.losses_us.ToString();
        m_altUSSRWinsNumLabel.text = profileInfo.userGameTypeStats_alt.wins_ussr.ToString() + "-" + profileInfo.userGameTypeStats_alt.losses_ussr.ToString();
        m_altUSLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_us.ToString();
        m_altUSSRLossesNumLabel.text = profileInfo.userGameTypeStats_alt.losses_ussr.ToString();
    }

    protected override void NetworkStart()
    {
    }

    // Used for cleanup
    protected override void NetworkOnDestroy()
    {
    }

    // Called whenever any network events occur, the networkevent has the
    // new state.
    protected override void NetworkEventCallback(NetworkEvent.EventType eventType, int eventData)
    {
        // The base class handling runs before this popup reacts.
        base.NetworkEventCallback(eventType, eventData);
        if (eventType == NetworkEvent.EventType.Event_UpdatedPlayerProfile)
        {
            // For profile updates, eventData carries the user id. Updates for any other player are
            // ignored, so a late reply for a profile viewed earlier does not overwrite this one.
            uint updatedFriendId = (uint)eventData;
            if (m_requestedFriendId == updatedFriendId)
            {
                NetworkPlayerProfileInfo profileInfo;
                Network.GetRemotePlayerProfileInfo((int)m_requestedFriendId, out profileInfo);
                DisplayProfileInfo(profileInfo);
            }
        }
        else if (eventType == NetworkEvent.EventType.Event_FriendRequestReply)
        {
            // For friend replies, eventData is the reply code. It is shown now only if the minimum
            // wait has already passed.
            if (m_bMinDialogDisplayTimeReached)
            {
                ProcessFriendRequestReply(eventData);
            }
            else
            {
                // Only the latest reply is kept; a second one before the wait ends replaces the
                // first.
                m_processFriendRequestReplyData = eventData;
                m_bProcessFriendRequestReply = true;
            }
        }
    }

    /// <summary>
    /// Adds up the Time.time change each frame until the total reaches totalDelayTime. For example,
    /// 1.5 seconds at 60 frames per second takes about 90 frames. A total of zero or less skips the
    /// loop and sets the flag on the first run.
    /// </summary>
    private IEnumerator ProcessDelayTime(float totalDelayTime)
    {
        float accumulatedTime = 0;
        float previousTime = Time.time;
        m_bMinDialogDisplayTimeReached = false;


        while (accumulatedTime < totalDelayTime)
        {
            accumulatedTime += Time.time - previousTime;
            previousTime = Time.time;
            yield return new WaitForEndOfFrame();
        }

        m_bMinDialogDisplayTimeReached = true;

        // Replays a reply that arrived during the wait.
        if (m_bProcessFriendRequestReply)
        {
            ProcessFriendRequestReply(m_processFriendRequestReplyData);
        }
    }
}
