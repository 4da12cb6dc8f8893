using System;
using System.Collections.Generic;
using UnityEngine;

public class DragSelectionHintDefinition
{
    public int		m_SelectionHint;			// Hint which will trigger this destination highlight
	public int		m_DragTargetZoneIndex;		// Index of the drag target area to highlight
	public int		m_DragTargetZoneShortcut;	// Index of the drag target area to highlight (use ZERO if not used)
	public Color	m_HighlightColor;           // The colour of the highlight aura

    public DragSelectionHintDefinition(int selectionHint, int dragTargetZoneIndex, int dragTargetZoneShortcut, Color highlightColor)
    {
        m_SelectionHint = selectionHint;
		m_DragTargetZoneIndex = dragTargetZoneIndex;
		m_DragTargetZoneShortcut = dragTargetZoneShortcut;
        m_HighlightColor = highlightColor;
    }
}

public class InterfaceSelectionHints : MonoBehaviour
{
    // The following associates a select hint (actor identifier with drag targets
    public static DragSelectionHintDefinition[] m_DragSelectionHintMapping = {
        new DragSelectionHintDefinition(0xA011, (int)EDragTargetType.E_DRAGTARGET_SCORING, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA020, (int)EDragTargetType.E_DRAGTARGET_HEADLINE, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA021, (int)EDragTargetType.E_DRAGTARGET_PLAYEVENT, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA022, (int)EDragTargetType.E_DRAGTARGET_OPPONENTEVENT, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA030, (int)EDragTargetType.E_DRAGTARGET_OPS_INFLUENCE, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA040, (int)EDragTargetType.E_DRAGTARGET_OPS_REALIGNMENT, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA050, (int)EDragTargetType.E_DRAGTARGET_OPS_COUP, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA060, (int)EDragTargetType.E_DRAGTARGET_SPACERACE, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA023, (int)EDragTargetType.E_DRAGTARGET_GENERIC, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA0A1, (int)EDragTargetType.E_DRAGTARGET_GENERIC, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA090, (int)EDragTargetType.E_DRAGTARGET_GENERIC, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA091, (int)EDragTargetType.E_DRAGTARGET_DISCARD, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA092, (int)EDragTargetType.E_DRAGTARGET_DISCARD, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA093, (int)EDragTargetType.E_DRAGTARGET_DISCARD, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA094, (int)EDragTargetType.E_DRAGTARGET_TRAP, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA09A, (int)EDragTargetType.E_DRAGTARGET_TRAP, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA09B, (int)EDragTargetType.E_DRAGTARGET_TRAP, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA0B2, (int)EDragTargetType.E_DRAGTARGET_STATECRAFT, 0, new Color32(255, 255, 255, 255)),
        new DragSelectionHintDefinition(0xA024, (int)EDragTargetType.E_DRAGTARGET_PLAYERHAND, 0, new Color32(255, 255, 255, 255)),
	};

    // Dictionary of Drag target types
    public enum EDragTargetType
    {
	    E_DRAGTARGET_GENERIC		= 0x000000001,	// Generic targets are static objects which do not need to re-organise after something is dropped
		E_DRAGTARGET_PLAYEVENT		= 0x000000002,	// PlayEvent drag-box area
		E_DRAGTARGET_OPS_INFLUENCE	= 0x000000003,	// OpsInfluence drag-box area
		E_DRAGTARGET_OPS_REALIGNMENT= 0x000000004,	// OpsRealignment drag-box area
	    E_DRAGTARGET_OPS_COUP		= 0x000000005,	// OpsCoup drag-box area
		E_DRAGTARGET_SPACERACE		= 0x000000006,	// SpaceRace drag-box area
	    E_DRAGTARGET_OPPONENTEVENT	= 0x000000007,	// OpponentEvent drag box area
	    E_DRAGTARGET_TRAP			= 0x000000008,	// Trap Card area
	    E_DRAGTARGET_HEADLINE		= 0x000000009,	// Headline Card area
	    E_DRAGTARGET_DISCARD		= 0x00000000a,  // Discard the card
	    E_DRAGTARGET_SCORING		= 0x00000000b,	// US or USSR Scoring card area
	    E_DRAGTARGET_STATECRAFT		= 0x00000000c,	// Statecraft of main shared play area
	    E_DRAGTARGET_PLAYERHAND		= 0x00000000d,	// Hand of local player
    }
}
