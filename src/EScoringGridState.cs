/// <summary>
/// Scoring grid states; SETUP is the sole member, value 0.
/// </summary>
public enum EScoringGridState
{
    SETUP,
}
