/// <summary>
/// Card drag modes numbered 0 Never, 1 Always, 2 Selectable.
/// </summary>
public enum ETwilightCardDragType
{
    Never,
    Always,
    Selectable,
}
