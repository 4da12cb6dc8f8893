/*
 * The end-of-game popup is driven by the animator's IsOpen and IsHidden flags and its InTrans
 * trigger. LateUpdate switches the object off once a close has played out. UpdateDisplay stores
 * the end type and winner side, colours the popup and its buttons for the winner, and picks a
 * random victory line. It also reads both players' display names from the native library through a
 * pinned buffer and sets the text for how the game ended. SetHideValue changes the hidden state
 * only after the popup manager accepts the request.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

public class DetailsPopup_GameOver : Popup_Base {

	public const int k_maxDataSize = 256;

    public Text m_NameWinner;
	public Text m_NameLoser;
	public Text m_TextDesc;

	[TextArea(3, 10)]
	public string[] m_USSR_VictoryLines;

	[TextArea(3, 10)]
	public string[] m_USA_VictoryLines;

	public Text m_WinConditionText;

    /// <summary>
    /// Set by UpdateDisplay and read back through GetEndType.
    /// </summary>
    int m_EndType;

	bool m_bIsWinnerUSA;
	public bool GetIsWinnerUSA() {
		return m_bIsWinnerUSA;
	}

	public int GetEndType() {
		return m_EndType;
	}

    private bool m_bIsHidden;
    public ColorBySuperPower m_colorizer;

    public Animator m_animator;

    public GameObject m_showButton;
    public GameObject m_buttonSpacer;
	public GameObject m_checkButton;
    public Image[] m_buttonImages;
    public Sprite[] m_buttonThemeSprites;

	public override void ActivatePopup() {
		SetActive(true);
	}

	public override void DismissPopup() {
		SetActive(false);
	}

	void LateUpdate() {
        // The object is switched off only when it is neither open nor in transition, and the
        // current layer-0 state has played past its end (normalizedTime above 1).
        if (!m_animator.GetBool("IsOpen") && !m_animator.GetBool("InTrans")) {
            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f) {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetActive(bool bActive) {
        // Both opening and closing first clear the hidden state.
        HidePopup(false);

        // The object is enabled even when closing, so the animator can play the close. LateUpdate
        // then disables it.
        gameObject.SetActive(true);
        m_animator.SetBool("IsOpen", bActive);
        m_animator.SetTrigger("InTrans");

        if (m_buttonSpacer != null && !bActive) {
            m_buttonSpacer.SetActive(false);
        }

    }

    private void HidePopup(bool bIsHidden) {
        m_animator.SetBool("IsHidden", bIsHidden);
        m_bIsHidden = bIsHidden;
        m_showButton.SetActive(bIsHidden);

        if (m_buttonSpacer != null) {
            m_buttonSpacer.SetActive(bIsHidden);
        }        
    }

    /// <summary>
    /// The popup manager is asked first. If it refuses to hide or restore, the local flag, animator
    /// and buttons stay unchanged.
    /// </summary>
    public void SetHideValue(bool bIsHidden) {
        if(bIsHidden) {
            bool bPopupWasHidden = m_PopupManager.HideActivePopup(this);
            if(!bPopupWasHidden) {
                return;
            }
        }
        else {
            bool bPopupWasRestored = m_PopupManager.RestoreHiddenPopup(this);
            if(!bPopupWasRestored) {
                return;
            }
        }

        HidePopup(bIsHidden);
    }

    public override bool GetIsHidden() {
        return m_bIsHidden;
    }

	public void UpdateDisplay(int winner_id, int end_type) {
		m_EndType = end_type;

		//Hack way to make sure check button is visable
		m_checkButton.SetActive(true);

		TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();

		// winner_id is a player id, converted here to a superpower.
		m_bIsWinnerUSA = ts.m_GameWorld.GetSuperpowerFromPlayerID(winner_id) == EPlayer.US;

        m_colorizer.Colorize(m_bIsWinnerUSA);

		// Random.Range with integers excludes its upper bound, so any line can be picked. A null
		// or empty list leaves the previous text.
		string[] dictVictoryLines = m_bIsWinnerUSA ? m_USA_VictoryLines : m_USSR_VictoryLines;

        if (dictVictoryLines != null) {
            if (dictVictoryLines.GetLength(0) > 0) {
                int randy = UnityEngine.Random.Range(0, dictVictoryLines.GetLength(0));
                m_TextDesc.text = dictVictoryLines[randy];
            }
        }

        // Button sprite 1 is the USA theme and 0 the USSR theme, so m_buttonThemeSprites needs at
        // least two entries.
        int nTheme = m_bIsWinnerUSA ? 1 : 0;
        for (int i = 0; i < m_buttonImages.GetLength(0); ++i) {
            m_buttonImages[i].sprite = m_buttonThemeSprites[nTheme];
        }

        // Slot 1 of m_PlayerID is treated as the US player and slot 0 as the USSR player.
        int index_winner = m_bIsWinnerUSA ? 1 : 0;
        int index_loser = 1 - index_winner;

		// Marshalling
		byte[] dataBuffer = new byte[k_maxDataSize];
		// the byte[] pointer from managed code (custom new operator)
		var gch = GCHandle.Alloc(dataBuffer, GCHandleType.Pinned);   // need to manually release!!

		//https://msdn.microsoft.com/en-us/library/23acw07k(v=vs.110).aspx
		var pDataBufferUnmanaged = gch.AddrOfPinnedObject();

        int player_id_winner = ts.m_GameWorld.m_PlayerID[index_winner];
        TwilightLib.GetGamePlayerInfo(player_id_winner, pDataBufferUnmanaged, k_maxDataSize);

		// PtrToStructure builds a new managed object. The winner's name is therefore kept even
		// though the same buffer is overwritten for the loser.
		GamePlayerInfo playerInfo_Winner = (GamePlayerInfo)Marshal.PtrToStructure(pDataBufferUnmanaged, typeof(GamePlayerInfo));

		m_NameWinner.text = playerInfo_Winner.displayName;

        int player_id_loser = ts.m_GameWorld.m_PlayerID[index_loser];
        TwilightLib.GetGamePlayerInfo(player_id_loser, pDataBufferUnmanaged, k_maxDataSize);

		GamePlayerInfo playerInfo_Loser = (GamePlayerInfo)Marshal.PtrToStructure(pDataBufferUnmanaged, typeof(GamePlayerInfo));

		m_NameLoser.text = playerInfo_Loser.displayName;

		// The end type is cast to GameOverType. Any value without a case gets the generic line.
		switch((GameOverType)end_type) {
            case GameOverType.VictoryPoints:
                m_WinConditionText.text = "The Game was Ended by Victory Point Track";
                break;
            case GameOverType.EuropeControl:
                m_WinConditionText.text = "The Game was Ended by European Control!";
                break;
            case GameOverType.FinalScoring:
                m_WinConditionText.text = "The Game was Ended by Final Scoring!";
                break;
            case GameOverType.DEFCON:
                m_WinConditionText.text = "The Game was Ended by DEFCON 1!";
                break;
            case GameOverType.HeldCards:
                m_WinConditionText.text = "The Game was Ended by Held Scoring Cards!";
                break;
            case GameOverType.CubanMissileCrisis:
                m_WinConditionText.text = "The Game was Ended by Cuban Missile Crisis!";
                break;
            case GameOverType.Wargames:
                m_WinConditionText.text = "The Game was Ended by Wargames!";
                break;
            case GameOverType.Forfeit:
                // The forfeit message depends on whether the local player index equals winner_id.
                if(ts.GetLocalPlayerIndex() == winner_id) {
                    m_WinConditionText.text = "Your Opponent has Forfeited the Game!";
                } 
                else {
                    m_WinConditionText.text = "You have Forfeited the Game!";
                }
                break;
            default:
                m_WinConditionText.text = "The Game has Ended!";
                break;
		}

		//Free the game state so it won't leak memory
		gch.Free();
	}
}
