/// <summary>
/// Data one animation carries: the object moved, its hint bits, the destination instance id and an
/// update-at-destination flag.
/// </summary>
public class AnimationEntry
{
    public enum EAnimationHint
    {
        IGNORE_MATCHING_ENTRIES = 0x10000,  // above the TwilightLib.EAnimationDestinationHint bits
    }

    public AnimateObject m_AnimateObject;
    public int m_AnimationHint;
    public int m_DestinationLocatorInstanceID;
    public bool m_bApplyUpdateAtDestination;
}
