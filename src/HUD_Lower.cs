/*
 * Switches the lower tray between three card piles (hand, discard and removed) by activating one
 * root node and hiding the other two, and tints the tray by superpower. Each display method
 * records the chosen state, so GetCurrentDisplayState and SetDisplayState let callers save and
 * restore the view. The hand pile is shown at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_Lower : MonoBehaviour
{
	#region Internal Data Structures

	//the different card piles we can display
	public enum DisplayState
	{
		E_NONE_DISPLAY,
		E_HAND_DISPLAY,
		E_DISCARD_DISPLAY,
		E_REMOVED_DISPLAY
	}
	
	#endregion //!< internal data structures

	/// <summary>
	/// Optional: SetTrayColors returns early when this is unassigned.
	/// </summary>
	[SerializeField] private ColorBySuperPower m_colorizer;

	public GameObject m_handDisplayRootNode;
	public GameObject m_discardDisplayRootNode;
	public GameObject m_removedDisplayRootNode;
	
	public ScrollRect m_handDisplayScrollView;
	public ScrollRect m_discardDisplayScrollView;
	public ScrollRect m_removedDisplayScrollView;

	public HorizontalLayoutGroup m_handDisplayGrid;
	public HorizontalLayoutGroup m_discardDisplayGrid;
	public HorizontalLayoutGroup m_removedDisplayGrid;
	
	private DisplayState m_currentDisplayState;

	#region Overrides
	
	void Start ()
	{
		OnClickDisplayHandCards();
	}	

	#endregion //!< overrides

	public void SetTrayColors(EPlayer player)
	{
		if(m_colorizer==null) {return;}
		// US colorizes with true and EPlayer.FIRST with false; any other value leaves the colors
		// unchanged.
		if(player == EPlayer.US)
		{
			m_colorizer.Colorize(true);
		}
		else if(player == EPlayer.FIRST)
		{
			m_colorizer.Colorize(false);
		}
	}
	
	#region Display functions

	public void OnClickDisplayHandCards()
	{
		m_currentDisplayState = DisplayState.E_HAND_DISPLAY;
		m_handDisplayRootNode.SetActive(true);
		m_discardDisplayRootNode.SetActive(false);
		m_removedDisplayRootNode.SetActive(false);
		
		// Asks the layout group to recompute its horizontal layout input now that its root is
		// active.
		m_handDisplayGrid.CalculateLayoutInputHorizontal();
	}

	public void OnClickDisplayDiscardCards()
	{
		m_currentDisplayState = DisplayState.E_DISCARD_DISPLAY;
		m_handDisplayRootNode.SetActive(false);
		m_discardDisplayRootNode.SetActive(true);
		m_removedDisplayRootNode.SetActive(false);
		
		// A value of 1 scrolls the discard view to its right end.
		m_discardDisplayScrollView.horizontalNormalizedPosition = 1f;
		m_discardDisplayGrid.CalculateLayoutInputHorizontal();
	}

	public void OnClickDisplayRemovedCards()
	{
		m_currentDisplayState = DisplayState.E_REMOVED_DISPLAY;
		m_handDisplayRootNode.SetActive(false);
		m_discardDisplayRootNode.SetActive(false);
		m_removedDisplayRootNode.SetActive(true);
		
		m_removedDisplayGrid.CalculateLayoutInputHorizontal();
	}

	public void ResetDiscardScroll()
	{
		m_discardDisplayScrollView.horizontalNormalizedPosition = 1f;
	}
	
	#endregion //!< display functions

	public DisplayState GetCurrentDisplayState() { return m_currentDisplayState; }

	public void SetDisplayState(DisplayState state)
	{
		// E_NONE_DISPLAY has no case, so it changes neither the stored state nor which pile is
		// shown.
		switch(state)
		{
			case DisplayState.E_HAND_DISPLAY: OnClickDisplayHandCards(); break;
			case DisplayState.E_DISCARD_DISPLAY: OnClickDisplayDiscardCards(); break;
			case DisplayState.E_REMOVED_DISPLAY: OnClickDisplayRemovedCards(); break;
		}
	}	
}
