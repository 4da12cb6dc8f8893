// Drag target zone index (DragManager.m_DragTargetZones)
public enum EActionTarget
{
    /// <summary>
    /// Each action names the DragManager zone index of its drag target type, so casting a value to
    /// int, for example Discard, gives its slot in m_DragTargetZones directly. Renumbering
    /// EDragTargetType moves these indexes too.
    /// </summary>
    PlayCard = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_GENERIC,
    Event = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_PLAYEVENT,
    OpsInfluence = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_INFLUENCE,
    OpsRealignment = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_REALIGNMENT,
    OpsCoup = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPS_COUP,
    SpaceRace = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SPACERACE,
    OpponentEvent = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_OPPONENTEVENT,
    Headline = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_HEADLINE,
    Discard = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_DISCARD,
    ScoringCard = InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_SCORING,
}
