/*
 * The list of screen resolutions on the settings screen: one button per resolution the screen
 * offers, labelled "WxH". Pressing one passes that resolution to the click listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIC_ScreenResolutionList : MonoBehaviour
{
	public GameObject m_resolutionButtonPrefab;	// a Button with a Text child
	public Transform m_contentContainer;

	private Action<Resolution> m_clickListener;
	private List<GameObject> m_buttons = new List<GameObject>();

	public void PopulateScreenResolutionList()
	{
		for (int i = 0; i < m_buttons.Count; ++i)
		{
			Destroy(m_buttons[i]);
		}
		m_buttons.Clear();

		Resolution[] resolutions = Screen.resolutions;
		for (int i = 0; i < resolutions.Length; ++i)
		{
			// Refresh rates give the same size more than once
			bool bListed = false;
			for (int j = 0; j < i; ++j)
			{
				if (resolutions[j].width == resolutions[i].width && resolutions[j].height == resolutions[i].height)
				{
					bListed = true;
					break;
				}
			}
			if (bListed)
			{
				continue;
			}

			Resolution resolution = resolutions[i];
			GameObject buttonObject = Instantiate(m_resolutionButtonPrefab);
			buttonObject.transform.SetParent(m_contentContainer);
			buttonObject.transform.localScale = Vector3.one;
			buttonObject.name = resolution.width + "x" + resolution.height;
			buttonObject.GetComponentInChildren<Text>().text = resolution.width + "x" + resolution.height;
			buttonObject.GetComponent<Button>().onClick.AddListener(() => OnResolutionPressed(resolution));
			m_buttons.Add(buttonObject);
		}
	}

	public void SetClickListener(Action<Resolution> listener)
	{
		m_clickListener = listener;
	}

	private void OnResolutionPressed(Resolution resolution)
	{
		if (m_clickListener != null)
		{
			m_clickListener(resolution);
		}
	}
}
