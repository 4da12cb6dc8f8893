/*
 * Shows one help panel at a time. m_helpPanels is indexed by HelpPanels values, so its order must
 * match the enum, and m_ActiveHelpPanel together with m_bDisplayingPanel tracks which panel is
 * open. Each section button toggles its own panel and closes any other. The help button closes
 * whatever is open, or else picks a panel from the active popup.
 */
using UnityEngine;

public class Help_Popups : MonoBehaviour
{
	public enum HelpPanels
	{
		NONE = -1,
		INFLUENCE,
		COUP,
		REALIGNMENT,
		WAR,
		TURNTRACK,
		SPACERACE,
		DEFCON,
		BEARTRAP,
		LATEWAR,
		CCW,
		SCORING,
		STANDARD
	}

	public GameObject[]		m_helpPanels;
	public PopupManager		m_popupManager;
	public GameObject		m_helpButton;

	private HelpPanels		m_ActiveHelpPanel = HelpPanels.NONE;
	/// <summary>
	/// Used for popups with no mapped panel; as an enum field it starts at 0, which is INFLUENCE,
	/// until SetPanelToDisplay is called.
	/// </summary>
	private HelpPanels		m_PanelToDisplayFromRules;
	private bool			m_bDisplayingPanel = false;


	void Start ()
	{
		// The button shows unless the Option_ShowHelpButton preference is 0, and it is hidden in a
		// tutorial game whatever the preference.
		int displayButton = PlayerPrefs.GetInt ("Option_ShowHelpButton", 1);
		m_helpButton.SetActive (displayButton != 0);

		if (TwilightLib.GetIsTutorialGame ())
			m_helpButton.SetActive (false);
	}
	

	void Update ()
	{
	}

	public void		SetPanelToDisplay (HelpPanels newPanel)
	{
		m_PanelToDisplayFromRules = newPanel;
	}

	public void		OnCCWHelpPressed ()
	{
		// Pressing the button of the open panel closes it; otherwise any open panel is hidden
		// before this one opens.
		if (m_ActiveHelpPanel == HelpPanels.CCW)
		{
			m_bDisplayingPanel = false;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (false);
			m_ActiveHelpPanel = HelpPanels.NONE;
		}
		else
		{
			if (m_bDisplayingPanel)
				m_helpPanels[(int)m_ActiveHelpPanel].SetActive (false);
			m_bDisplayingPanel = true;
			m_ActiveHelpPanel = HelpPanels.CCW;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (true);
		}
	}

	public void		OnLateWarHelpPressed ()
	{
		if (m_ActiveHelpPanel == HelpPanels.LATEWAR)
		{
			m_bDisplayingPanel = false;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (false);
			m_ActiveHelpPanel = HelpPanels.NONE;
		}
		else
		{
			if (m_bDisplayingPanel)
				m_helpPanels[(int)m_ActiveHelpPanel].SetActive (false);
			m_bDisplayingPanel = true;
			m_ActiveHelpPanel = HelpPanels.LATEWAR;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (true);
		}
	}

	public void		OnStandardHelpPressed ()
	{
		if (m_ActiveHelpPanel == HelpPanels.STANDARD)
		{
			m_bDisplayingPanel = false;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (false);
			m_ActiveHelpPanel = HelpPanels.NONE;
		}
		else
		{
			if (m_bDisplayingPanel)
				m_helpPanels[(int)m_ActiveHelpPanel].SetActive (false);
			m_bDisplayingPanel = true;
			m_ActiveHelpPanel = HelpPanels.STANDARD;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (true);
		}
	}

	public void		OnHelpButonPressed ()
	{
		// Any open panel is closed, whichever one it is.
		if (m_bDisplayingPanel)
		{
			m_bDisplayingPanel = false;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (false);
			m_ActiveHelpPanel = HelpPanels.NONE;
		}
		else
		{
			// Determine what panel needs to be displayed.
			switch (m_popupManager.GetActivePopup ())
			{
				case EPopups.COUP:
				m_ActiveHelpPanel = HelpPanels.COUP;
				break;

				case EPopups.REALIGN:
				m_ActiveHelpPanel = HelpPanels.REALIGNMENT;
				break;

				case EPopups.SCORING:
				m_ActiveHelpPanel = HelpPanels.SCORING;
				break;
			
				case EPopups.WAR:
				m_ActiveHelpPanel = HelpPanels.WAR;
				break;
			
				case EPopups.DETAILS_TURN_TRACK:
				m_ActiveHelpPanel = HelpPanels.TURNTRACK;
				break;
			
				case EPopups.SPACE_RACE:
				case EPopups.DETAILS_SPACE_RACE:
				m_ActiveHelpPanel = HelpPanels.SPACERACE;
				break;

				case EPopups.DEFCON:
				case EPopups.DETAILS_DEFCON:
				m_ActiveHelpPanel = HelpPanels.DEFCON;
				break;

				// Popups not listed here fall back to the panel set by SetPanelToDisplay.
				default:
				m_ActiveHelpPanel = m_PanelToDisplayFromRules;
				break;
			}

			m_bDisplayingPanel = true;
			m_helpPanels[(int)m_ActiveHelpPanel].SetActive (true);
		}
	}

	public bool		GetIsDisplayingHelp ()
	{
		return m_bDisplayingPanel;
	}
}
