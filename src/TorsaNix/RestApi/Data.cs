/*
 * Store channels, product tags, game and product statuses, achievement kinds, ranking types and
 * time periods used by the REST layer. The lowercase members keep their names as written, so
 * calling ToString returns them exactly as spelled here. Extras is the only enum with explicit
 * values.
 */
using BestHTTP.JSON;
using UnityEngine;

namespace TorsaNix.RestApi
{
    public enum Channel
    {
        amazonstore,
        appstore,
        googleplay,
        humblebundle,
        macstore,
        nookstore,
        steam
    }

    public enum GameProductTag
    {
        featured,
        gamer,
        family,
        board
    }

    public enum GameStatus
    {
        reserved,
        ended,
        disconnected,
        proposed,
        scheduled
    }

    /// <summary>
    /// Values are distinct powers of two, so they can be combined with bitwise OR; for example,
    /// Boardgames | Partners gives 9, and None (0) means no bits are set.
    /// </summary>
    public enum Extras
    {
        None = 0,
        Boardgames = 1,
        Onlinegames = 2,
        Features = 4,
        Partners = 8
    }

    public enum AchievementUnicity
    {
        All,
        First,
        Float,
        Null
    }

    public enum AchievementType
    {
        Normal,
        Officer,
        Event,
        Community,
        Null
    }

    public enum ProductStatus
    {
        published,
        soon
    }

    public enum RankingType
    {
        established,
        provisional
    }

    

    public enum Period
    {
        day,
        week,
        ever
    }
}
