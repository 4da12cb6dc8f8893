/*
 * Scrolls a ScrollRect (the credits) from top to bottom at a steady speed, once; ResetScroll starts
 * it again from the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRect_AutoScroll : MonoBehaviour
{
	public ScrollRect m_scrollRect;
	public float m_scrollDuration = 60.0f;	// seconds from top to bottom
	public float m_startDelay = 1.0f;		// seconds at the top before scrolling

	private float m_elapsedTime;

	public void ResetScroll()
	{
		m_elapsedTime = 0.0f;
		m_scrollRect.verticalNormalizedPosition = 1.0f;
	}

	void Update()
	{
		m_elapsedTime += Time.deltaTime;
		if (m_elapsedTime > m_startDelay && m_scrollDuration > 0.0f)
		{
			m_scrollRect.verticalNormalizedPosition = Mathf.Clamp01(1.0f - (m_elapsedTime - m_startDelay) / m_scrollDuration);
		}
	}
}
