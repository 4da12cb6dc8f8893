/// <summary>
/// End-of-game status codes; Abandoned has the value 2.
/// </summary>
public enum EndGameStatus
{
    Abandoned = 2,
}
