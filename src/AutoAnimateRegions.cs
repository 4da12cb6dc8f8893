/*
 * Each frame this lights only the one of six region highlights that matches the map's auto
 * position, and it forwards region button presses to the map, which it finds lazily by scene path.
 */
using UnityEngine;

public class AutoAnimateRegions : MonoBehaviour {

	public GameObject[] m_OnStates;
	TransformMap m_map;

	void Start () {
	}

	void Update () {

		if(m_map == null)
		{
			var t = GameObject.Find("/MapCanvas/Map");
			if(t != null)
			{
				m_map = t.GetComponent<TransformMap>();
			}
		}
		
		// An index of -1 matches no slot, so all six highlights stay off while no map is found.
		int index = -1;

		if(m_map != null)
		{
			index = m_map.GetAutoPosition();
		}

		for(int i = 0; i < 6; ++i)
		{
			m_OnStates[i].SetActive(i == index);
		}
	}

	public void OnRegionButtonPresed(int regionIndex)
	{
		if(m_map == null)
		{
			var t = GameObject.Find("/MapCanvas/Map");
			if(t != null)
			{
				m_map = t.GetComponent<TransformMap>();
			}
		}
		
		if(m_map != null)
		{
			m_map.AutoAnimateToRegion(regionIndex, true);
		}
	}
}
