/*
 * Reports which paid Steam packages the player owns and gives each package's name, description and
 * content ids. A static table defines the packages, and each entry tracks its own ownership.
 * UpdateOwnership refreshes every entry once after Start sets the flag, and only while Steam is
 * initialized. The other methods scan the table linearly by package id or content id.
 */
using System.Collections.Generic;                // Required for Lists and Dictionaries
using UnityEngine;

using Steamworks;

// ********************************
public class InAppPurchase_Steam : InAppPurchaseInterface {
  /// <summary>
  /// Set by Start and cleared after one refresh, so ownership is queried once per Start.
  /// </summary>
  private bool   m_bUpdateOwnership;

  /// <summary>
  /// The table is static, so every instance shares the same definitions and ownership results. It
  /// currently holds one package with five content ids.
  /// </summary>
  static SteamInAppPurchaseDefinition[] m_InAppPurchaseDefinitions =
    new SteamInAppPurchaseDefinition[]
    {
      new SteamInAppPurchaseDefinition(
        "twilight.turnzeroandpromos", // colloquial name
        "Turn Zero & Promo Cards",            // localized name
        new AppId_t(558480),                  // uglyAppID
        "Includes the Turn Zero Expansion, two sets of Promo Cards, and an Alternate version of the Space Race Track", // localized description
        new string[] {
          "twilight.turnzero",
          "twilight.promopack1",
          "twilight.promopack2",
          "twilight.alternatespacerace",
          "twilight.collectorcardart"
        }
      )
    };

  // ********************************
  // Use this for initialization
  void Start()
  {
    m_bUpdateOwnership = true;
  }

  // ********************************
  public override bool UpdateOwnership()
  {
    // When Steam is not ready, the flag stays set and the refresh is retried on a later call.
    if (!SteamManager.Initialized)
      return false;

    if(m_InAppPurchaseDefinitions == null)
      return false;

    // Returns true only on the call that performed the refresh; every later call returns false
    // until Start runs again.
    if (m_bUpdateOwnership == true)
    {
      for (int i = 0; i < m_InAppPurchaseDefinitions.Length; i++)
      {
        m_InAppPurchaseDefinitions[i].UpdateOwnership();
      }
      m_bUpdateOwnership = false;
      return true;
    }
    return false;
  }

  // ********************************
  public override EUnlockedContent IsUnlockedContent(string contentID)
  {
    if (m_InAppPurchaseDefinitions != null)
    {
      for (int i = 0; i < m_InAppPurchaseDefinitions.Length; i++)
      {
        EUnlockedContent eUnlockedContent = m_InAppPurchaseDefinitions[i].IsUnlockedContent(contentID);
        // The first package that recognizes the content id decides the result, so table order
        // matters when content appears in more than one package.
        if (EUnlockedContent.NOT_AVAILABLE != eUnlockedContent)
        {
          // We've found the content, let's return the results.
          return eUnlockedContent;
        }
      }
    }

    // We couldn't find the content at all in any of our in-app purchase packages
    return EUnlockedContent.NOT_AVAILABLE;
  }

  // ********************************
  public override bool IsUnlockedPackage(string iap_package_id)
  {
    if (m_InAppPurchaseDefinitions != null)
    {
      for (int i = 0; i < m_InAppPurchaseDefinitions.Length; i++)
      {
        // Package ids are compared with string ==, an exact, case-sensitive match.
        if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
        {
          return m_InAppPurchaseDefinitions[i].GetPackageOwned();
        }
      }
    }
    // An unknown package id gives false, the same answer as an unowned package.
    return false;
  }

  // ********************************
  public override string GetPackageLocalizedName(string iap_package_id)
  {
    if (m_InAppPurchaseDefinitions != null)
    {
      for (int i = 0; i < m_InAppPurchaseDefinitions.Length; i++)
      {
        if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
        {
          return m_InAppPurchaseDefinitions[i].GetPackageDisplayName();
        }
      }
    }
    // An unknown id gives an empty name rather than null.
    return string.Empty;
  }

  // ********************************
  public override string GetPackageLocalizedDescription(string iap_package_id)
  {
    if (m_InAppPurchaseDefinitions != null)
    {
      for (int i = 0; i < m_InAppPurchaseDefinitions.Length; i++)
      {
        if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
        {
          return m_InAppPurchaseDefinitions[i].GetPackageDescription();
        }
      }
    }
    // As with the name, an unknown id gives an empty description.
    return string.Empty;
  }

  // ********************************
  public override string[] GetPackageContentList(string iap_package_id)
  {
    if (m_InAppPurchaseDefinitions != null)
    {
      for (int i = 0; i < m_InAppPurchaseDefinitions.Length; i++)
      {
        if (m_InAppPurchaseDefinitions[i].GetPackageID() == iap_package_id)
        {
          return m_InAppPurchaseDefinitions[i].GetPackageContentList();
        }
      }
    }
    // An unknown id gives null rather than an empty array, so callers must check before iterating.
    return null;
  }

}
