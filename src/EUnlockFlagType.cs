/// <summary>
/// Kinds of unlock flag, numbered 0 SCENARIO through 3 AVATAR.
/// </summary>
public enum EUnlockFlagType
{
    SCENARIO,
    ADDITIONAL_CARDS,
    CONTENT,
    AVATAR,
}
