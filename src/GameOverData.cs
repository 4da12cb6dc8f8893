/// <summary>
/// Holds the game-over end type; forfeit equals GameWorld.EWinReason.WIN_BY_FORFEIT.
/// </summary>
public static class GameOverData
{
    public enum EGameOverEndType
    {
        GAME_OVER_END_TYPE_FORFEIT = GameWorld.EWinReason.WIN_BY_FORFEIT,
    }
}
