// USSRHAND..DECK are TwilightLib's card lists 3..7 (GetInstanceList(player, 3 + location))
public enum ECardLocation
{
    NONE = -1,
    USSRHAND = 0,
    USHAND = 1,
    DISCARDED = 2,
    REMOVED = 3,
    DECK = 4,
    INPLAY = 5,
    USSRHEADLINE = 6,
    USAHEADLINE = 7,
    NUMLOCATIONS = 8,
}
