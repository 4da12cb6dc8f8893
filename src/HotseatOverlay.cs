/*
 * Fills the hotseat panel with a player's name, avatar and side colors, plus a turn summary card.
 * SetData looks up the game world through the TwilightStruggle object on every call. It then picks
 * the US or USSR summary card by the phasing player, and falls back to bIsUSA when the phasing
 * player is neither side. The chosen card shows the turn, the round and the victory-point leader,
 * and the other card is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

// The overlay for hotseat players
public class HotseatOverlay : MonoBehaviour
{
    public GameObject m_HotseatBase;
    public Avatar_UI m_HotseatAvatar;
    public Text m_HotseatName;
    public ColorBySuperPower m_HotseatColorizer;

    public GameObject m_USSRPhasingPlayerBase;
    public Text m_USSR_TurnText;
    public Text m_USSR_RoundText;
    public Text m_USSR_RoundsRemainingText;
    public GameObject m_USSR_PhasingPlayerNode;
    public Text m_USSR_VPLeaderText;
    public Text m_USSR_VPText;

    public GameObject m_USAPhasingPlayerBase;
    public Text m_USA_TurnText;
    public Text m_USA_RoundText;
    public Text m_USA_RoundsRemainingText;
    public GameObject m_USA_PhasingPlayerNode;
    public Text m_USA_VPLeaderText;
    public Text m_USA_VPText;

	void Start() { }
	void Update() { }

	public void SetIsVisible(bool bVisible) { this.m_HotseatBase.SetActive(bVisible); }

    public void SetData(string name, int avatarIndex, bool bIsUSA)
    {
		GameObject gameObject = GameObject.Find("/TwilightStruggle");
		TwilightStruggle twilightStruggle = gameObject.GetComponent<TwilightStruggle>();

		m_HotseatName.text = name;
        m_HotseatAvatar.SetAvatar(avatarIndex);
        m_HotseatColorizer.Colorize(bIsUSA);

		bool bTargetIsUSA = bIsUSA;

		if(twilightStruggle.m_GameWorld.m_PhasingPlayer == (int)TSConstants.E_PLAYER.E_PLAYER_US)		{ bTargetIsUSA = true; }
		else if(twilightStruggle.m_GameWorld.m_PhasingPlayer == (int)TSConstants.E_PLAYER.E_PLAYER_USSR)	{ bTargetIsUSA = false; }

		if(bTargetIsUSA)
		{
			m_USAPhasingPlayerBase.SetActive(true);
			m_USSRPhasingPlayerBase.SetActive(false);

			// Turns below 1 display as TURN 1 with SETUP for the round, and action round 0
			// displays as HEADLINE.
			int turn = twilightStruggle.m_GameWorld.m_Turn < 1 ? 1 : twilightStruggle.m_GameWorld.m_Turn;
			m_USA_TurnText.text = "TURN " + turn.ToString();
			if(twilightStruggle.m_GameWorld.m_Turn < 1) m_USA_RoundText.text = "SETUP";
			else m_USA_RoundText.text = twilightStruggle.m_GameWorld.m_ActionRound > 0 ? "ROUND " + twilightStruggle.m_GameWorld.m_ActionRound.ToString() : "HEADLINE";
			// The phasing marker shows only when the card's side matches the side the panel is
			// being set for.
			m_USA_PhasingPlayerNode.SetActive(bTargetIsUSA == bIsUSA);
			// A VP track of 0 blanks both texts; a positive value means the USA leads and a
			// negative one the USSR. For example, -3 gives "USSR LEADS" and "3 VICTORY POINTS",
			// while a magnitude of 1 drops the S.
			if(twilightStruggle.m_GameWorld.m_VPTrack == 0)
			{
				m_USA_VPLeaderText.text = string.Empty;
				m_USA_VPText.text = string.Empty;
			}
			else
			{
				m_USA_VPLeaderText.text = twilightStruggle.m_GameWorld.m_VPTrack > 0 ? "USA LEADS" : "USSR LEADS";
				m_USA_VPText.text = Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack) + " VICTORY POINT" + (Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack) > 1 ? "S" : string.Empty);
			}
		}
		else
		{
			m_USSRPhasingPlayerBase.SetActive(true);
			m_USAPhasingPlayerBase.SetActive(false);

			int turn = twilightStruggle.m_GameWorld.m_Turn < 1 ? 1 : twilightStruggle.m_GameWorld.m_Turn;
			m_USSR_TurnText.text = "TURN " + turn.ToString();
			if(twilightStruggle.m_GameWorld.m_Turn < 1) m_USSR_RoundText.text = "SETUP";
			else m_USSR_RoundText.text = twilightStruggle.m_GameWorld.m_ActionRound > 0 ? "ROUND " + twilightStruggle.m_GameWorld.m_ActionRound.ToString() : "HEADLINE";
			// Same rules as the USA card, applied to the USSR texts.
			m_USSR_PhasingPlayerNode.SetActive(bTargetIsUSA == bIsUSA);
			if(twilightStruggle.m_GameWorld.m_VPTrack == 0)
			{
				m_USSR_VPLeaderText.text = string.Empty;
				m_USSR_VPText.text = string.Empty;
			}
			else
			{
				m_USSR_VPLeaderText.text = twilightStruggle.m_GameWorld.m_VPTrack > 0 ? "USA LEADS" : "USSR LEADS";
				m_USSR_VPText.text = Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack) + " VICTORY POINT" + (Mathf.Abs(twilightStruggle.m_GameWorld.m_VPTrack) > 1 ? "S" : string.Empty);
			}
		}
	}
}
