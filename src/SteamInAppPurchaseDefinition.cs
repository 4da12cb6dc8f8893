/*
 * One Steam DLC package of InAppPurchase_Steam's table: its id, name, Steam app id, description and
 * the content ids it unlocks. UpdateOwnership asks Steam whether the user has the DLC.
 */
using Steamworks;

public class SteamInAppPurchaseDefinition
{
	private string m_packageID;
	private string m_displayName;
	private AppId_t m_appID;
	private string m_description;
	private string[] m_contentList;
	private bool m_bOwned;

	public SteamInAppPurchaseDefinition(string packageID, string displayName, AppId_t appID, string description, string[] contentList)
	{
		m_packageID = packageID;
		m_displayName = displayName;
		m_appID = appID;
		m_description = description;
		m_contentList = contentList;
		m_bOwned = false;
	}

	public void UpdateOwnership()
	{
		m_bOwned = SteamApps.BIsDlcInstalled(m_appID);
	}

	// EUC_Unlocked for a content of this package when the package is owned
	public EUnlockedContent IsUnlockedContent(string contentID)
	{
		for (int i = 0; i < m_contentList.Length; i++)
		{
			if (m_contentList[i] == contentID)
			{
				return m_bOwned ? EUnlockedContent.EUC_Unlocked : EUnlockedContent.NOT_AVAILABLE;
			}
		}
		return EUnlockedContent.NOT_AVAILABLE;
	}

	public string GetPackageID()
	{
		return m_packageID;
	}

	public string GetPackageDisplayName()
	{
		return m_displayName;
	}

	public string GetPackageDescription()
	{
		return m_description;
	}

	public string[] GetPackageContentList()
	{
		return m_contentList;
	}

	public bool GetPackageOwned()
	{
		return m_bOwned;
	}
}
