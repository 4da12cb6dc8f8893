/*
 * Shows a war roll popup for one country, either as a preview with odds or as the rolled result.
 * UpdateDisplay reads the war state from the native library through a pinned buffer. It then
 * builds the spaced title, spawns a temporary card and before and after copies of the country,
 * fills the flag slots, and picks the preview or result layout depending on whether a die result
 * is present. It also records the country, the ts reference and any won victory points, which the
 * Roll and Check handlers read, so UpdateDisplay must run first. Reset, called from DismissPopup,
 * destroys the temporary objects and clears that state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

public class ActionPopup_War : Popup_Base {
	/// <summary>
	/// Size of the pinned byte buffer for the native war-state query; also passed as its length.
	/// </summary>
	public const int k_maxDataSize = 256;
	
	public GenericInfluence[] m_rolls;
	public AnimationLocator m_cardLocator;
	public GameObject m_USSR_Display;
	public GameObject m_USA_Display;

	/// <summary>
	/// Pairs a flag image with its tooltip so each slot shows a country's flag and name together.
	/// </summary>
	[System.Serializable]
	public struct CountryFlag {
		public Image flagImage;
		public Tooltip_Location tooltip;
	}
	public CountryFlag[] m_AdjacentCountryLocators;

	public Text m_titleText;
	public Text m_modifierText;
	public Text m_rollTargetText;

	public GameObject m_centerCountryLocator;
	public GameObject m_rightCountryPreviewLocator;
	public GameObject m_rightCountryResultLocator;

	public GameObject m_rightSidePreview;
	public GameObject m_rightSideResult;
	
	public Text m_Preview_MilOpsText;
	public GameObject m_Preview_VP_Display_USSR;
	public Text m_Preview_VP_Text_USSR;
	public GameObject m_Preview_VP_Display_USA;
	public Text m_Preview_VP_Text_USA;
	
	public GameObject m_dieDisplayNeutral;
	public Sprite[] m_dieDisplaySprites;
	public Color m_dieDisplayColorUSSR;
	public Color m_dieDisplayColorUSA;
	public GameObject m_dieDisplayMessage;
	public Text m_dieDisplayMessageText;
	[SerializeField]
	Text m_ResultInfluenceText = null;
	[SerializeField]
	Text m_ResultMilOpsText = null;
	[SerializeField]
	GameObject m_Result_VP_Display_USSR = null;
	[SerializeField]
	Text m_Result_VP_Text_USSR = null;
	[SerializeField]
	GameObject m_Result_VP_Display_USA = null;
	[SerializeField]
	Text m_Result_VP_Text_USA = null;
	
	[SerializeField]
	GameObject m_ActionButton_Cancel = null;
	[SerializeField]
	GameObject m_ActionButton_Check = null;
	[SerializeField]
	GameObject m_ActionButton_Roll = null;
	[SerializeField]
	GameObject m_ActionButton_DefconWarning = null;


	private GameObject m_playedCard;
	private GameObject m_countryBefore;
	private GameObject m_countryAfter;

	public Text m_FailureChanceText;
	public Text m_SuccessChanceText;
	public GameObject[] m_FailureDiceLocators;
	public GameObject[] m_SuccessDiceLocators;
	
	/// <summary>
	/// Set by UpdateDisplay and used by OnActionButtonRoll as the option instance ID; 0 means
	/// nothing to select.
	/// </summary>
	private ushort m_SelectedWarCountry;

	/// <summary>
	/// Victory points from the last shown success, kept until OnActionButtonCheck animates them; 0
	/// means no animation.
	/// </summary>
	private int m_ResultVictoryPoints;
	private bool m_bResultVPForUSA;

	/// <summary>
	/// Set by UpdateDisplay; OnActionButtonCheck skips the animation while it is null.
	/// </summary>
	private TwilightStruggle m_TS;
	
	public override void ActivatePopup()
	{
		this.gameObject.SetActive(true);
	}

	public override void DismissPopup()
	{
		// Hide the popup buttons
		HidePopupButtons();
		
		// Reset the popup
		Reset();

		// Hide the popup
		this.gameObject.SetActive(false);
	}

	public void HidePopupButtons()
	{
		if (m_ActionButton_Cancel != null)
		{
			m_ActionButton_Cancel.SetActive(false);
		}
		
		if (m_ActionButton_Check != null)
		{
			m_ActionButton_Check.SetActive(false);
		}

		if (m_ActionButton_Roll != null)
		{
			m_ActionButton_Roll.SetActive(false);
		}
		
		if (m_ActionButton_DefconWarning != null)
		{
			m_ActionButton_DefconWarning.SetActive(false);
		}
	}

	/// <summary>
	/// In result mode only the check button shows; in preview mode cancel and roll show and the
	/// DEFCON warning follows bDefconWarning.
	/// </summary>
	public void ShowPopupButtons(bool bIsResult, bool bDefconWarning)
	{
		if (bIsResult)
		{
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(true);
			}
			
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(false);
			}
			
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(false);
			}
			
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}
		}
		else
		{
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(true);
			}
			
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(true);
			}
			
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(bDefconWarning);
			}
			
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(false);
			}
		}
	}
	
	public override void OnActionButtonCancel()
	{
		// The cancel option is chosen only when selectable, but the popup closes in either case.
		if (GameOptions.IsSelectableHint ((int)EHint.SELECT_CancelWarRoll))
		{
			GameOptions.SelectOptionByHint ((int)EHint.SELECT_CancelWarRoll);
		}
		
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public override void OnActionButtonCheck()
	{
		//*** Handle Victory Point result animation
		if (m_ResultVictoryPoints != 0)
		{
			if (m_TS != null)
			{
				if (m_bResultVPForUSA == true)
				{
					m_TS.StartAnimationVictoryPoints(m_ResultVictoryPoints, m_Result_VP_Display_USA);
				}
				else
				{
					m_TS.StartAnimationVictoryPoints(-m_ResultVictoryPoints, m_Result_VP_Display_USSR);
				}
			}

			m_ResultVictoryPoints = 0;
			m_bResultVPForUSA = false;
		}

		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public override void OnActionButtonRoll()
	{	
		// Select the option that will spawn a random option
		if (m_SelectedWarCountry != 0 && GameOptions.IsSelectableInstanceID(m_SelectedWarCountry))
		{
			GameOptions.SelectOptionByInstanceID(m_SelectedWarCountry);
		}
		
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	/// <summary>
	/// Clears the stored selection and points, so Roll and Check act on nothing until UpdateDisplay
	/// runs again.
	/// </summary>
	public void Reset()
	{
		if (m_countryBefore != null)
		{
			DestroyImmediate(m_countryBefore);
			m_countryBefore = null;
		}
		
		if (m_countryAfter != null)
		{
			DestroyImmediate(m_countryAfter);
			m_countryAfter = null;
		}
		
		ReturnCard();
		
		m_SelectedWarCountry = 0;
		m_ResultVictoryPoints = 0;
		m_bResultVPForUSA = false;
	}

	public void UpdateDisplay(int currentPlayerIndex, int countryDefIndex, TwilightStruggle ts)
	{
		if (ts == null)
		{
			return;
		}
		
		m_TS = ts;
		// Stored before the native query, so the Roll button targets this country even if the
		// query returns 0 and the method exits early.
		m_SelectedWarCountry = (ushort)countryDefIndex;
		
		m_ResultVictoryPoints = 0;
		m_bResultVPForUSA = false;

		byte[] data = new byte[k_maxDataSize];
		GCHandle pinnedData = GCHandle.Alloc(data, GCHandleType.Pinned);
		IntPtr p = pinnedData.AddrOfPinnedObject();

		GameData.PlayerWarCountryState warCountryState;
		// The finally frees the pinned buffer on both the early return and the normal path.
		try
		{
			int ret  = TwilightLib.GetGamePlayerWarCountryState(currentPlayerIndex, countryDefIndex, p, k_maxDataSize);
			if (ret == 0)
			{
				return;
			}
			warCountryState = (GameData.PlayerWarCountryState) Marshal.PtrToStructure(p, typeof(GameData.PlayerWarCountryState));
		}
		finally
		{
			pinnedData.Free();
		}

		// See if the war is for the US or the USSR
		bool bIsUSA = (ts.m_GameWorld.GetSuperpowerFromPlayerID(warCountryState.war_player_index) == EPlayer.US);
		
		// See if DEFCON is flashing
		int defconLevel = TwilightLib.GetPendingDefconLevel(currentPlayerIndex);
		
		// A nonzero die result selects result mode; a pending DEFCON level of 1 or lower turns on
		// the warning in preview mode.
		ShowPopupButtons(warCountryState.war_die_result != 0, defconLevel <= 1);

		// Set the country
		string nameStr = Country.GetCountryDisplayName(countryDefIndex).ToUpper();
		string spacer = " ";
		int len = nameStr.Length;
		// Same spacing as elsewhere: "USA" becomes "U S A " before the spaced "W A R   I N   "
		// prefix is added.
		for (int char_Index = 0; char_Index < len; ++char_Index)
		{
			nameStr = nameStr.Insert((2 * char_Index) + 1, spacer);
		}
		m_titleText.text = "W A R   I N   " + nameStr;
		
		// Spawn the temporary card
		TwilightCardManager cardManager = ts.gameObject.GetComponent<TwilightCardManager>();
		m_playedCard = cardManager.CreateTemporaryCard(warCountryState.war_source_card_id);
		TwilightCard playedCard = m_playedCard.GetComponent<TwilightCard>();
		playedCard.MakeFacedown(false);
		if (m_cardLocator != null)
		{
			m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);
		}
		m_playedCard.SetActive(true);

		// Destroy the existing temp countries
		if (m_countryBefore != null)
		{
			DestroyImmediate(m_countryBefore);
		}
		
		// Spawn the temporary "before" country
		m_countryBefore = Country.CreateTemporaryCountry(countryDefIndex);
		if (m_countryBefore != null)
		{
			Country country = m_countryBefore.GetComponent<Country>();
			if (country != null)
			{
				country.SetInfluence(warCountryState.war_country_before_influence_ussr, warCountryState.war_country_before_influence_usa);
			}

			m_countryBefore.transform.SetParent(m_centerCountryLocator.transform, false);
			m_countryBefore.transform.localPosition = Vector3.zero;

		}
		
		//*** Handle the synergy countries
		
		string countryName;
		
		TempCountryManager tempCountryManager = GameObject.Find("/TempCountryManager").GetComponent<TempCountryManager>();
		int locatorIndex = 0;
		
		// Flag slots fill in order: the war country when opponent control adjusts the die, then
		// China when the civil war adjusts it, then the adjacent controlled countries.
		if (warCountryState.war_die_adjust_opponent_control != 0 &&
			locatorIndex < m_AdjacentCountryLocators.Length)
		{
			m_AdjacentCountryLocators[locatorIndex].flagImage.gameObject.SetActive(true);
			
			countryName = Country.GetCountryDisplayName(warCountryState.war_country_id);
			m_AdjacentCountryLocators[locatorIndex].flagImage.sprite = tempCountryManager.GetFlag(countryName);
			m_AdjacentCountryLocators[locatorIndex].tooltip.m_tooltipText = countryName;
			
			++locatorIndex;
		}
		
		if (warCountryState.war_die_adjust_chinese_civil_war != 0 &&
			locatorIndex < m_AdjacentCountryLocators.Length)
		{
			m_AdjacentCountryLocators[locatorIndex].flagImage.gameObject.SetActive(true);
			
			countryName = Country.GetCountryDisplayName((int)CountryDef.eID.CHINA);
			m_AdjacentCountryLocators[locatorIndex].flagImage.sprite = tempCountryManager.GetFlag(countryName);
			m_AdjacentCountryLocators[locatorIndex].tooltip.m_tooltipText = countryName;
			
			++locatorIndex;
		}
		
		int controlIndex = 0;
		// Fills the remaining slots from the adjacent list and hides slots past the count or
		// holding 0. With four slots, the opponent-control flag set and two adjacent countries:
		// slot 0 shows the war country, slots 1 and 2 show the adjacent ones, and slot 3 is
		// hidden.
		while (locatorIndex < m_AdjacentCountryLocators.Length)
		{
			if (controlIndex >= warCountryState.war_adjacent_control_count ||
				warCountryState.war_adjacent_control[controlIndex] == 0)
			{	
				m_AdjacentCountryLocators[locatorIndex].flagImage.gameObject.SetActive(false);
			}
			else
			{
				m_AdjacentCountryLocators[locatorIndex].flagImage.gameObject.SetActive(true);

				countryName = Country.GetCountryDisplayName(warCountryState.war_adjacent_control[controlIndex]);
				m_AdjacentCountryLocators[locatorIndex].flagImage.sprite = tempCountryManager.GetFlag(countryName);
				m_AdjacentCountryLocators[locatorIndex].tooltip.m_tooltipText = countryName;
			}
			
			++locatorIndex;
			++controlIndex;
		}
		
		// Set the die modifiers and roll target
		int die_modifier = warCountryState.war_die_adjust_opponent_control + warCountryState.war_die_adjust_adjacent_control + warCountryState.war_die_adjust_chinese_civil_war;
		if (die_modifier <= 0)
		{
			m_modifierText.text = die_modifier.ToString();
		}
		else
		{
			m_modifierText.text = "+" + die_modifier.ToString();
		}
		m_rollTargetText.text = warCountryState.war_success_roll_target.ToString();
		
		// The war sound plays for a preview, or for a result when the war player is not the local
		// superpower.
		if (warCountryState.war_die_result == 0 || ts.m_GameWorld.GetSuperpowerFromPlayerID(warCountryState.war_player_index) != GameWorld.m_LocalPlayerSuperpower)
		{
			ts.m_musicHandler.PlaySoundEffect(SoundEffects.WarCard);
		}
		
		if (warCountryState.war_die_result != 0)
		{
			m_rightSidePreview.SetActive(false);
			m_rightSideResult.SetActive(true);
			
			// Success when roll plus modifier reaches the target: target 4, modifier -1 and roll 5
			// give 4, which succeeds.
			bool bIsSuccess = (warCountryState.war_die_result + die_modifier >= warCountryState.war_success_roll_target);
			string resultMessage = bIsSuccess ? "SUCCESS!" : "FAILURE...";
			
			ts.m_musicHandler.PlaySoundEffect(bIsSuccess ? SoundEffects.WarSuccess : SoundEffects.WarFailure);
			
			Colorize(bIsUSA);
			
			m_dieDisplayNeutral.SetActive(true);
			// Only 1 to 6 pick a sprite, at index result - 1; other values keep the previous
			// image.
			if (warCountryState.war_die_result >= 1 && warCountryState.war_die_result <= 6)
			{
				Image dieDisplay = m_dieDisplayNeutral.GetComponent<Image>();
				dieDisplay.color = bIsUSA ? m_dieDisplayColorUSA : m_dieDisplayColorUSSR;
				dieDisplay.sprite = m_dieDisplaySprites[warCountryState.war_die_result - 1];
			}
			
			m_dieDisplayMessageText.text = resultMessage;
			m_dieDisplayMessage.SetActive(resultMessage.Length > 0);
			
			if (m_ResultInfluenceText != null)
			{
				if (bIsSuccess)
				{
					// On success shows the opposing side's influence before the war (a USA war
					// shows USSR influence); on failure shows 0.
					m_ResultInfluenceText.text = bIsUSA ? warCountryState.war_country_before_influence_ussr.ToString() : warCountryState.war_country_before_influence_usa.ToString();
				}
				else
				{
					m_ResultInfluenceText.text = "0";
				}
			}

			if (m_ResultMilOpsText != null)
			{
				m_ResultMilOpsText.text = warCountryState.war_military_ops_gain.ToString();
			}

			// VP display and stored points are set only on success, for the war player's side;
			// "D2" pads to two digits, so 3 shows as 03.
			if (bIsSuccess == false)
			{
				if (m_Result_VP_Display_USSR != null)
				{
					m_Result_VP_Display_USSR.SetActive(false);
				}
				
				if (m_Result_VP_Display_USA != null)
				{
					m_Result_VP_Display_USA.SetActive(false);
				}
			}
			else if (bIsUSA == true)
			{
				if (m_Result_VP_Display_USSR != null)
				{
					m_Result_VP_Display_USSR.SetActive(false);
				}
				
				if (m_Result_VP_Display_USA != null)
				{
					m_Result_VP_Display_USA.SetActive(true);
				}
				
				if (m_Result_VP_Text_USA != null)
				{
					m_Result_VP_Text_USA.text = warCountryState.war_victory_point_gain.ToString("D2");
				}

				m_ResultVictoryPoints = warCountryState.war_victory_point_gain;
				m_bResultVPForUSA = true;
			}
			else
			{
				if (m_Result_VP_Display_USA != null)
				{
					m_Result_VP_Display_USA.SetActive(false);
				}
				
				if (m_Result_VP_Display_USSR != null)
				{
					m_Result_VP_Display_USSR.SetActive(true);
				}

				if (m_Result_VP_Text_USSR != null)
				{
					m_Result_VP_Text_USSR.text = warCountryState.war_victory_point_gain.ToString("D2");
				}

				m_ResultVictoryPoints = warCountryState.war_victory_point_gain;
				m_bResultVPForUSA = false;
			}

			// Destroy the existing "after" temp country
			if (m_countryAfter != null)
			{
				DestroyImmediate(m_countryAfter);
			}
			
			// Spawn the temporary "after" country
			m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
			// In result mode the after country goes under the result locator with the influence
			// after the war.
			if (m_countryAfter != null)
			{
				Country country = m_countryAfter.GetComponent<Country>();
				if (country != null)
				{
					country.SetInfluence(warCountryState.war_country_after_influence_ussr, warCountryState.war_country_after_influence_usa);
				}

				m_countryAfter.transform.SetParent(m_rightCountryResultLocator.transform, false);
				m_countryAfter.transform.localPosition = Vector3.zero;
			}
		}
		else
		{
			m_rightSidePreview.SetActive(true);
			m_rightSideResult.SetActive(false);
			
			// Faces 1 to fail_target_max - 1 fail. Target 4 with modifier +1 gives fail_target_max
			// 3, so failure dice 1 and 2 show, failure is (2*100)/6 = 33% and success is (4*100)/6
			// = 66%. Integer division truncates, so the two can sum below 100.
			int fail_target_max = warCountryState.war_success_roll_target;
			fail_target_max -= die_modifier;

			int roll_Index = 1;
			// The first loop shows failure dice below fail_target_max, bounded by the array
			// length; the second hides the rest.
			for (; roll_Index < fail_target_max && roll_Index <= m_FailureDiceLocators.Length; ++roll_Index)
			{
				if (m_FailureDiceLocators[roll_Index - 1] != null)
				{
					m_FailureDiceLocators[roll_Index - 1].SetActive(true);
				}
			}
			
			for (; roll_Index <= m_FailureDiceLocators.Length; ++roll_Index)
			{
				if (m_FailureDiceLocators[roll_Index - 1] != null)
				{
					m_FailureDiceLocators[roll_Index - 1].SetActive(false);
				}
			}
			
			int failurePercentage = ((fail_target_max - 1) * 100) / 6;
			// Capped at 100 when target minus modifier is 8 or more.
			if (failurePercentage > 100)
			{
				failurePercentage = 100;
			}
			
			m_FailureChanceText.text = failurePercentage.ToString() + "%";
			
			roll_Index = 1;
			// Success dice mirror the failure dice: those below fail_target_max are hidden and the
			// rest shown.
			for (; roll_Index < fail_target_max && roll_Index <= m_SuccessDiceLocators.Length; ++roll_Index)
			{
				if (m_SuccessDiceLocators[roll_Index - 1] != null)
				{
					m_SuccessDiceLocators[roll_Index - 1].SetActive(false);
				}
			}
			
			for (; roll_Index <= m_SuccessDiceLocators.Length; ++roll_Index)
			{
				if (m_SuccessDiceLocators[roll_Index - 1] != null)
				{
					m_SuccessDiceLocators[roll_Index - 1].SetActive(true);
				}
			}
			
			int successPercentage = ((7 - fail_target_max) * 100) / 6;
			// Floored at 0 when fail_target_max is above 7 and no face can succeed.
			if (successPercentage < 0)
			{
				successPercentage = 0;
			}
			
			m_SuccessChanceText.text = successPercentage.ToString() + "%";
			
			// Destroy the existing temp countries
			if (m_countryAfter != null)
			{
				DestroyImmediate(m_countryAfter);
			}
			
			// Spawn the temporary "after" country
			m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);
			if (m_countryAfter != null)
			{
				Country country = m_countryAfter.GetComponent<Country>();
				if (country != null)
				{
					country.SetInfluence(warCountryState.war_country_after_influence_ussr, warCountryState.war_country_after_influence_usa);
				}
				// In preview the after country sits under the preview locator instead of the
				// result locator.
				m_countryAfter.transform.SetParent(m_rightCountryPreviewLocator.transform, false);
				m_countryAfter.transform.localPosition = Vector3.zero;
			}
			
			if (m_Preview_MilOpsText != null)
			{
				m_Preview_MilOpsText.text = warCountryState.war_military_ops_gain.ToString();
			}
			
			// Preview shows the gain for the war player's side only, without storing it, so Check
			// animates nothing after a preview.
			if (bIsUSA == true)
			{
				if (m_Preview_VP_Display_USSR != null)
				{
					m_Preview_VP_Display_USSR.SetActive(false);
				}
				
				if (m_Preview_VP_Display_USA != null)
				{
					m_Preview_VP_Display_USA.SetActive(true);
				}
				
				if (m_Preview_VP_Text_USA != null)
				{
					m_Preview_VP_Text_USA.text = warCountryState.war_victory_point_gain.ToString("D2");
				}
			}
			else
			{
				if (m_Preview_VP_Display_USA != null)
				{
					m_Preview_VP_Display_USA.SetActive(false);
				}
				
				if (m_Preview_VP_Display_USSR != null)
				{
					m_Preview_VP_Display_USSR.SetActive(true);
				}
				
				if (m_Preview_VP_Text_USSR != null)
				{
					m_Preview_VP_Text_USSR.text = warCountryState.war_victory_point_gain.ToString("D2");
				}
			}
		}
	}

	public void ReturnCard()
	{
		// Destroys the temporary card immediately; nulling the field makes repeated calls do
		// nothing.
		if (m_playedCard != null)
		{
			DestroyImmediate(m_playedCard);
			m_playedCard = null;
		}
	}

}
