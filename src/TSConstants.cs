/// <summary>
/// Mirrors the engine's side and card-flag values, so these numbers follow UIP_GameSlot.PlayerSide
/// and EAdditionalCardFlags.
/// </summary>
public static class TSConstants
{
    public enum E_PLAYER
    {
        E_PLAYER_USSR = UIP_GameSlot.PlayerSide.E_PLAYERSIDE_USSR,
        E_PLAYER_US = UIP_GameSlot.PlayerSide.E_PLAYERSIDE_US,
    }

    public enum E_ADDITIONAL_CARD_FLAG
    {
        E_FLAG_SPACE_RACE_WILD_CARD = EAdditionalCardFlags.CardFlag_AlternateSpaceRace,
    }
}
