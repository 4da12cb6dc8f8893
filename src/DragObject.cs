/*
 * Makes a UI object draggable through the EventSystem drag handlers. On begin drag it leaves a
 * placeholder in its layout slot, moves to the animation manager's default layer, registers with
 * DragManager, runs the begin callbacks and lights the drop zones. While dragging it follows the
 * mouse. On end drag it reads the hint of the live zone under the pointer, runs the end callbacks,
 * ends the drag and goes back to the placeholder unless a callback removed it with
 * ClearReturnToParent. A sideways drag can instead be handed to a parent ScrollRect for all of its
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Lets the player drag an object (a card) and drop it on a DragTargetZone. A placeholder keeps the
// object's place; unless a drop handler clears it, the object flies back there after the drag.
[RequireComponent(typeof(AnimateObject))]
public class DragObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private DragManager m_DragManager;
    /// <summary>
    /// Created on first use by GetReturnPlaceholder; removed by ClearReturnToParent, by the
    /// fallback return path or in OnDestroy.
    /// </summary>
    private GameObject m_ReturnPlaceholder;

    private bool m_bIsDraggable = true;
    /// <summary>
    /// Blocks a second OnBeginDrag and makes OnDrag and OnEndDrag ignore drags that never started
    /// as card drags.
    /// </summary>
    private bool m_bDragging = false;
    private bool m_bSendHorizontalDragToParentScrollRect = false;
    /// <summary>
    /// Set only while a drag is forwarded to the scroll rect; OnEndDrag clears it.
    /// </summary>
    private ScrollRect m_ScrollingParent;
    /// <summary>
    /// Reset to 0 at the start and end of each drag and set only on a drop over a live zone.
    /// </summary>
    private ushort m_DragSelectionHint;

    private List<Action<DragObject, PointerEventData>> m_OnBeginDragCallbacks = new List<Action<DragObject, PointerEventData>>();
    private List<Action<DragObject, PointerEventData>> m_OnEndDragCallbacks = new List<Action<DragObject, PointerEventData>>();

    void OnDestroy()
    {
        if (m_ReturnPlaceholder != null)
        {
            Destroy(m_ReturnPlaceholder);
        }
        // A drag cut short by destruction still ends in the manager, so it stops tracking this
        // object and clears the zones.
        if (m_bDragging && m_DragManager != null)
        {
            m_DragManager.EndDrag(this);
        }
    }

    public void SetDragManager(DragManager dragManager)
    {
        m_DragManager = dragManager;
    }

    public DragManager GetDragManager()
    {
        return m_DragManager;
    }

    public AnimationManager GetAnimationManager()
    {
        return GetComponent<AnimateObject>().GetAnimationManager();
    }

    public void AddOnBeginDragCallback(Action<DragObject, PointerEventData> callback)
    {
        m_OnBeginDragCallbacks.Add(callback);
    }

    public void AddOnEndDragCallback(Action<DragObject, PointerEventData> callback)
    {
        m_OnEndDragCallbacks.Add(callback);
    }

    public void SetIsDraggable(bool bDraggable)
    {
        m_bIsDraggable = bDraggable;
    }

    public void SetSendHorizontalDragToParentScrollRect(bool bSend)
    {
        m_bSendHorizontalDragToParentScrollRect = bSend;
    }

    public float GetTargetScale()
    {
        return GetComponent<AnimateObject>().GetTargetScale();
    }

    public void SetTargetScale(float scale)
    {
        GetComponent<AnimateObject>().SetTargetScale(scale);
    }

    // the selection the dragged object stands for: a card's instance id
    public ushort GetDragSelectionID()
    {
        CardObject card = GetComponent<CardObject>();
        // Non-card objects give selection 0; a card's instance id is narrowed to ushort.
        return (card != null) ? (ushort)card.GetCardInstanceID() : (ushort)0;
    }

    // the hint of the zone the object was dropped on (0 outside any active zone)
    public ushort GetDragSelectionHint()
    {
        return m_DragSelectionHint;
    }

    public GameObject GetReturnPlaceholder()
    {
        if (m_ReturnPlaceholder == null)
        {
            m_ReturnPlaceholder = new GameObject("ReturnPlaceholder: " + name);
            m_ReturnPlaceholder.AddComponent<AnimatePlaceholder>().SetOwner(GetComponent<AnimateObject>());
        }
        return m_ReturnPlaceholder;
    }

    // the object stays where it was dropped
    public void ClearReturnToParent()
    {
        if (m_ReturnPlaceholder != null)
        {
            // The placeholder is removed at once, not at frame end, and the field is nulled so
            // later calls see no return target.
            DestroyImmediate(m_ReturnPlaceholder);
            m_ReturnPlaceholder = null;
        }
    }

    public void AnimateToReturnPlaceholder()
    {
        if (m_ReturnPlaceholder == null)
        {
            return;
        }

        AnimationManager animationManager = GetAnimationManager();
        // When the animation manager starts the animation, that animation takes over the return.
        if (animationManager != null && animationManager.StartAnimationToPlaceholder(GetComponent<AnimateObject>(), m_ReturnPlaceholder, -1, 0, 0.0f, 0))
        {
            return;
        }

        // without an animation manager the object goes back at once
        Transform placeholderTransform = m_ReturnPlaceholder.transform;
        // The sibling index is read first, so the object takes exactly the placeholder's slot
        // before the placeholder is destroyed.
        int siblingIndex = placeholderTransform.GetSiblingIndex();
        transform.SetParent(placeholderTransform.parent, false);
        transform.SetSiblingIndex(siblingIndex);
        transform.position = placeholderTransform.position;
        ClearReturnToParent();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // a sideways drag in a scrolling tray scrolls the tray instead
        if (m_bSendHorizontalDragToParentScrollRect && eventData != null && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
        {
            // Runs only with the flag set and a mostly horizontal first movement: delta (5, 2)
            // scrolls, (2, 5) drags the card. With no ScrollRect above, the drag falls through to
            // a card drag.
            m_ScrollingParent = GetComponentInParent<ScrollRect>();
            if (m_ScrollingParent is IBeginDragHandler)
            {
                ((IBeginDragHandler)m_ScrollingParent).OnBeginDrag(eventData);
                return;
            }
            m_ScrollingParent = null;
        }

        // These checks come after the forwarding, so an object that is disabled or not draggable
        // still passes sideways drags to its tray.
        if (!enabled || !m_bIsDraggable || m_bDragging)
        {
            return;
        }

        m_bDragging = true;
        m_DragSelectionHint = 0;

        // The placeholder takes the object's parent, sibling index and position, holding its slot
        // in the layout.
        GameObject placeholder = GetReturnPlaceholder();
        placeholder.transform.SetParent(transform.parent, false);
        placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
        placeholder.transform.position = transform.position;

        AnimationManager animationManager = GetAnimationManager();
        if (animationManager != null && animationManager.GetDefaultAnimationLayer() != null)
        {
            // World position is kept, so the object does not jump when it changes parent.
            transform.SetParent(animationManager.GetDefaultAnimationLayer().transform, true);
        }

        if (m_DragManager != null)
        {
            m_DragManager.BeginDrag(this);
        }

        // A copy is iterated so callbacks can add callbacks without breaking the loop.
        foreach (Action<DragObject, PointerEventData> callback in m_OnBeginDragCallbacks.ToArray())
        {
            callback(this, eventData);
        }

        if (m_DragManager != null)
        {
            // Zones are lit after the begin callbacks have run.
            m_DragManager.SetDragTargetZones(GetDragSelectionID());
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Once a drag is forwarded, every later move goes to the scroll rect.
        if (m_ScrollingParent is IDragHandler)
        {
            ((IDragHandler)m_ScrollingParent).OnDrag(eventData);
            return;
        }

        if (!m_bDragging)
        {
            return;
        }

        transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A forwarded drag ends in the scroll rect and skips all card drop handling.
        if (m_ScrollingParent != null)
        {
            if (m_ScrollingParent is IEndDragHandler)
            {
                ((IEndDragHandler)m_ScrollingParent).OnEndDrag(eventData);
            }
            m_ScrollingParent = null;
            return;
        }

        if (!m_bDragging)
        {
            return;
        }

        m_bDragging = false;
        m_DragSelectionHint = 0;

        // what a drop on the zone selects follows the options of this moment
        if (m_DragManager != null)
        {
            m_DragManager.SetDragTargetZones(GetDragSelectionID());
            // pointerEnter is the object under the pointer at release; with no event data there is
            // no zone, and the hint stays 0.
            DragTargetZone zone = m_DragManager.GetDragTargetZone(eventData != null ? eventData.pointerEnter : null);
            if (zone != null)
            {
                m_DragSelectionHint = zone.GetSelectionHint();
            }
        }

        // End callbacks can read the drop hint through GetDragSelectionHint, and can call
        // ClearReturnToParent to keep the object where it was dropped.
        foreach (Action<DragObject, PointerEventData> callback in m_OnEndDragCallbacks.ToArray())
        {
            callback(this, eventData);
        }

        if (m_DragManager != null)
        {
            // Ending the drag here also clears the zone highlights.
            m_DragManager.EndDrag(this);
        }

        // Does nothing if a callback already removed the placeholder.
        AnimateToReturnPlaceholder();
    }
}
