/*
 * Shows one rulebook chapter at a time, chosen by a set of toggles whose index matches the chapter
 * index. m_bActive is held false while OnEnterMenu resets the toggles, so their change callbacks
 * do nothing until chapter 0 is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Rulebook : MonoBehaviour
{
    public GameObject[] m_RuleBookChapters = null;

    public Toggle[] m_Toggles = null;

    public AudioSource m_ToggleAudio = null;

    private bool m_bActive = false;

	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{

	}

    public void OnEnterMenu()
    {
        // Toggle changes below fire OnTogglePressed; this flag makes those calls return early.
        m_bActive = false;
        for( int i = 0; i < m_Toggles.GetLength(0); i++ )
        {
            m_Toggles[i].isOn = (i==0);
        }
        m_bActive = true;

        ShowRulebook(0);
    }
    public void OnExitMenu(bool bUnderPopup)
    {
    }

    public void OnTogglePressed()
    {
        if( false == m_bActive )
        {
            return;
        }

        // Figure out which one is pressed.
        int pressedindex = -1;
        int pressedcount = 0;
        for( int i = 0; i < m_Toggles.GetLength(0); i++ )
        {
            if( m_Toggles[i].isOn )
            {
                pressedindex = i;
                pressedcount++;
            }
        }

        // Acts only when exactly one toggle is on, so states with no toggle on or several on are
        // ignored.
        if( (pressedindex < 0) || (pressedcount != 1) )
        {
            // bogus state!
            return;
        }

        m_ToggleAudio.Play();
        ShowRulebook(pressedindex);
    }

    public void ShowRulebook(int chapterIndex)
    {
        if( false == m_bActive )
        {
            return;
        }

        if( m_RuleBookChapters != null )
        {
            for( int i = 0; i < m_RuleBookChapters.GetLength(0); i++ )
            {
                m_RuleBookChapters[i].SetActive(i == chapterIndex);
            }
        }

        // chapterIndex must be a valid index into m_RuleBookChapters. A vertical position of 1
        // scrolls the chapter back to its top.
        ScrollRect sr = m_RuleBookChapters[chapterIndex].GetComponent<ScrollRect>();
        if (sr != null)
        {
            sr.verticalNormalizedPosition = 1.0f;
        }
    }
}
