/*
 * Base of the store back ends that InAppPurchaseWrapper talks to (InAppPurchase_Steam on desktop,
 * InAppPurchase_Unity on mobile). A back end answers which packages and contents the user owns and
 * describes its packages; this base owns nothing and describes nothing.
 */
using UnityEngine;

public abstract class InAppPurchaseInterface : MonoBehaviour
{
	// Re-reads ownership from the store; true when it did
	public virtual bool UpdateOwnership()
	{
		return false;
	}

	public virtual EUnlockedContent IsUnlockedContent(string contentID)
	{
		return EUnlockedContent.NOT_AVAILABLE;
	}

	public virtual bool IsUnlockedPackage(string iap_package_id)
	{
		return false;
	}

	public virtual string GetPackageLocalizedName(string iap_package_id)
	{
		return string.Empty;
	}

	public virtual string GetPackageLocalizedDescription(string iap_package_id)
	{
		return string.Empty;
	}

	public virtual string GetPackageLocalizedPrice(string iap_package_id)
	{
		return string.Empty;
	}

	public virtual string[] GetPackageContentList(string iap_package_id)
	{
		return null;
	}

	// Buying goes through the store's own client where the back end has no purchase call
	public virtual void PurchaseItem(string iap_package_id)
	{
		Debug.Log("InAppPurchase: " + iap_package_id + " can only be bought in the store's client");
	}

	public virtual void RestorePurchases()
	{
		UpdateOwnership();
	}
}
