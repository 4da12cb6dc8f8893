/*
 * Stands in for BaseLib.LC, the shared constants of the native rules library that GameWorld reads:
 * country count (ids 0..87, as in Country.CreateDefinitions), card count (definition indices 0..146,
 * as in TwilightCardDefinitions) and the instance id of card 0 (card instance id = 100 + index).
 */
namespace BaseLib
{
    public static class LC
    {
        public const int NUMCOUNTRIES = 88;
        public const int NUMCARDS = 147;
        public const int GAMEID_BASE_CARDINDECK = 100;
    }
}
