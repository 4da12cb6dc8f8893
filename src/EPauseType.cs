/// <summary>
/// Pause type of OutputEventPause.pause_type; WAIT_FOR_DESTINATION is 1.
/// </summary>
public enum EPauseType
{
    WAIT_FOR_DESTINATION = 1,
}
