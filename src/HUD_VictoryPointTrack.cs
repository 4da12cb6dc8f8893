using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Victory Point Track - hud object to display the current game VP score
/// </summary>
public class HUD_VictoryPointTrack : MonoBehaviour
{
	// Inspector Exposed Variables
	public Color						m_ColorEven;
	public Color						m_ColorUSSR;
	public Color						m_ColorUS;

	public GameObject					m_VPCounterText;
	public GameObject					m_VPLeaderText;
	public GameObject					m_VPColorTint;

	// Internal Flags
	private bool						m_bNeedsUpdate = true;

	//=========================================================================
	// Update
	//	If not done earlier, bind to the GameWorld and then manage the display
	//=========================================================================
	void Update()
	{
		if (m_bNeedsUpdate)
		{
			// Attempt to find the TwilightStruggle
			GameObject go = GameObject.Find("/TwilightStruggle");
			if (go == null)
			{
				return;
			}

			// Attempt to find the TwilightStruggle component
			TwilightStruggle ts = go.GetComponent<TwilightStruggle>();
			if (ts == null)
			{
				return;
			}

			// Fetch the game world
			GameWorld game_world = ts.m_GameWorld;
			if (game_world == null)
			{
				return;
			}

			// Manage the victory point tracker
			UpdateVictoryPointTrackDisplay(game_world.m_VPTrack);

			// Mark as complete
			m_bNeedsUpdate = false;
		}
	}

	//=========================================================================
	// SetNeedsUpdate
	//	Trigger an update for this HUD object
	//=========================================================================
	public void SetNeedsUpdate()
	{
		m_bNeedsUpdate = true;
	}

	//=========================================================================
	// UpdateVictoryPointTrackDisplay
	//	Update the display to match the sign and value of the VP track
	//=========================================================================
	public void UpdateVictoryPointTrackDisplay(int vp_track)
	{
		// Update the victory point track count
		if (m_VPCounterText != null)
		{
			Text text = m_VPCounterText.GetComponent<Text>();
			if (text != null)
			{
				int count = (vp_track < 0 ? -vp_track : vp_track);
				text.text = count.ToString().PadLeft(2, '0');
			}
		}

		// Update the victory point track leader
		if (m_VPLeaderText != null)
		{
            // Get text reference
			Text text = m_VPLeaderText.GetComponent<Text>();

            // Update the text
			if (text != null)
			{
                if (vp_track == 0)
                {
	                text.text = "EVEN";
                }
                else if (vp_track < 0)
                {
	                text.text = "USSR";
                }
                else
                {
	                text.text = "US";
                }
			}
		}

		// Update the color
		if (m_VPColorTint != null)
		{
			Image image = m_VPColorTint.GetComponent<Image>();
			if (image != null)
			{
				if (vp_track == 0)
				{
					image.color = m_ColorEven;
				}
				else if (vp_track < 0)
				{
					image.color = m_ColorUSSR;
				}
				else
				{
					image.color = m_ColorUS;
				}
			}
		}
	}
}
