// GameParameters.chooseSidesMethod
public enum EChooseSidesMethod
{
    CREATORUS = 0,
    CREATORUSSR = 1,
    RANDOM = 2,
    BID = 3,
    UsaVsUssr = CREATORUS,
    UssrVsUsa = CREATORUSSR,
    Random = RANDOM,
}
