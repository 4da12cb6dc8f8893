/*
 * Shows the coup popup: it reads one coup's state from the native game library, fills in the
 * played card, the cards that change the roll, the target country and the DEFCON outcome, and then
 * sets which action buttons are visible. UpdateDisplay does most of the work. It pins a byte
 * buffer, has TwilightLib write a PlayerCoupCountryState into it, and builds one of three views
 * from that struct: a preview of all six die results, a single result, or an original roll next to
 * a reroll. The card and country objects it creates are kept in fields until ReturnCard and Reset
 * destroy them. The button handlers send the player's choice back through GameOptions hints or the
 * selected country ID, then close the popup through the popup manager.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;



using System;




using System.Runtime.InteropServices;





/// <summary>
/// Popup for a coup action. The serialized references are wired in the scene. The private fields
/// hold the temporary objects created for the current display, so a later UpdateDisplay or Reset
/// can destroy them before new ones are made.
/// </summary>
public class ActionPopup_Coup : Popup_Base

{

	// ============================================================================================

	// Public Constants

	// ============================================================================================

	public const int k_maxDataSize = 256;



	// ============================================================================================

	// Public Variables

	// ============================================================================================

	public GenericInfluence[] m_rolls;

	/// <summary>
	/// Slot where the temporary copy of the card that started the coup is placed.
	/// </summary>
	public AnimationLocator m_cardLocator;

	/// <summary>
	/// One locator per slot for a card that changes the coup roll. Its length sets how many such
	/// cards can be shown and the size of m_affectingCards.
	/// </summary>
	public AnimationLocator[] m_affectingCardLocators;



	public GameObject m_USSR_Display;

	public GameObject m_USA_Display;

	public Text m_titleText;

	public Text m_leftText;

	public Text m_centerText;

	public Text m_rightText;

	public GameObject m_defcon;

	public Text m_defconText;

	public GameObject m_centerCountryLocator;

	public GameObject m_rightCountryLocator;

	public GameObject m_rightSidePreview;



	public Color m_colorBlue;

	public Color m_colorRed;

	public Sprite[] m_dieSprites;



	[SerializeField] GameObject m_DisplayResult;

	public GameObject m_DisplayResultCountryLocator;

	[SerializeField] GameObject m_DisplayResultDie;

	[SerializeField] GameObject m_DisplayResultMessage;

	[SerializeField] Text m_DisplayResultMessageText;



	[SerializeField] GameObject m_DisplayReroll;

	public GameObject m_DisplayRerollCountryLocator;

	[SerializeField] GameObject m_DisplayRerollOriginalDie;

	[SerializeField] GameObject m_DisplayRerollOriginalMessage;

	[SerializeField] Text m_DisplayRerollOriginalMessageText;

	[SerializeField] GameObject m_DisplayRerollFinalDie;

	[SerializeField] GameObject m_DisplayRerollFinalMessage;

	[SerializeField] Text m_DisplayRerollFinalMessageText;

	[SerializeField] GameObject m_ActionButton_Cancel;

	[SerializeField] GameObject m_ActionButton_Check;

	[SerializeField] GameObject m_ActionButton_Roll;
	[SerializeField] GameObject m_ActionButton_DefconWarning;
	[SerializeField] GameObject m_ActionButton_Commit;

	[SerializeField] GameObject m_ActionButton_RerollCoup;
	[SerializeField] GameObject m_ActionButton_AcceptCoup;



	/// <summary>
	/// Temporary card created from coup_source_card_id. ReturnCard destroys it.
	/// </summary>
	GameObject m_playedCard;

	/// <summary>
	/// Created on first use with one entry per affecting-card locator, then reused. Each entry is
	/// the card currently shown in that slot.
	/// </summary>
	GameObject[] m_affectingCards;

	/// <summary>
	/// Temporary country showing the influence before the coup, parented under
	/// m_centerCountryLocator.
	/// </summary>
	GameObject m_countryBefore;
	/// <summary>
	/// Temporary country showing the influence after the coup, placed under the result locator or
	/// the reroll locator.
	/// </summary>
	GameObject m_countryAfter;

	/// <summary>
	/// Country passed to UpdateDisplay, cast to ushort. The Roll button sends it as an instance ID,
	/// and 0 means nothing is selected (Reset sets it back to 0).
	/// </summary>
	ushort m_SelectedCoupCountry = 0;



	// ============================================================================================

	// Public Methods

	// ============================================================================================

	public override void ActivatePopup()

	{

		this.gameObject.SetActive(true);

	}



	/// <summary>
	/// Hides the buttons, destroys all temporary cards and countries, and only then deactivates the
	/// popup, so the next display starts empty.
	/// </summary>
	public override void DismissPopup()

	{

		HidePopupButtons();



		Reset();



		this.gameObject.SetActive(false);

	}



	/// <summary>
	/// Each flag test can override what ShowPopupButtons set. The tests run in order, so a later
	/// one wins: ForceContinue turns Roll back on after NoRoll hid it, and ForceOK turns Check back
	/// on after NoContinue hid it.
	/// </summary>
	public override void HandleTutorialFlags(uint tutorialFlags)

	{


		// cancel did not fall through to op selection
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoButtons) != 0u) {
			if (m_ActionButton_Cancel != null)
			{
				m_ActionButton_Cancel.SetActive(false);
			}
		}

		// die has already been rolled
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoRoll) != 0u)
		{
			if (m_ActionButton_Roll != null) {
				m_ActionButton_Roll.SetActive(false);
			}
			if (m_ActionButton_DefconWarning != null) {
				m_ActionButton_DefconWarning.SetActive(false);
			}
		}

		// no pending hints
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_NoContinue) != 0u)
		{
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(false);
			}
		}

		// select country
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_ForceContinue) != 0u)
		{
			if (m_ActionButton_Roll != null)
			{
				m_ActionButton_Roll.SetActive(true);
			}
			if (m_ActionButton_DefconWarning != null)
			{
				m_ActionButton_DefconWarning.SetActive(false);
			}
		}

		// idle
		if ((tutorialFlags & (uint)eHintsPanelFlags.HintsFlag_ForceOK) != 0u)
		{
			if (m_ActionButton_Check != null)
			{
				m_ActionButton_Check.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Turns off all seven action buttons. Any reference left unassigned in the scene is skipped.
	/// </summary>
	public void HidePopupButtons(){

		if (m_ActionButton_Cancel != null) {
			m_ActionButton_Cancel.SetActive (false);
		}
		if (m_ActionButton_Check != null) {
			m_ActionButton_Check.SetActive (false);
		}
		if (m_ActionButton_Roll != null) {
			m_ActionButton_Roll.SetActive (false);
		}
		if (m_ActionButton_DefconWarning != null) {
			m_ActionButton_DefconWarning.SetActive (false);
		}
		if (m_ActionButton_RerollCoup != null) {
			m_ActionButton_RerollCoup.SetActive (false);
		}
		if (m_ActionButton_Commit != null) {
			m_ActionButton_Commit.SetActive (false);
		}
		if (m_ActionButton_AcceptCoup != null) {
			m_ActionButton_AcceptCoup.SetActive (false);
		}
	}

	/// <summary>
	/// Sets up three button layouts. The first is a result where a reroll can still be chosen: Roll
	/// and Reroll are shown, and Commit and Accept only when the commit hint can be selected. The
	/// second is a result with no reroll, which shows only Check. The third is before any roll,
	/// which shows Cancel and Roll, plus the DEFCON warning button when bDefconWarning is set.
	/// </summary>
	public void ShowPopupButtons(bool bIsResult, bool bDefconWarning){
		if (bIsResult) {
			if (GameOptions.IsSelectableHint ((int)EHints.SELECT_POPUP_COUP_REROLL)) {
				//update reroll button to "roll"
				if (m_ActionButton_Roll != null) {
					m_ActionButton_Roll.SetActive (true);
				}
				if (m_ActionButton_RerollCoup!= null) {
					m_ActionButton_RerollCoup.SetActive (true);
				}
				if (m_ActionButton_Commit != null) {
					m_ActionButton_Commit.SetActive (GameOptions.IsSelectableHint ((int)EHints.SELECT_POPUP_COUP_COMMIT));
				}
				if (m_ActionButton_AcceptCoup != null) {
					m_ActionButton_AcceptCoup.SetActive (GameOptions.IsSelectableHint ((int)EHints.SELECT_POPUP_COUP_COMMIT));
				}
				if (m_ActionButton_Check != null) {
					m_ActionButton_Check.SetActive (false);
				}
				if (m_ActionButton_Cancel != null) {
					m_ActionButton_Cancel.SetActive (false);
				}
				if (m_ActionButton_DefconWarning != null) {
					m_ActionButton_DefconWarning.SetActive (false);
				}
			} 
			else {
				if (m_ActionButton_Check != null) {
					m_ActionButton_Check.SetActive (true);
				}
				if (m_ActionButton_Cancel != null) {
					m_ActionButton_Cancel.SetActive (false);
				}
				if (m_ActionButton_Roll != null) {
					m_ActionButton_Roll.SetActive (false);
				}
				if (m_ActionButton_DefconWarning != null) {
					m_ActionButton_DefconWarning.SetActive (false);
				}
				if (m_ActionButton_RerollCoup!= null) {
					m_ActionButton_RerollCoup.SetActive (false);
				}
				if (m_ActionButton_Commit != null) {
					m_ActionButton_Commit.SetActive (false);
				}
				if (m_ActionButton_AcceptCoup != null) {
					m_ActionButton_AcceptCoup.SetActive (false);
				}
			}
		} 

		else {
			if (m_ActionButton_Cancel != null) {
				m_ActionButton_Cancel.SetActive (true);
			}
			if (m_ActionButton_Roll != null) {
				m_ActionButton_Roll.SetActive (true);
			}
			if (m_ActionButton_DefconWarning != null) {
				m_ActionButton_DefconWarning.SetActive (bDefconWarning);
			}
			if (m_ActionButton_Check != null) {
				m_ActionButton_Check.SetActive (false);
			}
			if (m_ActionButton_RerollCoup!= null) {
				m_ActionButton_RerollCoup.SetActive (false);
			}
			if (m_ActionButton_Commit != null) {
				m_ActionButton_Commit.SetActive (false);
			}
			if (m_ActionButton_AcceptCoup != null) {
				m_ActionButton_AcceptCoup.SetActive (false);
			}
		}
	}

	// ============================================================================================

	// On Action Button Cancel
	// ============================================================================================
	public override void OnActionButtonCancel() {

		// Sends the cancel choice only when the game currently offers it. The popup closes either
		// way.
		if (GameOptions.IsSelectableHint ((int)EHints.SELECT_POPUP_COUP_CANCEL)) {
			GameOptions.SelectOptionByHint ((int)EHints.SELECT_POPUP_COUP_CANCEL);
		}

		m_PopupManager.SetPopup(EPopups.NONE);
	}

	// ============================================================================================

	// On Action Button Check
	// ============================================================================================
	public override void OnActionButtonCheck()
	{
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	// ============================================================================================

	// On Action Button Roll
	// ============================================================================================
	public override void OnActionButtonRoll(){

		// A pending reroll choice takes priority. Otherwise the stored country is selected, and
		// only if it is set and the game will accept it as an option.
		if (GameOptions.IsSelectableHint ((int)EHints.SELECT_POPUP_COUP_REROLL)) {
			GameOptions.SelectOptionByHint ((int)EHints.SELECT_POPUP_COUP_REROLL);
		} 
		else {
			if (m_SelectedCoupCountry != 0 && GameOptions.IsSelectableInstanceID (m_SelectedCoupCountry)) {
				GameOptions.SelectOptionByInstanceID (m_SelectedCoupCountry);
			}
		}
		
		m_PopupManager.SetPopup(EPopups.NONE);

	}

	// ============================================================================================

	// On Action Button Commit
	// ============================================================================================
	public override void OnActionButtonCommit(){

		// The commit choice is sent, then the move buffer is committed, then the waiting message
		// is set. After that, the achievement queue is flushed if the scene's TwilightStruggle
		// object has an achievement manager.
		if (GameOptions.IsSelectableHint ((int)EHints.SELECT_POPUP_COUP_COMMIT)) {
		
			GameOptions.SelectOptionByHint ((int)EHints.SELECT_POPUP_COUP_COMMIT);

			// Unfortunately, this popup breaks the black box approach for moves at this low DRY level, so we need to call CommitTemporaryMoveBuffer
			// explicitly here.

			TwilightLib.CommitTemporaryMoveBuffer ();
			GameOptions.SetWaitingMessage ();

			TwilightStruggle twilightStruggle = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
			if (twilightStruggle != null && twilightStruggle.m_achievementManager != null) {
				twilightStruggle.m_achievementManager.CommitQueue ();
			}
		}

			// Runs whether or not the commit hint could be selected, so the popup always closes.
			m_PopupManager.SetPopup(EPopups.NONE);

	}



// ============================================================================================

	// Reset
	// ============================================================================================
	public void Reset()
	{

		// DestroyImmediate removes the object at once, so no stale country remains under a locator
		// when a new display is built in the same frame.
		if (m_countryBefore != null)
		{

			UnityEngine.Object.DestroyImmediate(m_countryBefore);

			m_countryBefore = null;

		}

		if (m_countryAfter != null)
		{

			UnityEngine.Object.DestroyImmediate(m_countryAfter);

			m_countryAfter = null;

		}

		// Also destroys the played card and every affecting card.
		ReturnCard();



		m_SelectedCoupCountry = 0;
	}



	// ============================================================================================

	// UpdateResultDie
	// ============================================================================================
	public void UpdateResultDie( int dieResult, bool bIsUSA, string message )
	{

		// The die object is always activated. The sprite and tint change only for values 1 to 6,
		// which map to m_dieSprites[0] to [5]. Any other value leaves whatever the image showed
		// before.
		if (m_DisplayResultDie != null)
		{

			m_DisplayResultDie.SetActive(true);



			if (dieResult > 0 && dieResult < 7) {



				var colorAndImage			= m_DisplayResultDie.GetComponent<Image>();



				colorAndImage.color			= bIsUSA ? m_colorBlue : m_colorRed;

				colorAndImage.sprite		= m_dieSprites[dieResult - 1];



			}

		}



		if (m_DisplayResultMessage != null)
		{

			// message must not be null. A zero-length message hides the message panel, but the
			// text is still assigned below.
			m_DisplayResultMessage.SetActive( message.Length > 0 );

		}



		if (m_DisplayResultMessageText != null)
		{

			m_DisplayResultMessageText.text = message;

		}

	}



	// ============================================================================================

	// UpdateRerollDie
	// ============================================================================================
	public void UpdateRerollDie( int dieResultOriginal, int dieResultFinal, bool bIsUSA, string messageOriginal, string messageFinal )
	{

		// Same die handling as UpdateResultDie, applied to two dice. The original die is shown on
		// the left and the final die on the right, each with its own message panel.
		if (m_DisplayRerollOriginalDie != null)
		{

			m_DisplayRerollOriginalDie.SetActive(true);

			if (dieResultOriginal > 0 && dieResultOriginal < 7) {
	
				var colorAndImage			= m_DisplayRerollOriginalDie.GetComponent<Image>();
	
				colorAndImage.color			= bIsUSA ? m_colorBlue : m_colorRed;
				colorAndImage.sprite		= m_dieSprites[dieResultOriginal - 1];

			}

		}



		if (m_DisplayRerollOriginalMessage != null)
		{
			m_DisplayRerollOriginalMessage.SetActive( messageOriginal.Length > 0 );
		}



		if (m_DisplayRerollOriginalMessageText != null)
		{
			m_DisplayRerollOriginalMessageText.text = messageOriginal;
		}



		if (m_DisplayRerollFinalDie != null)
		{

			m_DisplayRerollFinalDie.SetActive(true);



			if (dieResultFinal > 0 && dieResultFinal < 7) {



				var colorAndImage = m_DisplayRerollFinalDie.GetComponent<Image>();

				colorAndImage.color			= bIsUSA ? m_colorBlue : m_colorRed;

				colorAndImage.sprite		= m_dieSprites[dieResultFinal - 1];

			}
		}



		if (m_DisplayRerollFinalMessage != null)
		{
			m_DisplayRerollFinalMessage.SetActive( messageFinal.Length > 0 );
		}



		if (m_DisplayRerollFinalMessageText != null)
		{
			m_DisplayRerollFinalMessageText.text = messageFinal;
		}

	}



	// ============================================================================================

	// UpdateDisplay
	// ============================================================================================
	public void UpdateDisplay(int currentPlayerID, int countryDefIndex, int rollResult)
	{
		// The cast to ushort keeps only the low 16 bits of countryDefIndex.
		m_SelectedCoupCountry = (ushort)countryDefIndex;
		// Update UI elements based on UOM data.



		bool bDefconWarning = false;

		TwilightStruggle twilightStruggle	= GameObject.Find ("/TwilightStruggle").GetComponent<TwilightStruggle>();



		// Buffer the native call writes the struct into. k_maxDataSize is passed as its capacity.
		byte[] data							= new byte[k_maxDataSize];



		// Pinning stops the garbage collector from moving the array while native code writes
		// through the raw pointer. The finally block always releases the pin, even if building the
		// display throws.
		GCHandle pinnedArray				= GCHandle.Alloc(data, GCHandleType.Pinned);
		try {

		IntPtr pointer						= pinnedArray.AddrOfPinnedObject();



		// Get info for next popup state. NOTE for now we are assuming that this popup has only one gamestate per instance.
		if (currentPlayerID != -1)
		{
			// When currentPlayerID is -1, the whole block is skipped. No card, country or DEFCON
			// text is set, but the buttons are still shown below.
			TwilightLib.GetGamePlayerCoupCountryState(currentPlayerID, countryDefIndex, pointer, k_maxDataSize);
			GameData.PlayerCoupCountryState poiCoup			= (GameData.PlayerCoupCountryState)Marshal.PtrToStructure(pointer, typeof(GameData.PlayerCoupCountryState));



			// Color with USA/USSR theme.
			bool bUSA = (twilightStruggle.m_GameWorld.GetSuperpowerFromPlayerID(poiCoup.coup_player_index) == EPlayer.US);

			// Play coup sound if the roll is not local player's
			if (rollResult == 0 || (twilightStruggle.m_GameWorld.GetSuperpowerFromPlayerID (poiCoup.coup_player_index) != GameWorld.m_LocalPlayerSuperpower)) {
				// The coup sound plays when there is no roll yet, or when the superpower that made
				// the coup is not the local one.
				twilightStruggle.m_musicHandler.PlaySoundEffect(SoundEffects.Coup);
			}

			Colorize(bUSA);

			if (m_USSR_Display != null) { m_USSR_Display.SetActive(!bUSA); }
			if (m_USA_Display  != null) { m_USA_Display.SetActive(bUSA); }

			// Calculate the actual country displayname to work around localisations that change case.
			string displayname = Country.GetCountryDisplayName(countryDefIndex).ToUpper();
			// A space is inserted after each character, working from the left. Inserting at
			// 2*index+1 steps past the spaces already added. For example, "CUBA" becomes "C UBA",
			// then "C U BA", then "C U B A", and finally "C U B A " with a trailing space.
			string spacer   = " ";
			int length      = displayname.Length;

			for (int index = 0; index < length; index++)
			{
				displayname = displayname.Insert((2 * index) + 1, spacer);
			}

			m_titleText.text = "M I L I T A R Y  C O U P  I N  " +  displayname;



			TwilightCardManager cardManager						= twilightStruggle.gameObject.GetComponent<TwilightCardManager>();



			m_playedCard										= cardManager.CreateTemporaryCard(poiCoup.coup_source_card_id);

			TwilightCard card									= m_playedCard.GetComponent<TwilightCard>();
			card.MakeFacedown(false);



			if (m_cardLocator != null) {

				m_cardLocator.PlaceAnimateObject(m_playedCard.GetComponent<AnimateObject>(), true, false, false);

			}



			m_playedCard.SetActive(true);



			// Total shown on the left: operations points plus operations bonus plus die roll
			// adjustment. For example, 3 + 1 + 0 gives 4.
			int opsModifier										= poiCoup.coup_operations_points + poiCoup.coup_operations_bonus;

			opsModifier											+= poiCoup.coup_die_roll_adjust;



			// prefill all the pertinent information.
			m_leftText.text										= opsModifier.ToString();

			// Everything added to the base operations points. For any coup, opsModifier equals
			// coup_operations_points + cardBonus, and the influence formulas below use cardBonus.
			int cardBonus			 							= poiCoup.coup_die_roll_adjust + poiCoup.coup_operations_bonus;

			int i = 0;



			// When the adjust count is 0, i stays 0 and the loop after this block hides every
			// locator.
			if( poiCoup.coup_operations_adjust_count > 0 ) {



				// display the cards affecting the ops, in m_affectingCards...


				if (m_affectingCards == null) {

					m_affectingCards = new GameObject[m_affectingCardLocators.Length];

				}



				for (i=0;i<poiCoup.coup_operations_adjust_count;i++) {



					int rawCardValue = poiCoup.coup_operations_adjust_id[i];



					// Each entry packs two 16-bit fields. The low half is the card instance ID and
					// the high half is the player. For example, 0x00020015 gives instance 0x15
					// (21) and player 2.
					int cardInstanceID = ((rawCardValue >> 0)  & 0xffff);

					int cardPlayer   = ((rawCardValue >> 16) & 0xffff);



					if( cardInstanceID >= TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE ) {	// Make sure this card is a real card and not a bitflag



						// Destroys any card left in this slot by an earlier display before putting
						// a new one there.
						if (m_affectingCards[i] != null) {

							UnityEngine.Object.DestroyImmediate(m_affectingCards[i]);

						}



						GameObject affectingCard									= cardManager.CreateTemporaryCard(cardInstanceID);



						// The card background is tinted by superpower only when the packed player
						// field is nonzero.
						if(affectingCard != null && cardPlayer != 0) {



							TwilightCard affectingCardDetails						= affectingCard.GetComponent<TwilightCard>();



							if(affectingCardDetails != null) {

							
								EPlayer superpower									= twilightStruggle.m_GameWorld.GetSuperpowerFromPlayerID(cardPlayer);

								cardManager.SetCardIconBackground(affectingCardDetails, superpower);

							}

						}



						m_affectingCardLocators[i].PlaceAnimateObject(affectingCard.GetComponent<AnimateObject>(), true, false, false);

						affectingCard.SetActive(true);

						m_affectingCardLocators[i].gameObject.SetActive(true);



						m_affectingCards[i] = affectingCard;

					} else {

						// Don't display used slots.
						m_affectingCardLocators[i].gameObject.SetActive(false);

					}

				}

			}



			// Clear remaining card locators.
			for (;i<m_affectingCardLocators.Length;i++) {

				m_affectingCardLocators[i].gameObject.SetActive(false);

			}



			if( m_countryBefore != null ) {

				UnityEngine.Object.DestroyImmediate(m_countryBefore);

			}



			// Destroying before recreating keeps one before-country at a time. It shows the
			// current stability and the influence before the coup.
			m_countryBefore = Country.CreateTemporaryCountry(countryDefIndex);



			if( m_countryBefore != null) {



				Country country = m_countryBefore.GetComponent<Country>();



				if(country != null) {

					country.SetStabilityValue(poiCoup.coup_country_stability);

					country.SetInfluence(poiCoup.coup_country_before_influence_ussr, poiCoup.coup_country_before_influence_usa);
				}

				m_countryBefore.transform.SetParent(m_centerCountryLocator.transform, false);
				m_countryBefore.transform.localPosition = Vector3.zero;
			}



			// Center shows the stability target the roll total is compared against. Right shows
			// the military operations the coup would add.
			m_centerText.text									= poiCoup.coup_stability_target.ToString();

			m_rightText.text									= poiCoup.coup_gain_military_ops.ToString();



			// A nonzero coup_die_reroll selects the reroll view. If it is 0 and rollResult is
			// nonzero, the single-result view is used. When both are 0, the six-outcome preview is
			// shown instead.
			if (poiCoup.coup_die_reroll != 0) {	// This is a rerolled display.



				m_rightSidePreview.SetActive(false);



				m_DisplayResult.SetActive(false);

				m_DisplayReroll.SetActive(true);



				if (m_countryAfter != null) {

					UnityEngine.Object.DestroyImmediate(m_countryAfter);

				}



				m_countryAfter = Country.CreateTemporaryCountry(countryDefIndex);



				if (m_countryAfter != null) {



					m_countryAfter.transform.SetParent(m_DisplayRerollCountryLocator.transform, false);

					m_countryAfter.transform.localPosition				= Vector3.zero;



					// Influence removed from the opponent is the roll total minus the target,
					// clamped at 0. Any excess beyond the opponent's influence is added to the
					// side that made the coup. For example, a USA coup with 3 ops, cardBonus 1,
					// roll 4 and target 4 gives a change of 4. If the USSR had 1 and the USA 0,
					// the USSR drops to 0 and the USA gets 3.
					int influenceChange									= poiCoup.coup_operations_points + cardBonus + rollResult - poiCoup.coup_stability_target;



					if (influenceChange < 0) {

						influenceChange = 0;

					}



					int newUSSR					= poiCoup.coup_country_before_influence_ussr;

					int newUSA					= poiCoup.coup_country_before_influence_usa;



					if (bUSA) {						// USA performed the coup



						if( influenceChange > newUSSR ) {

							newUSA			+= influenceChange - newUSSR;

							newUSSR			= 0;

						} else {

							newUSSR			-= influenceChange;

						}

					} else {						// USSR performed the coup



						if( influenceChange > newUSA ) {

							newUSSR			+= influenceChange - newUSA;

							newUSA			= 0;

						} else {

							newUSA			-= influenceChange;

						}

					}



					Country country											= m_countryAfter.GetComponent<Country>();



					if(country != null) {

						country.SetStabilityValue(poiCoup.coup_country_stability);

						country.SetInfluence(newUSSR, newUSA);
					}
				}



				// The left message is computed from coup_die_reroll and the right one from
				// coup_die_result. Each is a success when operations + bonus + adjust + die is
				// strictly greater than the stability target. The sound follows the second result.
				bool bDiceSuccess											= (poiCoup.coup_operations_points +

																				   poiCoup.coup_operations_bonus +

																				   poiCoup.coup_die_roll_adjust +

																				   poiCoup.coup_die_reroll -

																				   poiCoup.coup_stability_target > 0);



				string messageOriginal										= (bDiceSuccess) ? "SUCCESS!" : "FAILURE...";



				bDiceSuccess												= (poiCoup.coup_operations_points +

																				   poiCoup.coup_operations_bonus +

																				   poiCoup.coup_die_roll_adjust +

																				   poiCoup.coup_die_result -

																				   poiCoup.coup_stability_target > 0);



				string messageFinal											= (bDiceSuccess) ? "SUCCESS!" : "FAILURE...";



				UpdateRerollDie( poiCoup.coup_die_reroll, poiCoup.coup_die_result, bUSA, messageOriginal, messageFinal );



				twilightStruggle.m_musicHandler.PlaySoundEffect(bDiceSuccess ? SoundEffects.FlipOvation : SoundEffects.FlipFailure);

			} else if (rollResult != 0) {	// This is a non-rerolled display.



				m_rightSidePreview.SetActive(false);



				m_DisplayResult.SetActive(true);

				m_DisplayReroll.SetActive(false);



				if (m_countryAfter != null) {

					UnityEngine.Object.DestroyImmediate(m_countryAfter);

				}



				m_countryAfter											= Country.CreateTemporaryCountry(countryDefIndex);



				if (m_countryAfter != null) {



					m_countryAfter.transform.SetParent(m_DisplayResultCountryLocator.transform, false);

					m_countryAfter.transform.localPosition				= Vector3.zero;



					// Same influence calculation as the reroll view, but the country is placed
					// under the single-result locator.
					int influenceChange									= poiCoup.coup_operations_points + cardBonus + rollResult - poiCoup.coup_stability_target;



					if (influenceChange < 0) {

						influenceChange = 0;

					}



					int newUSSR			= poiCoup.coup_country_before_influence_ussr;

					int newUSA			= poiCoup.coup_country_before_influence_usa;



					if (bUSA) {						// USA performed the coup



						if( influenceChange > newUSSR ) {

							newUSA			+= influenceChange - newUSSR;

							newUSSR			= 0;

						} else {

							newUSSR			-= influenceChange;

						}

					} else {						// USSR performed the coup



						if( influenceChange > newUSA ) {

							newUSSR			+= influenceChange - newUSA;

							newUSA			= 0;

						} else {

							newUSA			-= influenceChange;

						}

					}



					Country country											= m_countryAfter.GetComponent<Country>();



					if(country != null) {

						country.SetStabilityValue(poiCoup.coup_country_stability);

						country.SetInfluence(newUSSR, newUSA);

					}

				}



				// Success needs a total strictly above the stability target. A tie counts as
				// FAILURE.
				bool bDiceSuccess											= (poiCoup.coup_operations_points +

																				   poiCoup.coup_operations_bonus +

																				   poiCoup.coup_die_roll_adjust +

																				   poiCoup.coup_die_result -

																				   poiCoup.coup_stability_target > 0);



				string message												= (bDiceSuccess) ? "SUCCESS!" : "FAILURE...";



				UpdateResultDie( poiCoup.coup_die_result, bUSA, message );



				twilightStruggle.m_musicHandler.PlaySoundEffect(bDiceSuccess ? SoundEffects.FlipOvation : SoundEffects.FlipFailure);
			} else {	// This is a non-rolled display



				m_rightSidePreview.SetActive(true);



				m_DisplayResult.SetActive(false);

				m_DisplayReroll.SetActive(false);



				// Used as the comparison threshold for the second argument passed to each m_rolls
				// entry below.
				int stability	= poiCoup.coup_country_stability;



				if(bUSA) {



					// m_rolls[i] previews the result for a die of i+1, so m_rolls needs at least
					// six entries. If the change exceeds the USSR influence, the excess goes to
					// the USA, and the flag is true when the new USA total is at least the
					// stability. Otherwise the flag compares the USSR's remaining lead to the
					// stability. For example, with 2 ops, bonus 0, target 4, USSR 2, USA 0 and
					// stability 2: a die of 1 gives USSR 2 with flag true, and a die of 6 gives
					// USA 2 with flag true.
					for (i=0;i<6;i++) {										// Calculate influence from USSR to USA.

						int dieroll=i+1;
						int influenceChange = poiCoup.coup_operations_points + cardBonus + dieroll - poiCoup.coup_stability_target;



						if (influenceChange < 0) {

							influenceChange = 0;

						}



						int overflow=0;						

						if (influenceChange > poiCoup.coup_country_before_influence_ussr) {

							overflow=influenceChange-poiCoup.coup_country_before_influence_ussr;

							influenceChange=poiCoup.coup_country_before_influence_ussr;

							m_rolls[i].SetInfluenceUSA(poiCoup.coup_country_before_influence_usa+overflow,((poiCoup.coup_country_before_influence_usa+overflow) >= stability));

						} else {

							overflow=0;										// NOTE overflow will not occur on this path.

							int influenceUSSR=(poiCoup.coup_country_before_influence_ussr-influenceChange);

							int ussrLead= (influenceUSSR - poiCoup.coup_country_before_influence_usa);

							m_rolls[i].SetInfluenceUSSR(influenceUSSR,(ussrLead >= stability));

						}

					}

				} else {
				
					// Mirror image of the USA loop, with the roles of the two superpowers swapped.
					for (i=0;i<6;i++) { 									// Calculate influence from USA to USSR.

						int dieroll=i+1;
						int influenceChange = poiCoup.coup_operations_points + cardBonus + dieroll - poiCoup.coup_stability_target;



						if (influenceChange < 0) {

							influenceChange = 0;

						}



						int overflow=0;						

						if (influenceChange > poiCoup.coup_country_before_influence_usa) {

							overflow=influenceChange-poiCoup.coup_country_before_influence_usa;

							influenceChange=poiCoup.coup_country_before_influence_usa;

							m_rolls[i].SetInfluenceUSSR(poiCoup.coup_country_before_influence_ussr+overflow,((poiCoup.coup_country_before_influence_ussr+overflow) >= stability));

						} else {

							overflow=0;										// NOTE overflow will not occur on this path.

							int influenceUSA=(poiCoup.coup_country_before_influence_usa-influenceChange);

							int usaLead= (influenceUSA - poiCoup.coup_country_before_influence_ussr);

							m_rolls[i].SetInfluenceUSA(influenceUSA,(usaLead >= stability));

						}

					}

				}

			}



			// set up the defcon options
			int defconPending									= TwilightLib.GetPendingDefconLevel(currentPlayerID);

			string sDefconMessage;

			Color colorDefcon;



			// The Cuban Missile Crisis message takes priority. It names the side that made the
			// coup, while the degrade message names the phasing player.
			if (poiCoup.coup_cuban_missile_crisis != 0) {

				sDefconMessage = "WARNING!\nCuban Missile Crisis!\n" + (bUSA ? "US" : "USSR") + " will Lose the Game!\n";
				colorDefcon = new Color32(0xF8,0x00,0x22,0xFF); //Red

				bDefconWarning = true;

			} else if (poiCoup.coup_degrade_defcon > 0) {

				defconPending									-= poiCoup.coup_degrade_defcon;



				int newDefConLevel								= poiCoup.coup_current_defcon - poiCoup.coup_degrade_defcon;



				sDefconMessage = "DEFCON Status\nwill degrade to " + newDefConLevel.ToString() + "!";



				// A new level of 1 or lower adds the loss line and sets the warning flag.
				if (newDefConLevel <= 1) {

					sDefconMessage								= sDefconMessage + "\n" + (twilightStruggle.m_GameWorld.GetSuperpowerFromPlayerID(poiCoup.coup_phasing_player) == EPlayer.US ? "US" : "USSR") + " will Lose the Game!\n";

					bDefconWarning								= true;

				}

				colorDefcon = new Color32(0xF8,0x00,0x22,0xFF); //Red
			} else {

				sDefconMessage = "DEFCON Status\nwill remain at " + poiCoup.coup_current_defcon.ToString();

				colorDefcon = new Color32(0xF0,0xF0,0xF0,0xFF); //White

			}

			m_defconText.color = colorDefcon;

			m_defconText.text = sDefconMessage;

			m_defcon.SetActive(true);



			// This check uses the pending level after degradation, so it can raise the warning
			// even when the DEFCON text gave none.
			if (defconPending <= 1) {

				bDefconWarning = true;

			}

		}



		} finally {
		pinnedArray.Free();
		}



		// A nonzero rollResult selects the result button layout. The warning flag only affects the
		// pre-roll layout.
		ShowPopupButtons( rollResult == 0 ? false : true, bDefconWarning );

	}



	// ============================================================================================

	// ReturnCard
	// ============================================================================================
	public void ReturnCard()
	{

		// Called from Reset. It destroys the played card and every affecting card, and clears the
		// references so they are never destroyed twice.
		if (m_playedCard != null)
		{

			UnityEngine.Object.DestroyImmediate(m_playedCard);

			m_playedCard = null;

		}



		if (m_affectingCards != null) {

			for (int i=0;i<m_affectingCards.Length;i++) {

				if (m_affectingCards[i] != null) {

					UnityEngine.Object.DestroyImmediate(m_affectingCards[i]);

					m_affectingCards[i] = null;

				}

			}

		}

	}

}
