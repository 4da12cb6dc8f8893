// Bit numbers of GameParameters.additionalCardFlags; CardFlag_* are the masks
public enum EAdditionalCardFlags
{
    Optional = 0,
    PromoPackOne = 1,
    PromoPackTwo = 2,
    AlternateSpaceRace = 3,
    CardFlag_AlternateSpaceRace = 1 << AlternateSpaceRace,
}
