/*
 * The avatars a player can choose: index 1 .. Count()-1 (0 is "none chosen"), named by
 * AvatarSpriteNames. The last one is the Kickstarter exclusive avatar, available only when its
 * content is unlocked.
 */
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
    private const uint k_kickstarterAvatarIndex = 12;
    private const string k_kickstarterAvatarPackage = "twilight.avatar_kickstarter";

    public int Count()
    {
        return AvatarSpriteNames.names.Length;
    }

    // Both sides choose from the same avatars
    public bool IsAvatarAvailable(uint index, bool bUSA)
    {
        if (index == 0 || index >= Count())
        {
            return false;
        }
        if (index == k_kickstarterAvatarIndex)
        {
            GameObject obj = GameObject.Find("/InAppPurchase Manager");
            if (obj == null)
            {
                return false;
            }
            InAppPurchaseWrapper purchases = obj.GetComponent<InAppPurchaseWrapper>();
            return purchases != null && purchases.IsUnlockedContent(k_kickstarterAvatarPackage) != InAppPurchaseWrapper.CONTENT_LOCKED;
        }
        return true;
    }
}
