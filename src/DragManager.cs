/*
 * Tracks which DragObject is being dragged and which drop zones are live for it. A DragObject
 * calls BeginDrag when it starts and SetDragTargetZones with its selection id, which asks
 * GameOptions for that selection's hints and gives each zone the hint a drop there would select,
 * or 0. On release the DragObject looks up the zone under the pointer with GetDragTargetZone.
 * EndDrag then forgets the object and resets every zone to 0.
 */
using System.Collections.Generic;
using UnityEngine;

// Knows the drag target zones (indexed by drag target type, see InterfaceSelectionHints) and the object being dragged
public class DragManager : MonoBehaviour
{
    public enum eDragTargets
    {
        DT_StatecraftCard = (int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_STATECRAFT,
    }

    /// <summary>
    /// The array has one slot per drag target type up to E_DRAGTARGET_PLAYERHAND, indexed by the
    /// type's value; slots may stay null, and every loop here skips or ignores them.
    /// </summary>
    public DragTargetZone[] m_DragTargetZones = new DragTargetZone[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYERHAND + 1];

    private DragObject m_DraggingObject;

    public bool IsDraggingObject()
    {
        return m_DraggingObject != null;
    }

    public void BeginDrag(DragObject dragObject)
    {
        m_DraggingObject = dragObject;
    }

    public void EndDrag(DragObject dragObject)
    {
        // A late EndDrag from an object that is no longer the current one leaves the current drag
        // alone, but the zones are cleared either way.
        if (m_DraggingObject == dragObject)
        {
            m_DraggingObject = null;
        }
        ClearDragTargetZones();
    }

    // each zone gets the hint of the selection's options that a drop on it selects
    public void SetDragTargetZones(ushort selectionID)
    {
        List<ushort> selectionHints = GameOptions.GetSelectionHints(selectionID);

        for (int zoneIndex = 0; zoneIndex < m_DragTargetZones.Length; ++zoneIndex)
        {
            DragTargetZone zone = m_DragTargetZones[zoneIndex];
            if (zone == null)
            {
                continue;
            }

            // A hint of 0 means no drop here is possible, which also hides the zone's highlight.
            ushort zoneHint = 0;
            foreach (DragSelectionHintDefinition definition in InterfaceSelectionHints.m_DragSelectionHintMapping)
            {
                // A definition fits the zone through its own index or its shortcut index, and a
                // shortcut of 0 counts as none. The first fitting definition in mapping order
                // wins, so if two fit, the earlier one's hint is used.
                if ((definition.m_DragTargetZoneIndex == zoneIndex || (definition.m_DragTargetZoneShortcut != 0 && definition.m_DragTargetZoneShortcut == zoneIndex)) &&
                    selectionHints.Contains((ushort)definition.m_SelectionHint))
                {
                    zoneHint = (ushort)definition.m_SelectionHint;
                    break;
                }
            }
            zone.SetSelectionHint(zoneHint);
        }
    }

    public void ClearDragTargetZones()
    {
        foreach (DragTargetZone zone in m_DragTargetZones)
        {
            if (zone != null)
            {
                zone.SetSelectionHint(0);
            }
        }
    }

    // the zone under the pointer, if it is one of the active zones
    public DragTargetZone GetDragTargetZone(GameObject pointerObject)
    {
        if (pointerObject == null)
        {
            return null;
        }

        // The pointer may be over a child of the zone, so the zone is found among the parents;
        // inactive zones and zones not in the array give null.
        DragTargetZone zone = pointerObject.GetComponentInParent<DragTargetZone>();
        if (zone == null || !zone.gameObject.activeInHierarchy)
        {
            return null;
        }

        foreach (DragTargetZone targetZone in m_DragTargetZones)
        {
            if (targetZone == zone)
            {
                return zone;
            }
        }
        return null;
    }
}
