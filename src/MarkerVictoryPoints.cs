using UnityEngine;
using UnityEngine.UI;

public class MarkerVictoryPoints : MonoBehaviour
{
	public GameObject					m_VictoryPointsBase_USSR;
	public Text							m_VictoryPointsText_USSR;

	public GameObject					m_VictoryPointsBase_US;
	public Text							m_VictoryPointsText_US;

	//=========================================================================
	// Start
	//	Local initialisation
	//=========================================================================
	void Start()
	{
	}

	//=========================================================================
	// SetOff
	//	Set to the off state
	//=========================================================================
	public void SetOff()
	{
		// Hide each image
		if (m_VictoryPointsBase_USSR != null)
		{
			m_VictoryPointsBase_USSR.SetActive(false);
		}
		if (m_VictoryPointsBase_US != null)
		{
			m_VictoryPointsBase_US.SetActive(false);
		}
	}

	//=========================================================================
	// SetVictoryPoints
	//	Based on whether the VP sign is negative or positive, set the correct
	//	graphic type and text value
	//=========================================================================
	public void SetVictoryPoints(int vp)
	{
		// Hide each image
		if (m_VictoryPointsBase_USSR != null)
		{
			m_VictoryPointsBase_USSR.SetActive(vp < 0);
		}
		if (m_VictoryPointsBase_US != null)
		{
			m_VictoryPointsBase_US.SetActive(vp > 0);
		}

		// Selectively update the text
		if (vp < 0)
		{
			// USSR
			if (m_VictoryPointsText_USSR != null)
			{
				vp = -vp;
				m_VictoryPointsText_USSR.text = "+" + vp.ToString();
			}
		}
		else if (vp > 0)
		{
			// US
			if (m_VictoryPointsText_US != null)
			{
				m_VictoryPointsText_US.text = "+" + vp.ToString();
			}
		}
	}
}
