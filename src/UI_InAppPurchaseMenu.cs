/*
 * Drives a shop info panel that shows one in-app package at a time: title, description, a list of
 * content items and a bottom section that reports ownership or where to buy. Start finds the
 * purchase wrapper on a scene object at a fixed path and picks a default package. OnEnterMenu
 * opens an analytics shop session and renders the panel, and OnExitMenu closes that session with
 * the elapsed unscaled time. Button callbacks switch the selected package or pass purchase and
 * restore requests to the wrapper. Update polls ownership of the selected package each frame, so
 * the panel redraws once after ownership changes, using the ID and flag that PopulateInfoPanel
 * records.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using RentaBex.CrossPromo.Plugin.Manager;

public class UI_InAppPurchaseMenu : MonoBehaviour
{
    /// <summary>
    /// Found at runtime in Start rather than serialized; it is null when the scene object or its
    /// component is missing.
    /// </summary>
    private InAppPurchaseWrapper m_InAppPurchase;

    [SerializeField]
    private GameObject m_RestorePurchasesButton;

    [SerializeField]
    private Text m_InfoPanelTitleText;
    [SerializeField]
    private Text m_InfoPanelDescriptionText;
    [SerializeField]
    private GameObject m_InfoPanelContentNode;      // parent node for displaying content items
    [SerializeField]
    private GameObject m_InfoPanelContentList;
    [SerializeField]
    private GameObject m_InfoPanelContentItemPrefab;
    [SerializeField]
    public Sprite[] m_InfoPanelContentSprites;
    [SerializeField]
    private GameObject m_InfoPanelBottomNode;       // parent node for displaying bottom portion of GUI
    [SerializeField]
    private GameObject m_InfoPanelBottomSteam;      // example:  defer to Steam message if package needs to be purchased in the Steam client
    [SerializeField]
    private Text m_InfoPanelBottomSteamText;
    [SerializeField]
    private GameObject m_InfoPanelBottomOwned;      // example:  already purchased
    [SerializeField]
    private Text m_InfoPanelBottomOwnedText;
    [SerializeField]
    private GameObject m_InfoPanelBottomPurchase;   // example:  purchase button
    [SerializeField]
    private Text m_InfoPanelBottomPurchaseText;
    [SerializeField]
    private Text m_InfoPanelBottomPurchasePrice;

    /// <summary>
    /// Package currently shown and its ownership as of the last PopulateInfoPanel call; Update
    /// compares the flag with live ownership to decide when to redraw.
    /// </summary>
    private string m_SelectedPackageID;
    private bool m_SelectedPackageOwned;

    /// <summary>
    /// Session key built in OnEnterMenu and passed unchanged to StopShopEvent, so the start and
    /// stop events share one key.
    /// </summary>
    private string sessionID = String.Empty;
    /// <summary>
    /// Unscaled time at menu entry, so a paused or slowed game clock does not change the reported
    /// shop duration.
    /// </summary>
    private float m_startTime;
    private AnalyticsManager m_analyticsManager;

    /// <summary>
    /// Reset on each menu entry and reported when the shop session stops.
    /// </summary>
    private bool m_bDidPurchase;


    // Use this for initialization
    void Start()
    {
        var inAppPurchaseManager = GameObject.Find("/InAppPurchase Manager");
        m_InAppPurchase = inAppPurchaseManager == null ? null : inAppPurchaseManager.GetComponent<InAppPurchaseWrapper>();

        if(m_RestorePurchasesButton != null)
        {
            // Hidden until OnEnterMenu, which decides visibility per platform.
            m_RestorePurchasesButton.SetActive(false);
        }

        // Stays selected until another tile is picked; OnEnterMenu renders whichever package was
        // selected last.
        m_SelectedPackageID = "twilight.turnzeroandpromos"; // default
        m_SelectedPackageOwned = false;

        m_analyticsManager = AnalyticsManager.instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_SelectedPackageID.Length > 0)
        {
            var isOwned = m_InAppPurchase.IsUnlockedPackage(m_SelectedPackageID);
            // Redraw only on a change: PopulateInfoPanel stores the new ownership, so the next
            // frame's comparison matches again and the panel is not rebuilt every frame.
            if (m_SelectedPackageOwned != isOwned)
            {
                PopulateInfoPanel(m_SelectedPackageID);
            }
        }
    }

    // Button Callbacks
    public void OnEnterMenu()
    {
        m_startTime = Time.unscaledTime;
        m_bDidPurchase = false;

        string deviceID = PlayerPrefs.GetString("Amplitude_DeviceID", String.Empty);
        // The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss UTC stamp, so keys differ per second
        // for one device; with no stored device ID the key begins with "_shop_".
        sessionID = deviceID + "_shop_" + DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
        m_analyticsManager.StartShopEvent(sessionID, "shop_button");


        if (m_RestorePurchasesButton != null)
        {
            // Restore is offered only when running on iPhone.
            m_RestorePurchasesButton.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
        }

        PopulateInfoPanel(m_SelectedPackageID);
    }

    public void OnExitMenu(bool bUnderPopup)
    {
        m_analyticsManager.StopShopEvent(sessionID, m_bDidPurchase, Time.unscaledTime - m_startTime);
    }

    public void OnTurnZeroPressed()
    {
        PopulateInfoPanel("twilight.turnzeroandpromos");
    }

    public void OnRewardsPressed()
    {
        // The "reward" ID is handled as a special case throughout PopulateInfoPanel.
        PopulateInfoPanel("reward");
    }

    public void OnPurchaseButtonPressed()
    {
        if (m_InAppPurchase != null)
        {
            // Packages that are already unlocked are not purchased again.
            if (!m_InAppPurchase.IsUnlockedPackage(m_SelectedPackageID))
            {
                m_InAppPurchase.PurchaseItem(m_SelectedPackageID);
            }
        }
    }

    public void OnRestorePurchasesPressed()
    {
        if (m_InAppPurchase != null)
        {
            m_InAppPurchase.RestorePurchases();
        }
    }


    /// <summary>
    /// Rebuilds every panel section for the given package and records it as the selection; any
    /// section whose serialized reference is null is skipped.
    /// </summary>
    private void PopulateInfoPanel(string iap_package_id)
    {
        bool bIsRewardPackage = (iap_package_id == "reward");
        bool bIsPackageOwned = m_InAppPurchase.IsUnlockedPackage(iap_package_id);
        // Set in the content loop when any item is unlocked, so the bottom section can report
        // partial ownership; it stays false whenever the content list is not built.
        bool bOneItemUnlocked = false;

        m_SelectedPackageID = iap_package_id;
        m_SelectedPackageOwned = bIsPackageOwned;

        // Set Title
        if (m_InfoPanelTitleText != null)
        {
            if (m_InAppPurchase != null)
            {
                string localizedPackageName = m_InAppPurchase.GetPackageLocalizedName(iap_package_id);
                // Drops everything from the first " (" onward, e.g. "Pack A (Extra)" has the split
                // at index 6 and becomes "Pack A".
                int splitIndex = localizedPackageName.IndexOf(" (");
                if(splitIndex != -1)
                {
                    localizedPackageName = localizedPackageName.Remove(splitIndex);
                }

                m_InfoPanelTitleText.text = localizedPackageName;
            }
            else
            {
                // Without the wrapper the raw package ID serves as the title.
                m_InfoPanelTitleText.text = iap_package_id;
            }
        }

        // Set Description
        if (m_InfoPanelDescriptionText != null)
        {
            // special case for Rewards
            if(bIsRewardPackage && !bIsPackageOwned)
            {
                m_InfoPanelDescriptionText.text = "If you backed the Twilight Struggle Digital Edition Kickstarter, your reward content is associated with your Bellevo account.\nEmail support@games-support.example if your rewards do not appear here.";
            }
            else if (m_InAppPurchase != null)
            {
                m_InfoPanelDescriptionText.text = m_InAppPurchase.GetPackageLocalizedDescription(iap_package_id);
            }
            else
            {
                m_InfoPanelDescriptionText.text = iap_package_id;
            }
        }

        // Repopulate Content Item List
        if (m_InfoPanelContentList != null)
        {
            // remove all old children
            for (int i = 0; i < m_InfoPanelContentList.transform.childCount; i++)
            {
                var child = m_InfoPanelContentList.transform.GetChild(i);
                // Destroy is deferred to the end of the frame, so the child count does not shrink
                // during this index-based loop.
                Destroy(child.gameObject);
            }
            // HACK:  shouldn't detach child nodes beforehand.
            m_InfoPanelContentList.transform.DetachChildren();

            if (bIsRewardPackage && !bIsPackageOwned)
            {
                // HACK:  Display nothing if not owning rewards
                if(m_InfoPanelContentNode != null)
                {
                    m_InfoPanelContentNode.SetActive(false);
                }
            }
            else if (m_InAppPurchase != null && m_InfoPanelContentItemPrefab != null)
            {
                // Display Content list if valid
                if (m_InfoPanelContentNode != null)
                {
                    m_InfoPanelContentNode.SetActive(true);
                }

                // Each content ID yields one row, with its name, unlock state and icon index taken
                // from the wrapper.
                var packageContentList = m_InAppPurchase.GetPackageContentList(iap_package_id);
                foreach (var packageContent in packageContentList)
                {
                    var iap_content_id = packageContent;
                    var content_name = m_InAppPurchase.GetContentLocalizedName(iap_content_id);
                    var unLocked = m_InAppPurchase.IsUnlockedContent(iap_content_id);

                    // Any single unlocked item is enough to mark partial ownership.
                    if (unLocked == EUnlockedContent.EUC_Unlocked)
                        bOneItemUnlocked = true;

                    int content_icon_index = m_InAppPurchase.GetContentIconIndex(iap_content_id);
                    Sprite content_icon = null;

                    // grab content icon
                    if (m_InfoPanelContentSprites != null && content_icon_index >= 0 && content_icon_index < m_InfoPanelContentSprites.Length)
                    {
                        // Example: with three sprites, index 2 picks the third, while -1 or 3
                        // leaves content_icon null.
                        content_icon = m_InfoPanelContentSprites[content_icon_index];
                    }

                    // Generate Content item from prefab template if valid
                    GameObject content_item = UnityEngine.Object.Instantiate(m_InfoPanelContentItemPrefab);
                    if (content_item != null)
                    {
                        // Parenting under the list node places the row in the visible list; the
                        // item component is optional, and a row without it keeps the prefab's
                        // defaults.
                        content_item.transform.SetParent(m_InfoPanelContentList.transform);
                        var iapContentItem = content_item.GetComponent<UIP_InAppPurchaseContentItem>();
                        if (iapContentItem != null)
                        {
                            iapContentItem.SetContentItem(content_name, content_icon, unLocked);
                        }
                    }
                }
            }
            else
            {
                // no Content to display
                if(m_InfoPanelContentNode != null)
                {
                    // Reached when the wrapper or prefab is missing, so an empty content area is
                    // hidden.
                    m_InfoPanelContentNode.SetActive(false);
                }
            }
            
        }


        // Place Bottom control
        if (bIsRewardPackage)
        {
            // HACK:  Always turn off bottom section for Rewards.
            if (m_InfoPanelBottomNode != null)
            {
                m_InfoPanelBottomNode.SetActive(false);
            }
        }
        else
        {
            // Valid Tile is Purchasing a Package

            // Default show Bottom Portion
            if (m_InfoPanelBottomNode != null)
            {
                m_InfoPanelBottomNode.SetActive(true);
            }

            // Default Hide Purchase button
            if (m_InfoPanelBottomPurchase != null)
            {
                // The branches below switch only the owned panel and the m_InfoPanelBottomSteam
                // message.
                m_InfoPanelBottomPurchase.SetActive(false);
            }


            // Precedence is full package ownership first, then any unlocked item, then the
            // store-client message.
            if (bIsPackageOwned)
            {
                if (m_InfoPanelBottomSteam != null)
                {
                    m_InfoPanelBottomSteam.SetActive(false);
                }

                if (m_InfoPanelBottomOwned != null)
                {
                    m_InfoPanelBottomOwned.SetActive(true);
                }

                if (m_InfoPanelBottomOwnedText != null)
                {
                    m_InfoPanelBottomOwnedText.text = "Owned";
                }
            }
            else if (bOneItemUnlocked)
            {
                if (m_InfoPanelBottomSteam != null)
                {
                    m_InfoPanelBottomSteam.SetActive(false);
                }

                if (m_InfoPanelBottomOwned != null)
                {
                    m_InfoPanelBottomOwned.SetActive(true);
                }

                if (m_InfoPanelBottomOwnedText != null)
                {
                    m_InfoPanelBottomOwnedText.text = "Content Unlocked";
                }
            }
            else
            {

                // Update Purchase Button states
                if (m_InfoPanelBottomOwned != null) { m_InfoPanelBottomOwned.SetActive(false); }

                if (m_InfoPanelBottomSteam != null)
                {
                    m_InfoPanelBottomSteam.SetActive(true);
                    Toggle _toggle = m_InfoPanelBottomSteam.GetComponent<Toggle>();
                    if (_toggle != null)
                    {
                        // The toggle serves only to display the message and cannot be clicked.
                        _toggle.interactable = false;
                    }
                }

                if (m_InfoPanelBottomSteamText != null)
                {
                    m_InfoPanelBottomSteamText.text = "Purchase in Steam Client";
                }
            }
        }
    }
}
