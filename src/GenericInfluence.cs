/*
 * Drives the influence markers of one map space. Each side has a base object and a control object,
 * each with its own text, and the bControl flag picks which of the two is visible. The "Only"
 * setters touch only one side's objects. SetInfluenceUSSR and SetInfluenceUSA also hide the other
 * side and the zero marker, and SetZeroInfluence shows the zero marker alone. The getters return
 * the last values set, and every setter stores 0 for the side it does not set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericInfluence : MonoBehaviour
{
    // Display for influence score if player is USSR
    public GameObject m_USSRInfluenceBase;
    public GameObject m_USSRInfluenceControl;
    
    // Display for influence score if player is US
    public GameObject m_USInfluenceBase;
    public GameObject m_USInfluenceControl;

    // Text elements
    public Text m_USSRInfluenceBaseText;
    public Text m_USSRInfluenceControlText;
    public Text m_USInfluenceBaseText;
    public Text m_USInfluenceControlText;

    // Display for Zero influence!
    public GameObject m_ZeroInfluence;

    /// <summary>
    /// Last value stored by a setter. The other side's value is zeroed on each call, even when that
    /// side's markers stay visible.
    /// </summary>
    private int m_USSRInfluence;
    private int m_USInfluence;

    public int USSRInfluence
    {
        get { return m_USSRInfluence; }
    }

    public int USInfluence
    {
        get { return m_USInfluence; }
    }

    // Turn off all views
    public void SetOff()
    {
        m_USSRInfluenceBase.SetActive(false);
        m_USSRInfluenceControl.SetActive(false);
        m_USInfluenceBase.SetActive(false);
        m_USInfluenceControl.SetActive(false);

        // The zero marker is optional and may be left unassigned.
        if (m_ZeroInfluence != null)
        {
            m_ZeroInfluence.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves the US markers and the zero marker as they are, but still resets USInfluence to 0.
    /// </summary>
    public void SetInfluenceUSSROnly(int influence, bool bControl)
    {
        m_USSRInfluence = influence;
        m_USInfluence = 0;

        // Zero or negative influence hides both USSR markers, though the value is still stored.
        // For example, -1 hides them and USSRInfluence returns -1.
        if (influence > 0)
        {
            m_USSRInfluenceBaseText.text = influence.ToString();
            m_USSRInfluenceControlText.text = influence.ToString();
            m_USSRInfluenceBase.SetActive(!bControl);
            m_USSRInfluenceControl.SetActive(bControl);
        }
        else
        {
            m_USSRInfluenceBase.SetActive(false);
            m_USSRInfluenceControl.SetActive(false);
        }
    }

    public void SetInfluenceUSAOnly(int influence, bool bControl)
    {
        m_USSRInfluence = 0;
        m_USInfluence = influence;

        if (influence > 0)
        {
            m_USInfluenceBaseText.text = influence.ToString();
            m_USInfluenceControlText.text = influence.ToString();
            m_USInfluenceBase.SetActive(!bControl);
            m_USInfluenceControl.SetActive(bControl);
        }
        else
        {
            m_USInfluenceBase.SetActive(false);
            m_USInfluenceControl.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the "Only" variant, this shows the markers even for zero or a negative value. It also
    /// hides the US markers and the zero marker.
    /// </summary>
    public void SetInfluenceUSSR(int influence, bool bControl)
    {
        m_USSRInfluence = influence;
        m_USInfluence = 0;

        m_USSRInfluenceBaseText.text = influence.ToString();
        m_USSRInfluenceControlText.text = influence.ToString();
        m_USSRInfluenceBase.SetActive(!bControl);
        m_USSRInfluenceControl.SetActive(bControl);

        m_USInfluenceBase.SetActive(false);
        m_USInfluenceControl.SetActive(false);

        if (m_ZeroInfluence != null)
        {
            m_ZeroInfluence.SetActive(false);
        }
    }

    /// <summary>
    /// Mirror of SetInfluenceUSSR: it always shows the US marker and hides the USSR markers and the
    /// zero marker.
    /// </summary>
    public void SetInfluenceUSA(int influence, bool bControl)
    {
        m_USSRInfluence = 0;
        m_USInfluence = influence;

        m_USInfluenceBaseText.text = influence.ToString();
        m_USInfluenceControlText.text = influence.ToString();
        m_USInfluenceBase.SetActive(!bControl);
        m_USInfluenceControl.SetActive(bControl);

        m_USSRInfluenceBase.SetActive(false);
        m_USSRInfluenceControl.SetActive(false);

        if (m_ZeroInfluence != null)
        {
            m_ZeroInfluence.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all four side markers and shows the zero marker if one is assigned.
    /// </summary>
    public void SetZeroInfluence()
    {
        m_USSRInfluence = 0;
        m_USInfluence = 0;

        m_USSRInfluenceBase.SetActive(false);
        m_USSRInfluenceControl.SetActive(false);
        m_USInfluenceBase.SetActive(false);
        m_USInfluenceControl.SetActive(false);

        if (m_ZeroInfluence != null)
        {
            m_ZeroInfluence.SetActive(true);
        }

    }
}
