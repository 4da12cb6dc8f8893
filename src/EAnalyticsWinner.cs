/// <summary>
/// Analytics winner outcomes, implicitly numbered 0 VICTORY, 1 DRAW, 2 GAME_OVER.
/// </summary>
public enum EAnalyticsWinner
{
    VICTORY,
    DRAW,
    GAME_OVER,
}
