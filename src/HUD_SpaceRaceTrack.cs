using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Space Race Track - Line chart at the bottom of the screen which shows each player's Space Race progress
/// </summary>
public class HUD_SpaceRaceTrack : MonoBehaviour
{
	// Constants
	public const int k_maxDataSize = 256;

	// Inspector exposed variables for USSR
	public Color						m_GridLitUSSR;
	public Color						m_GridUnlitUSSR;

	// Inspector exposed variables for US
	public Color						m_GridLitUS;
	public Color						m_GridUnlitUS;

	// Array of icons for each performed Space Race for the USSR
	public GameObject[]					m_SpaceRaceGridUSSR;

	// Array of icons for each performed Space Race for the US
	public GameObject[]					m_SpaceRaceGridUS;

	// Current setting for local player icon
	public GameObject					m_LocalPlayerSpaceRaceIcon;

	// Text next Space Race operations points requirement
	public GameObject					m_NextSpaceRaceText;

	// Icon sprites
	public Sprite[]						m_SpaceRaceSprites;
	public Sprite[]						m_AlternateSpaceRaceSprites;

	// Internal flags
	private Color						m_GridAvailableAttempt;
	private bool						m_bNeedsUpdate;

	//=========================================================================
	// Awake
	//	Set up the available attempt colour and request an update
	//=========================================================================
	void Awake()
	{
		m_GridAvailableAttempt = new Color32(255, 200, 0, 255);

		m_bNeedsUpdate = true;
	}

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

			// USSR
			SetSpaceRaceUSSR(game_world.m_PlayerID[0]);

			// US
			SetSpaceRaceUS(game_world.m_PlayerID[1]);

			// Local Player
			if (GameWorld.m_LocalPlayerSuperpower >= 0 && (int)GameWorld.m_LocalPlayerSuperpower < game_world.m_SpaceRaceTrack.Length)
			{
				int local_space_race = game_world.m_SpaceRaceTrack[(int)GameWorld.m_LocalPlayerSuperpower];
				SetLocalPlayerSpaceRace(local_space_race, ts);
			}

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
	// SetSpaceRaceUSSR
	//	Update the icons to show the current state of the Space Race game for
	//	the USSR
	//=========================================================================
	static int[] s_SpaceRaceOpsRequirement = { 2, 2, 2, 2, 3, 3, 3, 4, 0 };
	static int[] s_SpaceRaceRollRequirement = { 3, 4, 3, 4, 3, 4, 3, 2, 0 };

	private void SetSpaceRaceUSSR(int space_race_player_id)
	{
		// Managed data
		byte[] managedData = new byte[k_maxDataSize];

		// Pin the memory and fetch the unmanaged address.
		GCHandle handle = GCHandle.Alloc(managedData, GCHandleType.Pinned);
		IntPtr unmanagedAddress = handle.AddrOfPinnedObject();

		// Fetch the space race status
		if (space_race_player_id != -1)
		{
			TwilightLib.GetGamePlayerSpaceRaceState(space_race_player_id, unmanagedAddress, k_maxDataSize);
			GamePlayerSpaceRaceState gp = (GamePlayerSpaceRaceState)Marshal.PtrToStructure(unmanagedAddress, typeof(GamePlayerSpaceRaceState));

			// Manage each icon
			for (int index = 0; index < m_SpaceRaceGridUSSR.Length; index++)
			{
				if (m_SpaceRaceGridUSSR[index] == null)
				{
					continue;
				}
				Image image = m_SpaceRaceGridUSSR[index].GetComponent<Image>();

				if (image != null)
				{
					if (index < gp.space_race_current_level)
					{
						image.color = m_GridLitUSSR;
					}
					else if (index < gp.space_race_current_level + gp.space_race_remaining_attempts)
					{
						image.color = m_GridAvailableAttempt;
					}
					else
					{
						image.color = m_GridUnlitUSSR;
					}
				}
			}
		}

		// Unpin memory
		handle.Free();
	}

	//=========================================================================
	// SetSpaceRaceUS
	//	Update the icons to show the current state of the Space Race game for
	//	the US
	//=========================================================================
	private void SetSpaceRaceUS(int space_race_player_id)
	{
		// Managed data
		byte[] managedData = new byte[k_maxDataSize];

		// Pin the memory and fetch the unmanaged address.
		GCHandle handle = GCHandle.Alloc(managedData, GCHandleType.Pinned);
		IntPtr unmanagedAddress = handle.AddrOfPinnedObject();

		// Fetch the space race status
		if (space_race_player_id != -1)
		{
			TwilightLib.GetGamePlayerSpaceRaceState(space_race_player_id, unmanagedAddress, k_maxDataSize);
			GamePlayerSpaceRaceState gp = (GamePlayerSpaceRaceState)Marshal.PtrToStructure(unmanagedAddress, typeof(GamePlayerSpaceRaceState));

			// Manage each icon
			for (int index = 0; index < m_SpaceRaceGridUS.Length; index++)
			{
				if (m_SpaceRaceGridUS[index] == null)
				{
					continue;
				}
				Image image = m_SpaceRaceGridUS[index].GetComponent<Image>();

				if (image != null)
				{
					if (index < gp.space_race_current_level)
					{
						image.color = m_GridLitUS;
					}
					else if (index < gp.space_race_current_level + gp.space_race_remaining_attempts)
					{
						image.color = m_GridAvailableAttempt;
					}
					else
					{
						image.color = m_GridUnlitUS;
					}
				}
			}
		}

		// Unpin memory
		handle.Free();
	}

	//=========================================================================
	// SetLocalPlayerSpaceRace
	//	Update the icons to show the local player active space race
	//=========================================================================
	private void SetLocalPlayerSpaceRace(int space_race, TwilightStruggle ts)
	{
		// Setup the local player icon
		if (m_LocalPlayerSpaceRaceIcon != null)
		{
			Image image = m_LocalPlayerSpaceRaceIcon.GetComponent<Image>();

			// Sleazy hack:  If the alternate space race setting (blue "wild card roll" rectangle) is enabled for this game, use the alternate sprite set.
			if (image != null)
			{
				if ((ts.m_GameWorld.m_GameParameters.additionalCardFlags & (uint)TSConstants.E_ADDITIONAL_CARD_FLAG.E_FLAG_SPACE_RACE_WILD_CARD) != 0)
				{
					image.sprite = m_AlternateSpaceRaceSprites[space_race];
				}
				else
				{
					image.sprite = m_SpaceRaceSprites[space_race];
				}
			}
		}

		// Debug text for next space race
		if (space_race >= 0 && space_race < s_SpaceRaceOpsRequirement.Length && space_race < s_SpaceRaceRollRequirement.Length)
		{
			if (m_NextSpaceRaceText != null)
			{
				Text LPSR_text = m_NextSpaceRaceText.GetComponent<Text>();

				if (LPSR_text != null)
				{
					LPSR_text.text = s_SpaceRaceOpsRequirement[space_race].ToString() + " OPS: Roll 1-" + s_SpaceRaceRollRequirement[space_race].ToString();
				}
			}
		}
	}
}
