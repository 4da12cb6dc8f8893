/*
 * Animates the map's local position and scale between the zoomed-out pose captured in Awake and
 * per-region targets from serialized arrays. AutoAnimateToRegion and AutoAnimateToZoomOut choose a
 * target and hand it to AnimateTo, and Update interpolates toward it over m_AnimateTime seconds. A
 * new request during an animation starts from wherever the map currently is.
 */
using UnityEngine;

// Pans and zooms the map (its own transform) to one of the six region views, or back out to the whole map
public class TransformMap : MonoBehaviour
{
    [SerializeField]
    private Vector3[] m_RegionPositions;
    [SerializeField]
    private float[] m_RegionScales;
    [SerializeField]
    private float m_AnimateTime = 0.5f;

    private int m_AutoPosition = -1;

    private Vector3 m_ZoomOutPosition;
    private Vector3 m_ZoomOutScale;
    private Vector3 m_FromPosition;
    private Vector3 m_FromScale;
    private Vector3 m_ToPosition;
    private Vector3 m_ToScale;
    /// <summary>
    /// A negative value means idle, and Update then does nothing.
    /// </summary>
    private float m_AnimateTimer = -1.0f;

    void Awake()
    {
        m_ZoomOutPosition = transform.localPosition;
        m_ZoomOutScale = transform.localScale;
    }

    void Update()
    {
        if (m_AnimateTimer < 0.0f)
        {
            return;
        }

        m_AnimateTimer += Time.deltaTime;
        // With m_AnimateTime 0.5 and 0.25 s elapsed, t is 0.5, halfway. A zero or negative
        // duration jumps straight to the target.
        float t = (m_AnimateTime > 0.0f) ? Mathf.Min(m_AnimateTimer / m_AnimateTime, 1.0f) : 1.0f;
        transform.localPosition = Lerp(m_FromPosition, m_ToPosition, t);
        transform.localScale = Lerp(m_FromScale, m_ToScale, t);
        if (t >= 1.0f)
        {
            m_AnimateTimer = -1.0f;
        }
    }

    // the region the map shows (0..5), -1 when zoomed out
    public int GetAutoPosition()
    {
        return m_AutoPosition;
    }

    // a region button pressed again zooms back out
    public void AutoAnimateToRegion(int regionIndex, bool bFromRegionButton)
    {
        if (bFromRegionButton && regionIndex == m_AutoPosition)
        {
            AutoAnimateToZoomOut();
            return;
        }

        m_AutoPosition = regionIndex;

        Vector3 position = m_ZoomOutPosition;
        Vector3 scale = m_ZoomOutScale;
        // An index outside an array keeps the zoom-out value for that part, while m_AutoPosition
        // still records the index.
        if (m_RegionPositions != null && regionIndex >= 0 && regionIndex < m_RegionPositions.Length)
        {
            position = m_RegionPositions[regionIndex];
        }
        if (m_RegionScales != null && regionIndex >= 0 && regionIndex < m_RegionScales.Length)
        {
            // The z scale stays 1, so only x and y zoom.
            scale = new Vector3(m_RegionScales[regionIndex], m_RegionScales[regionIndex], 1.0f);
        }
        AnimateTo(position, scale);
    }

    public void AutoAnimateToZoomOut()
    {
        m_AutoPosition = -1;
        AnimateTo(m_ZoomOutPosition, m_ZoomOutScale);
    }

    private void AnimateTo(Vector3 position, Vector3 scale)
    {
        m_FromPosition = transform.localPosition;
        m_FromScale = transform.localScale;
        m_ToPosition = position;
        m_ToScale = scale;
        m_AnimateTimer = 0.0f;
    }

    /// <summary>
    /// Unclamped; Update keeps t within 0..1.
    /// </summary>
    static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
    }
}
