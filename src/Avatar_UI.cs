/*
 * Shows one avatar picture (index 1..12; 0 = none chosen) in m_image. The sprite is loaded from
 * Resources "Avatars/<AvatarSpriteNames name>" when set and let go by ReleaseAvatar. m_manager is
 * the AvatarManager on "/ScreenManager", which AvatarButton asks about locked avatars.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Avatar_UI : MonoBehaviour
{
	public Image m_image;

	protected AvatarManager m_manager;

	private int m_index;

	void Awake()
	{
		FindManager();
	}

	// Finds the manager and shows the current avatar in m_image (after m_image was replaced)
	public void Init()
	{
		FindManager();
		ShowAvatar();
	}

	public void SetAvatar(int index)
	{
		m_index = index;
		ShowAvatar();
	}

	public int GetIndex()
	{
		return m_index;
	}

	public void ReleaseAvatar()
	{
		if (m_image != null)
		{
			m_image.sprite = null;
		}
	}

	private void ShowAvatar()
	{
		if (m_image == null)
		{
			m_image = GetComponent<Image>();
		}
		if (m_image != null)
		{
			m_image.sprite = Resources.Load<Sprite>("Avatars/" + AvatarSpriteNames.IndexToString((UInt16)m_index));
		}
	}

	private void FindManager()
	{
		if (m_manager == null)
		{
			GameObject screenManager = GameObject.Find("/ScreenManager");
			if (screenManager != null)
			{
				m_manager = screenManager.GetComponent<AvatarManager>();
			}
		}
	}
}
