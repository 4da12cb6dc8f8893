/*
 * Shows the DEFCON track and both sides' military operations. ActivatePopup reads the DEFCON level
 * and the ops values from the game world (index 0 is passed as USSR, index 1 as US). It then
 * redraws, plays the DEFCON sound and shows the check button. The check button asks the popup
 * manager to set no popup, and DismissPopup hides the button and the panel.
 */
using UnityEngine;

public class DetailsPopup_Defcon : Popup_Base {
	public override void ActivatePopup() {
		TwilightStruggle ts = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
		UpdateDisplay(ts.m_GameWorld.m_DefconLevel, ts.m_GameWorld.m_MilitaryOps[0], ts.m_GameWorld.m_MilitaryOps[1], ts);
		ts.m_musicHandler.PlaySoundEffect(SoundEffects.DefconChange);
		ShowPopupButtons();
		gameObject.SetActive(true);
	}

	public override void DismissPopup() {
		HidePopupButtons();
		gameObject.SetActive(false);
	}

	public void HidePopupButtons() {
		if(m_ActionButton_Check != null) {
			m_ActionButton_Check.SetActive(false);
		}
	}

	public void ShowPopupButtons() {
		if(m_ActionButton_Check != null) {
			m_ActionButton_Check.SetActive(true);
		}
	}

	override public void OnActionButtonCheck() {
		m_PopupManager.SetPopup(EPopups.NONE);
	}
    [SerializeField]
    GameObject m_ActionButton_Check;


	[System.Serializable]
	public struct MilOpsSpace {
		public GameObject USSR;
		public GameObject USA;
		public GameObject Both;
	}
	public MilOpsSpace[] m_milOpsSpaces;
	public GameObject[] m_defconTrack;
	public GameObject m_USSR_Display;
	public GameObject m_USA_Display;

	public void UpdateDisplay(int defcon, int USSROps, int USOps, TwilightStruggle ts) {
		// The local player's side decides which of the two side displays is shown.
		bool bAmUSA = ts.m_GameWorld.GetSuperpowerFromPlayerID(ts.GetLocalPlayerIndex()) == EPlayer.US;
		if(m_USSR_Display != null) {
			m_USSR_Display.SetActive(!bAmUSA);
		}
		if(m_USA_Display != null) {
			m_USA_Display.SetActive(bAmUSA);
		}

		// Spaces below the last one light up only on an exact match. The last space takes every
		// value at or above its index.
		int lastIndex = (m_milOpsSpaces.Length - 1);

		// Per space, the Both marker wins when both sides sit there; otherwise only the matching
		// side's marker shows. For example, USOps 2 and USSROps 2 light Both at space 2.
		for(int i = 0; i < lastIndex; i++) {
			if(m_milOpsSpaces[i].Both != null) {
				m_milOpsSpaces[i].Both.SetActive((i == USOps) && (i == USSROps));
			}
			if(m_milOpsSpaces[i].USA != null) {
				m_milOpsSpaces[i].USA.SetActive((i == USOps) && (i != USSROps));
			}
			if(m_milOpsSpaces[i].USSR != null) {
				m_milOpsSpaces[i].USSR.SetActive((i != USOps) && (i == USSROps));
			}
		}

		//Handle the last index case, because it 'overlaps'
		if(m_milOpsSpaces[lastIndex].Both != null) {
			// With six spaces, lastIndex is 5. USOps 5 and USSROps 7 both count as being on the
			// last space, so Both shows there.
			m_milOpsSpaces[lastIndex].Both.SetActive((USOps >= lastIndex) && (USSROps >= lastIndex));
		}
		if(m_milOpsSpaces[lastIndex].USA != null) {
			m_milOpsSpaces[lastIndex].USA.SetActive((USOps >= lastIndex) && (USSROps < lastIndex));
		}
		if(m_milOpsSpaces[lastIndex].USSR != null) {
			m_milOpsSpaces[lastIndex].USSR.SetActive((USOps < lastIndex) && (USSROps >= lastIndex));
		}

		//Defcon
		for(int i = 0; i < m_defconTrack.Length; i++) {
			if(m_defconTrack[i] != null) {
				// Track entry 0 stands for level 5, counting down. For example, DEFCON 3 lights
				// entry 2.
				int level_num = (5 - i);
				m_defconTrack[i].SetActive(defcon == level_num);
			}
		}
	}
}
