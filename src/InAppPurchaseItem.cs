/*
 * One unlockable content of InAppPurchaseWrapper's table: its name, content id, icon, and the flags
 * it unlocks (scenario, additional cards, content or avatar bits). UpdateOwnership asks the wrapper
 * whether the user has it (reward or store purchase).
 */
public class InAppPurchaseItem
{
	private string m_name;
	private string m_inAppPurchaseID;
	private int m_iconIndex;
	private EUnlockFlagType m_unlockFlagType;
	private uint m_unlockFlags;
	private EIAPContentStatus m_status;

	public InAppPurchaseItem(string name, string inAppPurchaseID, int iconIndex, EUnlockFlagType unlockFlagType, uint unlockFlags)
	{
		m_name = name;
		m_inAppPurchaseID = inAppPurchaseID;
		m_iconIndex = iconIndex;
		m_unlockFlagType = unlockFlagType;
		m_unlockFlags = unlockFlags;
		m_status = EIAPContentStatus.UNOWNED;
	}

	public EIAPContentStatus UpdateOwnership(InAppPurchaseWrapper wrapper)
	{
		m_status = wrapper.IsUnlockedContent(m_inAppPurchaseID);
		return m_status;
	}

	public string GetInAppPurchaseName()
	{
		return m_name;
	}

	public string GetInAppPurchaseID()
	{
		return m_inAppPurchaseID;
	}

	public int GetIconIndex()
	{
		return m_iconIndex;
	}

	public EUnlockFlagType GetUnlockFlagType()
	{
		return m_unlockFlagType;
	}

	public uint GetUnlockFlags()
	{
		return m_unlockFlags;
	}
}
