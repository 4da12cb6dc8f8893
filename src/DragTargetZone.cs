using UnityEngine;

// An area a DragObject can be dropped on (action banners, popup card slots).
// DragManager gives it the selection hint that a drop here selects; 0 while the dragged object has none for it.
public class DragTargetZone : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Highlight;

    private ushort m_SelectionHint;

    public ushort GetSelectionHint()
    {
        return m_SelectionHint;
    }

    public void SetSelectionHint(ushort selectionHint)
    {
        m_SelectionHint = selectionHint;
        if (m_Highlight != null)
        {
            m_Highlight.SetActive(selectionHint != 0);
        }
    }
}
