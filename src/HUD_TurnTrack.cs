using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turn Track - Game turn display, thematic representation of turns and their result
/// </summary>
public class HUD_TurnTrack : MonoBehaviour
{
	// Inspector Exposed
	public GameObject					m_ActionRoundText;							// Text object to update with the current action round
	public GameObject					m_TurnTrackText;							// Text object to update with the current turn number

	public GameObject[]					m_TurnTrackNumbersLeftTop;					// Four numbers 0-3 for the Left-Top corner
	public GameObject[]					m_TurnTrackNumbersLeftBottom;				// Four numbers 0-3 for the Left-Bottom corner
	public GameObject[]					m_TurnTrackNumbersRightTop;					// Ten numbers 0-9 for the Right-Top corner
	public GameObject[]					m_TurnTrackNumbersRightBottom;				// Ten numbers 0-9 for the Right-Bottom corner

	//=========================================================================
	// State Flags
	//=========================================================================
	private bool						m_bNeedsUpdate = true;

	//=========================================================================
	// Update
	//	Bind to the TS Game world and update the state of the Turn track text
	//=========================================================================
	void Update()
	{
		// Only do this part once to setup the UI display
		if (m_bNeedsUpdate)
		{
			// Attempt to find the Twiliught Struggle
			GameObject go = GameObject.Find("/TwilightStruggle");
			if (go == null)
			{
				return;
			}

			// Attempt to find the Twiliught Struggle component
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

			// Manage the turn track display
			UpdateTurnTrackDisplay(game_world.m_Turn);

			// Manage the Action Round display
			UpdateActionRoundDisplay(game_world.m_ActionRound, game_world.m_PhasingPlayer, game_world.m_EndOfTurn);

			// Clear the flag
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
	// UpdateTurnTrackDisplay
	//	Display the current turn number, format and numeric displays
	//=========================================================================
	public void UpdateTurnTrackDisplay(int turn_number)
	{
		// Update the LHS text
		if (m_TurnTrackText != null)
		{
			Text text = m_TurnTrackText.GetComponent<Text>();
			if (text != null)
			{
				if (turn_number == 0)
				{
					text.text = "SETUP";
				}
				else
				{
					string war_type = (turn_number < 4) ? ": EARLY WAR" : (turn_number > 7) ? ": LATE WAR" : ": MID WAR";
					text.text = "TURN " + turn_number.ToString() + war_type;
				}
			}
		}

		// Turn LHS3210
		int LHS3210 = (turn_number / 10) % 10;

		// Top-Left corner numbers
		for (int index = 0; index < m_TurnTrackNumbersLeftTop.Length; index++)
		{
			if (m_TurnTrackNumbersLeftTop[index] == null)
			{
				continue;
			}
			m_TurnTrackNumbersLeftTop[index].SetActive((LHS3210 == index));
		}

		// Bottom-Left corner numbers
		for (int index = 0; index < m_TurnTrackNumbersLeftBottom.Length; index++)
		{
			if (m_TurnTrackNumbersLeftBottom[index] == null)
			{
				continue;
			}
			m_TurnTrackNumbersLeftBottom[index].SetActive((LHS3210 == index));
		}

		// Turn RHS7654
		int RHS7654 = (turn_number) % 10;

		// Top-Right corner numbers
		for (int index = 0; index < m_TurnTrackNumbersRightTop.Length; index++)
		{
			if (m_TurnTrackNumbersRightTop[index] == null)
			{
				continue;
			}
			m_TurnTrackNumbersRightTop[index].SetActive((RHS7654 == index));
		}

		// Bottom-Right corner numbers
		for (int index = 0; index < m_TurnTrackNumbersRightBottom.Length; index++)
		{
			if (m_TurnTrackNumbersRightBottom[index] == null)
			{
				continue;
			}
			m_TurnTrackNumbersRightBottom[index].SetActive((RHS7654 == index));
		}
	}

	//=========================================================================
	// UpdateActionRoundDisplay
	//	Display the current action round and who is phasing
	//=========================================================================
	public void UpdateActionRoundDisplay(int action_round, int phasing_player, int end_of_turn)
	{
		// Have we got a text?
		if (m_ActionRoundText == null)
		{
			return;
		}
		Text text = m_ActionRoundText.GetComponent<Text>();
		if (text == null)
		{
			return;
		}

		// Calculate the string
		string display = string.Empty;
		if (end_of_turn != 0)
		{
			display = "End of Turn";
		}
		else if (action_round == -1)
		{
			display = "Setup";
		}
		else if (action_round == 0)
		{
			display = "Headline";
		}
		else
		{
			display = "AR " + action_round;
			if (phasing_player == (int)TSConstants.E_PLAYER.E_PLAYER_USSR)
			{
				display += ": USSR";
			}
			else if (phasing_player == (int)TSConstants.E_PLAYER.E_PLAYER_US)
			{
				display += ": US";
			}
		}

		// Set the text
		text.text = display;
	}
}
