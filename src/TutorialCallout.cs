/*
 * Plain data for the tutorial: a callout identified by its source type and list index, and a panel
 * layout that stores anchor, position and size values as Vector2 pairs.
 */
using UnityEngine;

public class TutorialCallout
{
    public const int CALLOUT_TARGET_USSR = 1;  // 1..8: country callouts (index = country), one arrow each
    public const int CALLOUT_TARGET_US = 8;
    public const int CALLOUT_INTERFACE = 10;   // 10..: interface callout (type - CALLOUT_INTERFACE)

    public int m_CalloutType = -1; //originator of the callout, cardalert, deckpile, eventbox, etc.
    public int m_CalloutIndex = -1; //used if the type is a list

    public TutorialCallout(int calloutType, int calloutIndex )
    {
        m_CalloutType = calloutType;
        m_CalloutIndex = calloutIndex;
    }
}

public class TutorialPanelLayout
{
    public Vector2 m_AnchorMin;
    public Vector2 m_AnchorMax;
    public Vector2 m_AnchoredPosition;
    public Vector2 m_SizeDelta;

    /// <summary>
    /// The eight floats are given in pairs, x then y: anchor min, anchor max, anchored position,
    /// size delta.
    /// </summary>
    public TutorialPanelLayout( float anchorMinX, float anchorMinY, float anchorMaxX, float anchorMaxY, float anchoredPositionX, float anchoredPositionY, float sizeDeltaX, float sizeDeltaY )
    {
        m_AnchorMin = new Vector2( anchorMinX, anchorMinY );
        m_AnchorMax = new Vector2( anchorMaxX, anchorMaxY );
        m_AnchoredPosition = new Vector2( anchoredPositionX, anchoredPositionY );
        m_SizeDelta = new Vector2( sizeDeltaX, sizeDeltaY );
    }
}
