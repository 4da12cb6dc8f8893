/*
 * Shows the space race track with both superpowers' positions from the local player's point of
 * view. ActivatePopup runs UpdateDisplay, which pins a buffer and has TwilightLib fill it with the
 * local player's GamePlayerSpaceRaceState. It then maps that state's current and opponent levels
 * onto US and USSR levels according to the local player's superpower. A bit in the game parameters
 * selects the standard or the alternate track. For each space on that track the code toggles the
 * position markers, the active-ability markers and, on the alternate track only, a
 * coup-reroll-used marker at index 4. The check button closes the popup through the popup manager.
 */
using System;

public class DetailsPopup_SpaceRace : Popup_Base
{
	public const int k_maxDataSize = 256;

	/// <summary>
	/// Bit in the game parameters' additionalCardFlags that switches the display to the alternate
	/// track and its spaces.
	/// </summary>
	private const uint k_alternateSpaceRaceFlag = 8u;

	/// <summary>
	/// Scene objects for one track space; the array index is the level, so element 4 is level 4,
	/// and every member is null-checked before use.
	/// </summary>
	[System.Serializable]
	public struct SpaceRaceSpace
	{
		public UnityEngine.GameObject USSR;
		public UnityEngine.GameObject USA;
		public UnityEngine.GameObject Both;
		public UnityEngine.GameObject ActiveAbilityUSSR;
		public UnityEngine.GameObject ActiveAbilityUSA;
		public UnityEngine.GameObject AbilityUsedUSSR;
		public UnityEngine.GameObject AbilityUsedUSA;
	}

	[UnityEngine.SerializeField] UnityEngine.GameObject m_StandardTrack;
	[UnityEngine.SerializeField] SpaceRaceSpace[] m_spaceRaceSpaces;
	[UnityEngine.SerializeField] UnityEngine.GameObject m_AlternateTrack;
	[UnityEngine.SerializeField] SpaceRaceSpace[] m_AlternateSpaceRaceSpaces;

	[UnityEngine.SerializeField] UnityEngine.GameObject m_USSR_Display;
	[UnityEngine.SerializeField] UnityEngine.GameObject m_USA_Display;
	[UnityEngine.SerializeField] UnityEngine.GameObject m_ActionButton_Check;

	/// <summary>
	/// Refreshes the track before enabling the object, so the popup opens on the current levels.
	/// </summary>
	public override void ActivatePopup()
	{
		TwilightStruggle ts = UnityEngine.GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

		UpdateDisplay(ts);

		ts.m_musicHandler.PlaySoundEffect(SoundEffects.SpaceDetails);

		ShowPopupButtons();

		gameObject.SetActive(true);
	}

	public override void DismissPopup()
	{
		HidePopupButtons();

		gameObject.SetActive(false);
	}

