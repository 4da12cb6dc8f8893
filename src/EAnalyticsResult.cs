/// <summary>
/// Analytics result codes with set values: DEFEAT is 2, FAIL is 1.
/// </summary>
public enum EAnalyticsResult
{
    DEFEAT = 2,
    FAIL = 1,
}
