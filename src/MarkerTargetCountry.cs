using UnityEngine;

public class MarkerTargetCountry : MonoBehaviour
{
	// USSR Flag Target Icons
	public GameObject[]					m_TargetIcons_USSR;

	// US Flag Target Icons
	public GameObject[]					m_TargetIcons_US;

	// Cached reference to the current icon game object
	private GameObject					m_ActiveTargetIcon;

	//=========================================================================
	// SetTargetIcon
	//	Supplied with a player, and an icon index, set the icon accordingly.
	//	An icon index of zero means clear the currently set icon
	//=========================================================================
	public void SetTargetIcon(bool bUSSR, int iconIndex)
	{
		// Clear any existing icon
		if (m_ActiveTargetIcon != null)
		{
			m_ActiveTargetIcon.SetActive(false);
			m_ActiveTargetIcon = null;
		}
		if (iconIndex < 1)
		{
			return;
		}

		// Decide on the new icon
		GameObject targetIcon = null;
		if (bUSSR)
		{
			if (m_TargetIcons_USSR != null && iconIndex <= m_TargetIcons_USSR.Length)
			{
				targetIcon = m_TargetIcons_USSR[iconIndex - 1];
			}
		}
		else
		{
			if (m_TargetIcons_US != null && iconIndex <= m_TargetIcons_US.Length)
			{
				targetIcon = m_TargetIcons_US[iconIndex - 1];
			}
		}

		// Set the new icon
		if (targetIcon != null)
		{
			targetIcon.SetActive(true);
			m_ActiveTargetIcon = targetIcon;
		}
	}
}
