// EUROPE..SOUTHEAST_ASIA follow TwilightLib's scoring region numbers (1 Europe ... 7 Southeast Asia)
public enum ECountryRegion
{
    NONE = 0,
    EUROPE = 1,
    ASIA = 2,
    MIDDLE_EAST = 3,
    AFRICA = 4,
    CENTRAL_AMERICA = 5,
    SOUTH_AMERICA = 6,
    SOUTHEAST_ASIA = 7,
    WESTERN_EUROPE,
    EASTERN_EUROPE,
}
