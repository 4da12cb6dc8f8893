/*
 * One selectable avatar on the avatar selection screen. It points the inherited avatar display at
 * m_avatarImage, locks itself per faction through the manager's availability check, and reports to
 * the screen given via SetParent when its toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarButton : Avatar_UI
{
    public GameObject m_lockImageUSSR;
    public GameObject m_lockImageUSA;
    public Image m_avatarImage;
    public Toggle m_avatarButton;

    private UI_AvatarSelect m_parentScreen;

    // Start is called before the first frame update
    private void Start()
    {
        if (m_image != null)
        {
            // ReleaseAvatar runs while m_image still holds the previous image, before that image
            // is replaced.
            ReleaseAvatar();

            m_image = m_avatarImage;
        }

        Init();
    }

    public void SetParent(UI_AvatarSelect parent)
    {
        m_parentScreen = parent;
    }

    public void SetupButton(bool bIsFactionUSA)
    {
        // If either lock image is unassigned, nothing here runs and the toggle's interactable
        // state stays as it was.
        if (m_lockImageUSSR != null && m_lockImageUSA != null)
        {
            if (!m_manager.IsAvatarAvailable((uint)GetIndex(), bIsFactionUSA))
            {
                m_lockImageUSSR.SetActive(!bIsFactionUSA);
                m_lockImageUSA.SetActive(bIsFactionUSA);
                m_avatarButton.interactable = false;
            }
            else
            {
                m_lockImageUSSR.SetActive(false);
                m_lockImageUSA.SetActive(false);
                m_avatarButton.interactable = true;
            }
        }
    }

    public void OnClick()
    {
        // The toggle also calls this when it is switched off; only switching on reaches the
        // parent, which SetParent must already have set.
        if (m_avatarButton.isOn)
        {
            m_parentScreen.OnAvatarClicked(GetIndex());
        }
    }

    private void OnDisable()
    {
        ReleaseAvatar();
    }

    private void OnDestroy()
    {
        ReleaseAvatar();
    }
}
