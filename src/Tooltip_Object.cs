/*
 * Drives one shared tooltip box that follows the cursor. A location registers itself through
 * SetCurrentTooltipLocation, which copies its text, pivot, offset and hold time. Update then
 * counts time while the cursor stays still and enables the text, base and border once the delay
 * passes. ReleaseTooltip clears the location and hides the box again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip_Object : MonoBehaviour
{
    public float    m_delayTimer;
    public Text     m_displayText;
    public Image    m_displayBase;
    public Image    m_displayBorder;

    private Tooltip_Location m_currentLocation;
    private float            m_timer;
    private bool             m_bDisplaying;
    private float            m_lastMouseX;
    private float            m_lastMouseY;

    private bool             m_bUseOverrideTime;
    private float            m_OverrideTime;

    private Vector3          m_tooltipOffset = Vector3.zero;

    /// <summary>
    /// Don't allow the Tooltip to be displayed at the Start
    /// </summary>
    private void Start()
    {
        Reset();
    }


    /// <summary>
    /// Updates the tooltip GameObject's position, and checks if the mouse has hovered over the object for long enough
    /// </summary>
    private void Update()
    {
        // Runs every frame even while hidden, so the box is already in place when it appears.
        transform.position = Input.mousePosition + m_tooltipOffset;

        if(m_currentLocation != null && m_bDisplaying == false)
        {
            // Any movement since the previous frame restarts the wait; with a 0.5 delay at 60
            // frames per second, about 30 still frames are needed.
            if(m_lastMouseX != Input.mousePosition.x || m_lastMouseY != Input.mousePosition.y)
            {
                m_timer = 0;
            }
            else
            {
                m_timer += Time.deltaTime;
            }

            float fTime = m_delayTimer;
            if(m_bUseOverrideTime == true) { fTime = m_OverrideTime; }

            if(m_timer >= fTime)
            {
                m_bDisplaying           = true;
                m_displayText.enabled   = true;
                m_displayBase.enabled   = true;
                m_displayBorder.enabled = true;
            }
        }

        // Recorded every frame, including when no location is set, so the first frame after
        // entering compares against the real previous position.
        m_lastMouseX = Input.mousePosition.x;
        m_lastMouseY = Input.mousePosition.y;
    }


    /// <summary>
    /// Set the Current Tooltip Location to be displayed
    /// </summary>
    /// <param name="location">The current tooltip details</param>
    public void SetCurrentTooltipLocation(Tooltip_Location location)
    {
        m_currentLocation                       = location;
        // Reset must come before the copies below, since it zeroes the offset and the override
        // flag.
        Reset();

        RectTransform rt = GetComponent<RectTransform>();
        rt.pivot                                = location.m_tooltipPivot;
        m_displayText.text                      = location.m_tooltipText;
        m_tooltipOffset                         = location.m_tooltipOffset;

        m_bUseOverrideTime                      = location.m_bUseOverrideTimer;
        m_OverrideTime                          = location.m_OverrideTooltipHoldTime;
    }


    /// <summary>
    /// Release the current tooltip
    /// </summary>
    public void ReleaseTooltip()
    {
        m_currentLocation                       = null;
        Reset();
    }


    private void Reset()
    {
        // Leaves m_OverrideTime as it was; the cleared flag alone makes Update fall back to
        // m_delayTimer.
        m_tooltipOffset                         = Vector3.zero;
        m_displayText.enabled                   = false;
        m_displayBase.enabled                   = false;
        m_displayBorder.enabled                 = false;
        m_bDisplaying                           = false;
        m_timer                                 = 0;
        m_bUseOverrideTime                      = false;
    }
}
