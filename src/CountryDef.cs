/// <summary>
/// Gives CHINA the same value as ECountry.CHINESECIVILWAR.
/// </summary>
public static class CountryDef
{
    public enum eID
    {
        CHINA = ECountry.CHINESECIVILWAR,
    }
}
