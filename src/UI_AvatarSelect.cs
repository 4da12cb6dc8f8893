/*
 * Lets the player choose one avatar for the USSR side and one for the USA side, and rename an
 * offline profile. OnEnterMenu reads both avatars from the online profile when connected, or from
 * an offline profile entry otherwise, then fills a scroll list with one button per avatar. OnBack
 * writes the two choices back to that same source. The two main avatar toggles pick which side the
 * list is editing, tracked in m_bIsSelectingUSA, while m_selectedAvatar holds the avatar index
 * highlighted in the list. OnEnterMenu must run before the click handlers, because it builds the
 * list buttons they index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class UI_AvatarSelect : UI_NetworkBase
{
    public GameObject m_playerNamePopup;
    public InputField m_playerNameInput;
    public GameObject m_playerNameButton;
    
    public GameObject m_LoadingScreen;
    public Text m_playerName;
    public AvatarButton m_mainAvatarUSSR;
    public AvatarButton m_mainAvatarUSA;

    public AudioSource m_toggleAudio;

    public GameObject m_avatarSlotPrefab;
    public Transform m_contentContainer;
    public ScrollRect m_scrollView;

    public Text m_localPlayerName;
    public Text m_localPlayerRating;

    /// <summary>
    /// Shown only while connected to the server and hidden in offline mode.
    /// </summary>
    public GameObject[] m_OnlineOnlyObjects;

    // Manager
    AvatarManager m_manager;

    // Buttons
    List<AvatarButton> m_buttons;

    // Avatar Index
    int m_selectedAvatar;

    // If the toggle is set to USA
    bool m_bIsSelectingUSA;

    // for offline mode
    ProfileManager m_offlineProfileManager;

    // You can set this from outside, but if this is blank we will search the manager for the current global profile when this entering this menu.
    // so basically this will always be re-set.
    ProfileManager.OfflineProfileEntry m_currentProfile;

    // Use this for initialization
    void Start ()
    {       
        // OnEnterMenu also creates the list if it is still null, so either of the two may run
        // first.
        if (m_buttons == null)
            m_buttons = new List<AvatarButton>();
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void OnEnterMenu()
    {
        // The loading screen stays up until CreateAvatarButtons has filled the list.
        m_LoadingScreen.SetActive(true);

        // get our profile manager for offline mode
        if (m_offlineProfileManager == null)
            m_offlineProfileManager = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>();        

        // Initialize
        if(m_buttons == null)
            m_buttons = new List<AvatarButton>();
        // Like the profile manager above, this is found once on the root ScreenManager object and
        // kept for later entries.
        if (m_manager == null)
            m_manager = GameObject.Find("/ScreenManager").GetComponent<AvatarManager>();

        // Every entry starts on the USSR side, matching the toggle states set at the end of this
        // method.
        m_bIsSelectingUSA = false;

        if (Network.m_Network.m_bConnectedToServer)
        {
            // Check Default Avatars
            if (m_localPlayerProfile.userAvatar0 == 0)
                m_localPlayerProfile.userAvatar0 = 1;
            // Together with the check above, an index of 0 counts as unset: the USSR side falls
            // back to avatar 1 and the USA side to avatar 2, so the two sides start with different
            // avatars.
            if (m_localPlayerProfile.userAvatar1 == 0)
                m_localPlayerProfile.userAvatar1 = 2;

            m_playerName.text = m_localPlayerProfile.displayName;
            // The list highlights the USSR avatar first, because the USSR side is the one selected
            // on entry.
            m_selectedAvatar = m_localPlayerProfile.userAvatar0;
            m_mainAvatarUSSR.SetAvatar(m_localPlayerProfile.userAvatar0);
            m_mainAvatarUSA.SetAvatar(m_localPlayerProfile.userAvatar1);

            // Show online stuff.
            foreach (var o in m_OnlineOnlyObjects)
                o.SetActive(true);

            // The name button is hidden online, so only offline profiles can be renamed here.
            m_playerNameButton.SetActive(false);

            // Set other things.
            m_localPlayerName.text = m_localPlayerProfile.displayName;
            m_localPlayerRating.text = m_localPlayerProfile.userGameTypeStats_std.userRating.ToString();
        }
        else
        {
            // Check if Profile exists.
            if(m_currentProfile == null)
            {
                Debug.Log("No profile set in avatar select, getting current from manager.");
                // m_currentProfile is null unless SetProfile was called since the last OnBack,
                // which clears it.
                m_currentProfile = m_offlineProfileManager.GetCurrentProfile();
            }

            // Check Default Avatars
            if (m_currentProfile.avatarIndex_USSR == 0)
                m_currentProfile.avatarIndex_USSR = 1;
            if (m_currentProfile.avatarIndex_USA == 0)
                m_currentProfile.avatarIndex_USA = 2;

            // Get name and avatars
            m_playerName.text = m_currentProfile.name;
            // Offline profile indexes are unsigned and are cast to int for the buttons.
            m_selectedAvatar = (int)m_currentProfile.avatarIndex_USSR;
            m_mainAvatarUSSR.SetAvatar((int)m_currentProfile.avatarIndex_USSR);
            m_mainAvatarUSA.SetAvatar((int)m_currentProfile.avatarIndex_USA);

            // Hide online stuff.
            foreach (var o in m_OnlineOnlyObjects)
                o.SetActive(false);

            // Show name button
            m_playerNameButton.SetActive(true);
        }

        
        // These toggle states must agree with m_bIsSelectingUSA being false, or
        // OnMainAvatarPressed would read a side change that did not happen.
        m_mainAvatarUSSR.m_avatarButton.isOn = true;
        m_mainAvatarUSA.m_avatarButton.isOn = false;

        // The coroutine has no yield before its yield break, so it runs to the end inside this
        // call and the list is complete when OnEnterMenu returns.
        StartCoroutine(CreateAvatarButtons());
    }

    /// <summary>
    /// Destroys the list built on entry so the next OnEnterMenu does not add a second set;
    /// bUnderPopup is not read.
    /// </summary>
    public void OnExitMenu(bool bUnderPopup)
    {
        // Destroy buttons
        for (int i = 0; i < m_buttons.Count; i++)
            Destroy(m_buttons[i].gameObject);
        m_buttons.Clear();
    }

    /// <summary>
    /// The loop starts at 1 because avatar 0 means unset, so list position i-1 holds avatar i; with
    /// a manager Count of 5, buttons for avatars 1 to 4 go to positions 0 to 3.
    /// </summary>
    IEnumerator CreateAvatarButtons()
    {
        // Create our buttons.
        for (int i = 1; i < m_manager.Count(); i++)
        {
            // Create.
            var obj = Instantiate(m_avatarSlotPrefab);
            var avatarButton = obj.GetComponent<AvatarButton>();
            avatarButton.SetAvatar(i);
            avatarButton.SetParent(this);

            // Add
            m_buttons.Add(avatarButton);

            // Parent and scale correctly.
            obj.transform.SetParent(m_contentContainer);
            // SetParent keeps the world transform by default, so local scale and depth are reset
            // afterward to match the container.
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0.0f);
        }

        // Set this at the start.
        SetAvatarButtons(false);

        m_LoadingScreen.SetActive(false);

        yield break;
    }

    /// <summary>
    /// Choices and the new name reach the profile only here; while connected the name is not
    /// written back.
    /// </summary>
    public void OnBack()
    {
        if (Network.m_Network.m_bConnectedToServer)
        {
            // Send Network Avatar Index.
            Network.SendLocalAvatarIndex((uint)m_mainAvatarUSSR.GetIndex(), (uint)m_mainAvatarUSA.GetIndex());

            // Update local profile
            m_localPlayerProfile.userAvatar0 = (ushort)m_mainAvatarUSSR.GetIndex();
            m_localPlayerProfile.userAvatar1 = (ushort)m_mainAvatarUSA.GetIndex();

            // Tell the main menu to refresh things like ratings.
            RequestLocalPlayerProfile(null);
        }
        else
        {
            // Update profile
            m_currentProfile.name = m_playerName.text;
            m_currentProfile.avatarIndex_USSR = (uint)m_mainAvatarUSSR.GetIndex();
            m_currentProfile.avatarIndex_USA = (uint)m_mainAvatarUSA.GetIndex();

            // Save
            m_offlineProfileManager.Save();

            // NULL
            m_currentProfile = null;
        }
    }

    public void OnChangeNameButtonPressed()
    {
        m_playerNamePopup.SetActive(true);

        // The popup opens with the current name as its starting text.
        m_playerNameInput.text = m_playerName.text;
    }

    /// <summary>
    /// An empty entry keeps the old name, and a new name only reaches the offline profile when
    /// OnBack saves it.
    /// </summary>
    public void OnChangeNamePopupConfirm()
    {
        // Set Name.
        if(!string.IsNullOrEmpty(m_playerNameInput.text))
        {
            m_playerName.text = m_playerNameInput.text;
        }

        // Disable
        m_playerNamePopup.SetActive(false);
    }

    /// <summary>
    /// Must be called before OnEnterMenu to edit a profile other than the manager's current one;
    /// OnBack clears it again.
    /// </summary>
    public void SetProfile(ProfileManager.OfflineProfileEntry profile)
    {
        m_currentProfile = profile;
        Debug.Log("Setting profile to edit in avatar select, name: " + profile.name);
    }

    /// <summary>
    /// Clicking the toggle that is already selected turns it off, so the same-index case turns it
    /// back on to keep one avatar marked.
    /// </summary>
    public void OnAvatarClicked(int avatarIndex)
    {
        // If we trying to set the same avatar, do nothing, but set the button to be on again.
        if(avatarIndex == m_selectedAvatar)
        {
            m_buttons[m_selectedAvatar-1].m_avatarButton.isOn = true;
            return;
        }

        // Unset the old avatar.
        m_buttons[m_selectedAvatar - 1].m_avatarButton.isOn = false;

        // Set the new avatar.
        m_selectedAvatar = avatarIndex;

        // For example, index 3 while m_selectedAvatar is 1 turns off list position 0, stores 3 and
        // puts avatar 3 on the main button of the side being edited.
        var avatarButton = m_bIsSelectingUSA ? m_mainAvatarUSA : m_mainAvatarUSSR;
        avatarButton.SetAvatar(avatarIndex);

        // Play audio
        m_toggleAudio.Play();
    }

    /// <summary>
    /// Both main buttons are toggles and this runs after one of them changes. A side switch happens
    /// only when exactly one toggle is on and it differs from m_bIsSelectingUSA; any other state,
    /// such as pressing the side already being edited, changes nothing.
    /// </summary>
    public void OnMainAvatarPressed()
    {
        // If the USSR button was clicked, when the USA button was up, and both options are clickable
        if (m_mainAvatarUSSR.m_avatarButton.isOn && !m_mainAvatarUSA.m_avatarButton.isOn
            && m_bIsSelectingUSA)
        {
            // Play Audio
            m_toggleAudio.Play();

            // Turn off USA mode
            m_bIsSelectingUSA = false;

            // Set Selected Avatar
            m_selectedAvatar = m_mainAvatarUSSR.GetIndex();

            // Set Avatar Buttons
            SetAvatarButtons(m_bIsSelectingUSA);
        }
        // If the USA button was clicked, when the USSR button was up, and both options are clickable
        else if (!m_mainAvatarUSSR.m_avatarButton.isOn && m_mainAvatarUSA.m_avatarButton.isOn 
            && !m_bIsSelectingUSA)
        {
            // Play Audio
            m_toggleAudio.Play();

            // Turn on USA mode
            m_bIsSelectingUSA = true;

            // Set Selected Avatar
            m_selectedAvatar = m_mainAvatarUSA.GetIndex();

            // Set Avatar Buttons
            SetAvatarButtons(m_bIsSelectingUSA);
        }
    }

    /// <summary>
    /// Passes the side to every list button, then turns on only the button for m_selectedAvatar;
    /// for example, m_selectedAvatar 2 turns on position 1.
    /// </summary>
    void SetAvatarButtons(bool bIsUSA)
    {
        // Set each button
        for (int i = 0; i < m_buttons.Count; i++)
        {
            m_buttons[i].SetupButton(bIsUSA);

            // Set Selected
            m_buttons[i].m_avatarButton.isOn = (i+1) == m_selectedAvatar; // This is because m_buttons has the default but m_manager doesnt, so the index is off by 1.
        }
    }

    /// <summary>
    /// Required overrides of the base class; this screen does nothing in them.
    /// </summary>
    protected override void NetworkStart() { }
    protected override void NetworkOnDestroy() { }
}
