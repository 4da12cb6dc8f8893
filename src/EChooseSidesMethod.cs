// GameParameters.chooseSidesMethod
public enum EChooseSidesMethod
{
    CREATORUSSR = 0,
    CREATORUS = 1,
    RANDOM = 2,
    BID = 3,
    /// <summary>
    /// UsaVsUssr, UssrVsUsa and Random are aliases of the values above.
    /// </summary>
    UsaVsUssr = CREATORUS,
    UssrVsUsa = CREATORUSSR,
    Random = RANDOM,
}
