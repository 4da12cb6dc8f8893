public enum EAnalyticsResult
{
    DEFEAT,
    FAIL,
}
