// Superpower index (GameData.PlayerData.superpower): 0 USSR, 1 USA
public enum EPlayer
{
    NONE = -1,
    FIRST = 0,
    USSR = FIRST,
    RU = FIRST,
    US = 1,
    NUM = 2,
}
