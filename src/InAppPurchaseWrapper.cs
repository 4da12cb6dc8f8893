/*
 * Merges store-reported ownership with a reward code kept in PlayerPrefs into one bitmask of
 * available content per category, and answers content and package queries. Awake makes m_Steam the
 * active store interface and disables m_Unity. Start loads the reward code, and each later change,
 * from SetRewardUnlockCode or from a frame where the store reports new ownership, runs
 * UpdateRewardUnlockCode before UpdateAvailableFlags so the rebuilt masks read current reward
 * bits. The pseudo-package id "reward" is answered locally; other queries go to the active
 * interface, with a fixed fallback when none is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class InAppPurchaseWrapper : MonoBehaviour
{
    [SerializeField] private InAppPurchase_Unity m_Unity;
    [SerializeField] private InAppPurchase_Steam m_Steam;
    /// <summary>
    /// Stays null when m_Steam is unassigned, and every delegating method then returns its
    /// fallback.
    /// </summary>
    private InAppPurchaseInterface m_ActiveManager;

    public const EUnlockedContent CONTENT_LOCKED = EUnlockedContent.NOT_AVAILABLE;

    /// <summary>
    /// Static table searched linearly by content id. Each item's bits are tested only against the
    /// mask of its own flag type, so equal bit values under different types do not interact.
    /// </summary>
    private static InAppPurchaseItem[] m_InAppPurchaseItems = new InAppPurchaseItem[] {
        new InAppPurchaseItem("Turn Zero Scenario", "twilight.turnzero", 1, EUnlockFlagType.SCENARIO, 0x8u),
        new InAppPurchaseItem("Promo Pack One (4 Cards)", "twilight.promopack1", 2, EUnlockFlagType.ADDITIONAL_CARDS, 0x2u),
        new InAppPurchaseItem("Promo Pack Two (4 Cards)", "twilight.promopack2", 3, EUnlockFlagType.ADDITIONAL_CARDS, 0x4u),
        new InAppPurchaseItem("Alternate Space Race Track", "twilight.alternatespacerace", 4, EUnlockFlagType.ADDITIONAL_CARDS, 0x8u),
        new InAppPurchaseItem("Collector's Edition Card Art", "twilight.collectorcardart", 5, EUnlockFlagType.CONTENT, 0x1u),
        new InAppPurchaseItem("Kickstarter Exclusive Map", "twilight.map_kickstarter", 7, EUnlockFlagType.CONTENT, 0x2u),
        new InAppPurchaseItem("Kickstarter Exclusive Avatar", "twilight.avatar_kickstarter", 6, EUnlockFlagType.AVATAR, 0x1u)
    };

    /// <summary>
    /// Bits that are available without any purchase or reward. They seed the available masks on
    /// every rebuild and, being static, are shared by every instance.
    /// </summary>
    private static uint m_UnlockedScenarioFlags = 0x7u;
    private static uint m_UnlockedAdditionalCardFlags = 0x1u;
    private static uint m_UnlockedContentFlags = 0x0u;
    private static uint m_UnlockedAvatarFlags = 0x0u;

    private uint m_AvailableScenarioFlags;
    private uint m_AvailableAdditionalCardFlags;
    private uint m_AvailableContentFlags;
    private uint m_AvailableAvatarFlags;

    /// <summary>
    /// UpdateRewardUnlockCode derives the reward masks from this code alone, so changing the code
    /// without calling it leaves those masks stale.
    /// </summary>
    private int m_RewardUnlockCode;
    private uint m_RewardScenarioFlags;
    private uint m_RewardAdditionalCardFlags;
    private uint m_RewardContentFlags;
    private uint m_RewardAvatarFlags;

    private void Awake()
    {
        if (m_Unity != null)
        {
            // Only m_Steam can become the active interface; m_Unity is only disabled.
            m_Unity.enabled = false;
        }
        if (m_Steam != null)
        {
            m_Steam.enabled = true;
            m_ActiveManager = (InAppPurchaseInterface)m_Steam;
        }
        // The reward code has not been loaded yet, so this first pass sees zero reward masks;
        // Start repeats the rebuild once the code is known.
        UpdateAvailableFlags();

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        m_RewardUnlockCode = 0;

        string device_key = SystemInfo.deviceUniqueIdentifier;
        string device_key_text = device_key + "_unlock";
        // The key and the stored check value are hashed from two different strings built on the
        // device identifier, so a stored value is accepted only where that identifier produces the
        // same hashes.
        string key_text = "reward_" + ObfuscateIAPName.CreateHashString(device_key_text);

        if (PlayerPrefs.HasKey(key_text) == true)
        {
            string unlock_text = "unlock_" + device_key;
            string hash_text = ObfuscateIAPName.CreateHashString(unlock_text);
            string check_text = PlayerPrefs.GetString(key_text);
            // The stored text is the hash, then "::", then the code, as SetRewardUnlockCode writes
            // it. With no separator, the code stays 0.
            int separator_index = check_text.IndexOf("::");
            if (separator_index != -1)
            {
                string hash_str = check_text.Remove(separator_index);
                if (hash_str == hash_text)
                {
                    // Example: with the 16-digit hash the separator sits at index 16, so
                    // Remove(16) keeps the hash and Remove(0, 18) leaves only the digits, such as
                    // "1".
                    string unlock_str = check_text.Remove(0, (separator_index + 2));
                    try
                    {
                        // Text that is not an integer, or does not fit in an int, leaves the code
                        // at 0, which grants no reward bits.
                        m_RewardUnlockCode = System.Convert.ToInt32(unlock_str);
                    }
                    catch (System.FormatException)
                    {
                        m_RewardUnlockCode = 0;
                    }
                    catch (System.OverflowException)
                    {
                        m_RewardUnlockCode = 0;
                    }
                }
            }
        }

        UpdateRewardUnlockCode();
        UpdateAvailableFlags();
    }

    // Update is called once per frame
    void Update()
    {
        // This is polled every frame, but the masks are rebuilt only on frames where the active
        // interface reports a change, and never when no interface is active.
        if (UpdateOwnership() == true)
        {
            UpdateRewardUnlockCode();
            UpdateAvailableFlags();
        }
    }

    public bool UpdateOwnership()
    {
        if (m_ActiveManager != null)
        {
            return m_ActiveManager.UpdateOwnership();
        }
        return false;
    }

    public EUnlockedContent IsUnlockedContent(string contentID)
    {
        if(m_InAppPurchaseItems != null)
        {
            for(int i=0;i<m_InAppPurchaseItems.Length;++i)
            {
                if(m_InAppPurchaseItems[i].GetInAppPurchaseID() != contentID)
                {
                    continue;
                }

                // Only the reward mask of the item's own type is tested. Break leaves just the
                // switch, so a miss falls through to the store check below. Example: with reward
                // code 1 the content mask is 0x3, so a CONTENT item with bits 0x1 gives 0x3 & 0x1
                // = 1 and returns AVAILABLE_REWARD.
                switch(m_InAppPurchaseItems[i].GetUnlockFlagType())
                {
                    case EUnlockFlagType.SCENARIO:
                    {
                        if((m_RewardScenarioFlags & m_InAppPurchaseItems[i].GetUnlockFlags())!=0)
                        {
                            return EUnlockedContent.AVAILABLE_REWARD;
                        }
                    } break;
                    case EUnlockFlagType.ADDITIONAL_CARDS:
                    {
                        if ((m_RewardAdditionalCardFlags & m_InAppPurchaseItems[i].GetUnlockFlags()) != 0)
                        {
                            return EUnlockedContent.AVAILABLE_REWARD;
                        }
                    } break;
                    case EUnlockFlagType.CONTENT:
                    {
                        if((m_RewardContentFlags & m_InAppPurchaseItems[i].GetUnlockFlags()) != 0)
                        {
                            return EUnlockedContent.AVAILABLE_REWARD;
                        }
                    } break;
                    case EUnlockFlagType.AVATAR:
                    {
                            if ((m_RewardAvatarFlags & m_InAppPurchaseItems[i].GetUnlockFlags()) != 0)
                            {
                                return EUnlockedContent.AVAILABLE_REWARD;
                            }
                    } break;
                }
            }
        }

        // The base unlocked masks are not consulted here; an unknown or unrewarded id is answered
        // by the active interface, or NOT_AVAILABLE without one.
        if (m_ActiveManager != null)
        {
            return m_ActiveManager.IsUnlockedContent(contentID);
        }
        return EUnlockedContent.NOT_AVAILABLE;
    }

    public bool UpdateAvailableFlags()
    {
        // Example: base scenario bits 0x7 OR reward bits 0x8 give 0xF. With reward code 0 the
        // result stays 0x7 until owned items add their bits below.
        m_AvailableScenarioFlags = m_UnlockedScenarioFlags | m_RewardScenarioFlags;
        m_AvailableAdditionalCardFlags = m_UnlockedAdditionalCardFlags | m_RewardAdditionalCardFlags;
        m_AvailableContentFlags = m_UnlockedContentFlags | m_RewardContentFlags;
        m_AvailableAvatarFlags = m_UnlockedAvatarFlags | m_RewardAvatarFlags;

        if (m_InAppPurchaseItems != null)
        {
            for (int i = 0; i < m_InAppPurchaseItems.Length; ++i)
            {
                // Any status other than UNOWNED counts as owned, and each item's own check is
                // called with this wrapper on every rebuild.
                if(m_InAppPurchaseItems[i].UpdateOwnership(this) != EIAPContentStatus.UNOWNED)
                {
                    switch (m_InAppPurchaseItems[i].GetUnlockFlagType())
                    {
                        case EUnlockFlagType.SCENARIO:
                            {
                                m_AvailableScenarioFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
                            }
                            break;
                        case EUnlockFlagType.ADDITIONAL_CARDS:
                            {
                                m_AvailableAdditionalCardFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
                            }
                            break;
                        case EUnlockFlagType.CONTENT:
                            {
                                m_AvailableContentFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
                            }
                            break;
                        case EUnlockFlagType.AVATAR:
                            {
                                m_AvailableAvatarFlags |= m_InAppPurchaseItems[i].GetUnlockFlags();
                            }
                            break;
                    }
                }
            }
        }

        string analyticsSetting = string.Empty;
        bool isEmpty = true;
        // Only scenario bit 0x8 is reported. The isEmpty and comma handling would let further
        // entries append to a comma-separated list.
        if ((m_AvailableScenarioFlags & 0x8u) != 0)
        {
            analyticsSetting += (isEmpty == true) ? string.Empty : ",";
            analyticsSetting += "Turn_Zero";
            isEmpty = false;
        }

        if (analyticsSetting == string.Empty)
        {
            analyticsSetting = "null";
        }
        RentaBex.CrossPromo.Plugin.Manager.AnalyticsManager.instance.SetDlcUserSetting(analyticsSetting);

        return true;
    }

    public uint GetAvailableScenarioFlags()
    {
        return m_AvailableScenarioFlags;
    }

    public uint GetAvailableAdditionalCardFlags()
    {
        return m_AvailableAdditionalCardFlags;
    }

    public void SetRewardUnlockCode(int unlock)
    {
        // Passing the current code again skips the preference write and the rebuild.
        if (m_RewardUnlockCode == unlock)
        {
            return;
        }
        m_RewardUnlockCode = unlock;

        string device_key = SystemInfo.deviceUniqueIdentifier;
        string device_key_text = device_key + "_unlock";
        string key_text = "reward_" + ObfuscateIAPName.CreateHashString(device_key_text);
        string unlock_text = "unlock_" + device_key;
        string hash_text = ObfuscateIAPName.CreateHashString(unlock_text);
        // This writes the same layout, under the same key, that Start parses, so the code survives
        // restarts; PlayerPrefs.Save writes it to disk immediately.
        hash_text += "::";
        hash_text += unlock.ToString();
        PlayerPrefs.SetString(key_text, hash_text);
        PlayerPrefs.Save();
        UpdateRewardUnlockCode();
        UpdateAvailableFlags();
    }

    private void UpdateRewardUnlockCode()
    {
        // Only code 1 grants rewards; 0, negative values and every other code clear all four
        // masks.
        switch (m_RewardUnlockCode)
        {
            case 1:
                {
                    m_RewardScenarioFlags = 0x8u;
                    // 0xE is 0x2 | 0x4 | 0x8, every additional-card bit used in the item table,
                    // and 0x3 likewise covers both content bits. Card bit 0x1 is already in the
                    // unlocked mask.
                    m_RewardAdditionalCardFlags = 0xEu;
                    m_RewardContentFlags = 0x3u;
                    m_RewardAvatarFlags = 0x1u;
                }
                break;

            default:
                {
                    m_RewardScenarioFlags = 0;
                    m_RewardAdditionalCardFlags = 0;
                    m_RewardContentFlags = 0;
                    m_RewardAvatarFlags = 0;
                } break;
        }
    }

    public void PurchaseItem(string purchase_name)
    {
        if (m_ActiveManager != null)
        {
            m_ActiveManager.PurchaseItem(purchase_name);
        }
    }

    public void RestorePurchases()
    {
        if (m_ActiveManager != null)
        {
            m_ActiveManager.RestorePurchases();
        }
    }

    public bool IsUnlockedPackage(string iap_package_id)
    {
        // "reward" counts as owned whenever the code is nonzero, including codes other than 1 that
        // grant no bits.
        if(iap_package_id == "reward")
        {
            return (m_RewardUnlockCode != 0);
        }
        if (m_ActiveManager != null)
        {
            return m_ActiveManager.IsUnlockedPackage(iap_package_id);
        }
        return false;
    }

    public string GetPackageLocalizedName(string iap_package_id)
    {
        if (iap_package_id == "reward")
        {
            return "Kickstarter Rewards";
        }

        if (m_ActiveManager != null)
        {
            return m_ActiveManager.GetPackageLocalizedName(iap_package_id);
        }
        return string.Empty;
    }

    public string GetPackageLocalizedPrice(string iap_package_id)
    {
        // "reward" has no special case here, so its price also comes from the active interface;
        // the fixed string is returned only when none is active.
        if (m_ActiveManager != null)
        {
            return m_ActiveManager.GetPackageLocalizedPrice(iap_package_id);
        }
        return "$0.99";
    }

    public string GetPackageLocalizedDescription(string iap_package_id)
    {
        if (iap_package_id == "reward")
        {
            return string.Empty;
        }

        if (m_ActiveManager != null)
        {
            return m_ActiveManager.GetPackageLocalizedDescription(iap_package_id);
        }
        return string.Empty;
    }

    public virtual string[] GetPackageContentList(string iap_package_id)
    {
        if (iap_package_id == "reward")
        {
            // A new array is built on each call.
            string[] content_list = new string[6];
            content_list[0] = "twilight.turnzero";
            content_list[1] = "twilight.promopack1";
            content_list[2] = "twilight.promopack2";
            content_list[3] = "twilight.alternatespacerace";
            content_list[4] = "twilight.collectorcardart";
            content_list[5] = "twilight.avatar_kickstarter";
            return content_list;
        }

        if (m_ActiveManager != null)
        {
            return m_ActiveManager.GetPackageContentList(iap_package_id);
        }
        // Callers must handle null when no interface is active.
        return null;
    }

    public string GetContentLocalizedName(string contentID)
    {
        if (m_InAppPurchaseItems != null)
        {
            for (int i = 0; i < m_InAppPurchaseItems.Length; ++i)
            {
                // The first matching entry wins, and an unknown id returns an empty string.
                if (m_InAppPurchaseItems[i].GetInAppPurchaseID() == contentID)
                {
                    return m_InAppPurchaseItems[i].GetInAppPurchaseName();
                }
            }
        }
        return string.Empty;
    }

    public int GetContentIconIndex(string contentID)
    {
        if (m_InAppPurchaseItems != null)
        {
            for (int i = 0; i < m_InAppPurchaseItems.Length; ++i)
            {
                if (m_InAppPurchaseItems[i].GetInAppPurchaseID() == contentID)
                {
                    return m_InAppPurchaseItems[i].GetIconIndex();
                }
            }
        }
        return 0;
    }
}
