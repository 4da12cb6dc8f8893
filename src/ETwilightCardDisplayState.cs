/// <summary>
/// Card display sizes numbered from DISPLAY_NONE (0) to DISPLAY_FULL (4).
/// </summary>
public enum ETwilightCardDisplayState
{
    DISPLAY_NONE,
    DISPLAY_ICON,
    DISPLAY_HALF,
    DISPLAY_DOUBLEHALF,
    DISPLAY_FULL,
}