	public void HidePopupButtons()
	{
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}
	}

	public void ShowPopupButtons()
	{
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(true);
		}
	}

	/// <summary>
	/// Closes by selecting EPopups.NONE on the popup manager rather than calling DismissPopup
	/// directly.
	/// </summary>
	public override void OnActionButtonCheck()
	{
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	/// <summary>
	/// Reads the local player's space race state and redraws only the selected track, deactivating
	/// the other track's root.
	/// </summary>
	public void UpdateDisplay(TwilightStruggle ts)
	{
		byte[] bytes = new byte[k_maxDataSize];

		// Use GCHandle to pin down the array we have
		System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(bytes, System.Runtime.InteropServices.GCHandleType.Pinned);

		// Get the pinned array address
		System.IntPtr ptrSpaceRaceState = gch.AddrOfPinnedObject();

		// Get our local player index
		int playerIndex = ts.GetLocalPlayerIndex();

		// Call our function with that address and cast the result back to a struct
		TwilightLib.GetGamePlayerSpaceRaceState(playerIndex, ptrSpaceRaceState, k_maxDataSize);
		GamePlayerSpaceRaceState spaceRaceState = (GamePlayerSpaceRaceState)System.Runtime.InteropServices.Marshal.PtrToStructure(ptrSpaceRaceState, typeof(GamePlayerSpaceRaceState));

		// Get whether we're the US
		bool bUS = ts.m_GameWorld.GetSuperpowerFromPlayerID(playerIndex) == EPlayer.US;

		// Set our player displays
		if (m_USSR_Display != null)
		{
			m_USSR_Display.SetActive(!bUS);
		}

		if (m_USA_Display != null)
		{
			m_USA_Display.SetActive(bUS);
		}

		// Extract our space levels
		int spaceRaceUSLevel, spaceRaceUSSRLevel;

		// The state is relative to the local player: the current level is theirs and the opponent
		// level is the other side's. A USSR local player with current 3 and opponent 5 gives USSR
		// 3 and US 5.
		if (bUS == true)
		{
			spaceRaceUSLevel = spaceRaceState.space_race_current_level;
			spaceRaceUSSRLevel = spaceRaceState.space_race_opponent_level;
		}
		else
		{
			spaceRaceUSSRLevel = spaceRaceState.space_race_current_level;
			spaceRaceUSLevel = spaceRaceState.space_race_opponent_level;
		}

		// Check if we're using alternate space race levels
		if ((ts.m_GameWorld.m_GameParameters.additionalCardFlags & k_alternateSpaceRaceFlag) != 0)
		{
			// Swap to alt track graphic
			if (m_StandardTrack != null)
			{
				m_StandardTrack.SetActive(false);
			}

			if (m_AlternateTrack != null)
			{
				m_AlternateTrack.SetActive(true);
			}

			// Initialize our ability display arrays
			bool[] bUSSRAbility = new bool[m_AlternateSpaceRaceSpaces.Length];
			bool[] bUSAbility = new bool[m_AlternateSpaceRaceSpaces.Length];

			for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; ++i)
			{
				bUSSRAbility[i] = false;
				bUSAbility[i] = false;
			}

			// Initialize ability flags
			if (bUS == true)
			{
				// Check if only the leader has reached level 4 and whether it used the coup reroll ability
				if (spaceRaceUSSRLevel > spaceRaceUSLevel)
				{
					// Which reroll flag is read depends on the local side: player_used_coup_reroll
					// is the local player's and opponent_used_coup_reroll the other side's. With
					// local US at 2 and USSR at 5, bUSSRAbility[4] comes from
					// opponent_used_coup_reroll. Tied levels set neither flag.
					if (spaceRaceUSSRLevel >= 4 && spaceRaceUSLevel < 4)
					{
						bUSSRAbility[4] = spaceRaceState.opponent_used_coup_reroll == 0 ? false : true;
					}
				}
				else if (spaceRaceUSLevel > spaceRaceUSSRLevel)
				{
					if (spaceRaceUSLevel >= 4 && spaceRaceUSSRLevel < 4)
					{
						bUSAbility[4] = spaceRaceState.player_used_coup_reroll == 0 ? false : true;
					}
				}
			}
			else
			{
				// Check if only the leader has reached level 4 and whether it used the coup reroll ability
				if (spaceRaceUSSRLevel > spaceRaceUSLevel)
				{
					if (spaceRaceUSSRLevel >= 4 && spaceRaceUSLevel < 4)
					{
						bUSSRAbility[4] = spaceRaceState.player_used_coup_reroll == 0 ? false : true;
					}
				}
				else if (spaceRaceUSLevel > spaceRaceUSSRLevel)
				{
					if (spaceRaceUSLevel >= 4 && spaceRaceUSSRLevel < 4)
					{
						bUSAbility[4] = spaceRaceState.opponent_used_coup_reroll == 0 ? false : true;
					}
				}
			}

			// Level markers show Both when the two levels equal i, otherwise the side whose level
			// is i. Active-ability markers light every space above the trailing level up to the
			// leading one. US 5 and USSR 2 light ActiveAbilityUSA on spaces 3, 4 and 5, and equal
			// levels light none.
			for (int i = 0; i < m_AlternateSpaceRaceSpaces.Length; ++i)
			{
				// Set our space race level objects
				if (m_AlternateSpaceRaceSpaces[i].Both != null)
				{
					m_AlternateSpaceRaceSpaces[i].Both.SetActive(i == spaceRaceUSLevel && i == spaceRaceUSSRLevel);
				}

				if (m_AlternateSpaceRaceSpaces[i].USA != null)
				{
					m_AlternateSpaceRaceSpaces[i].USA.SetActive(i == spaceRaceUSLevel && i != spaceRaceUSSRLevel);
				}

				if (m_AlternateSpaceRaceSpaces[i].USSR != null)
				{
					m_AlternateSpaceRaceSpaces[i].USSR.SetActive(i != spaceRaceUSLevel && i == spaceRaceUSSRLevel);
				}

				// Set our ability objects
				if (m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR != null)
				{
					m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSSR.SetActive(i <= spaceRaceUSSRLevel && i > spaceRaceUSLevel);
				}

				if (m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA != null)
				{
					m_AlternateSpaceRaceSpaces[i].ActiveAbilityUSA.SetActive(i <= spaceRaceUSLevel && i > spaceRaceUSSRLevel);
				}

				// Set our ability used objects
				if (m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR != null)
				{
					m_AlternateSpaceRaceSpaces[i].AbilityUsedUSSR.SetActive(bUSSRAbility[i]);
				}

				if (m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA != null)
				{
					m_AlternateSpaceRaceSpaces[i].AbilityUsedUSA.SetActive(bUSAbility[i]);
				}
			}
		}
		else
		{
			// Swap to standard track graphic
			if (m_AlternateTrack != null)
			{
				m_AlternateTrack.SetActive(false);
			}

			if (m_StandardTrack != null)
			{
				m_StandardTrack.SetActive(true);
			}

			// Same level and ability rules as the alternate track, but the ability-used markers
			// are always hidden here.
			for (int i = 0; i < m_spaceRaceSpaces.Length; ++i)
			{
				// Set our space race level objects
				if (m_spaceRaceSpaces[i].Both != null)
				{
					m_spaceRaceSpaces[i].Both.SetActive(i == spaceRaceUSLevel && i == spaceRaceUSSRLevel);
				}

				if (m_spaceRaceSpaces[i].USA != null)
				{
					m_spaceRaceSpaces[i].USA.SetActive(i == spaceRaceUSLevel && i != spaceRaceUSSRLevel);
				}

				if (m_spaceRaceSpaces[i].USSR != null)
				{
					m_spaceRaceSpaces[i].USSR.SetActive(i != spaceRaceUSLevel && i == spaceRaceUSSRLevel);
				}

				// Set our ability objects
				if (m_spaceRaceSpaces[i].ActiveAbilityUSSR != null)
				{
					m_spaceRaceSpaces[i].ActiveAbilityUSSR.SetActive(i <= spaceRaceUSSRLevel && i > spaceRaceUSLevel);
				}

				if (m_spaceRaceSpaces[i].ActiveAbilityUSA != null)
				{
					m_spaceRaceSpaces[i].ActiveAbilityUSA.SetActive(i <= spaceRaceUSLevel && i > spaceRaceUSSRLevel);
				}

				// Set our ability used objects
				if (m_spaceRaceSpaces[i].AbilityUsedUSSR != null)
				{
					m_spaceRaceSpaces[i].AbilityUsedUSSR.SetActive(false);
				}

				if (m_spaceRaceSpaces[i].AbilityUsedUSA != null)
				{
					m_spaceRaceSpaces[i].AbilityUsedUSA.SetActive(false);
				}
			}
		}
	}
}
