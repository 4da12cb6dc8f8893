public enum EndGameStatus
{
    Abandoned,
}
