/*
 * Marks an interface element as a tooltip source. Pointer enter hands this component's text,
 * pivot, offset and optional hold time to a shared Tooltip_Object, and pointer exit or disabling
 * the element releases it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Tooltip_Location : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [TextArea(3, 10)]
    public string           m_tooltipText;
    public Vector2          m_tooltipPivot;
    public Vector2          m_tooltipOffset;

    public bool             m_bUseOverrideTimer;
    public float            m_OverrideTooltipHoldTime;

    public Tooltip_Object   m_tooltip;

    private bool            m_bTooltipRegistered;


    private void Start()
    {
        // When no tooltip is assigned in the inspector, it is looked up once by its scene path; if
        // that object is absent, the enter and exit handlers do nothing.
        if (m_tooltip == null)
        {
            GameObject go;
            go = GameObject.Find("/uGui_HUD/ToolTip_Text");
            if (go != null) { m_tooltip = go.GetComponent<Tooltip_Object>(); }
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        HandleStart();
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        HandleStop();
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        
    }

    
    private void OnDisable()
    {
        // Routes through the exit path so that hiding the element also hides the box.
        OnPointerExit(null);
    }

    /// <summary>
    /// Handles what will happen when the cursor first enters the object
    /// </summary>
    private void HandleStart()
    {
        // An empty text means no tooltip, so the shared object is left untouched.
        if (m_tooltip == null || m_tooltipText == string.Empty) { return; }

        m_tooltip.SetCurrentTooltipLocation(this);
        m_bTooltipRegistered = true;
    }


    /// <summary>
    /// Handles what will happen when the cursor leaves the object
    /// </summary>
    private void HandleStop()
    {
        if (m_tooltip == null || m_tooltipText == string.Empty || !m_bTooltipRegistered) { return; }

        m_bTooltipRegistered = false;
        m_tooltip.ReleaseTooltip();
    }
}
