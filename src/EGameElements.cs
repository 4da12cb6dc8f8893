// Instance types of TwilightLib.GetInstanceList / GetInstanceData
public enum EGameElements
{
    GAMEWORLD = 0,
    PLAYERVIEW = 1,
    ENTITY = 2,
    RESOLVING_CARD_LIST = 11,
    REVEALED_CARD_LIST = 12,
}
