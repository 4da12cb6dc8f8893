/// <summary>
/// Content ownership status; UNOWNED and NOT_AVAILABLE share the value 0.
/// </summary>
public enum EUnlockedContent
{
    NOT_AVAILABLE = 0,
    UNOWNED = NOT_AVAILABLE,
    EUC_Unlocked = 1,
    AVAILABLE_REWARD = 2,
}
