/*
 * Fills one row of the purchasable-content list with a name, an optional icon that is hidden when
 * no sprite is given, and an owned-state badge. The badge sprite is picked from m_UnlockSprites by
 * the numeric value of the unlock state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIP_InAppPurchaseContentItem : MonoBehaviour
{
    // Serialized Fields
    [SerializeField] private Text m_ContentName;
    [SerializeField] private Image m_ContentIcon;
    [SerializeField] private Image m_OwnedIcon;

    [SerializeField]
    public Sprite[] m_UnlockSprites;

    public void SetContentItem(string content_name, Sprite content_icon, EUnlockedContent unlocked)
    {
        if (m_ContentName != null) {
            m_ContentName.text = content_name;
        }

        if (m_ContentIcon != null) {
            m_ContentIcon.sprite = content_icon;
            m_ContentIcon.gameObject.SetActive(content_icon != null);
        }

        if (m_OwnedIcon != null) {
		    Sprite unlock_sprite = null;
		    // An enum value outside the array leaves the badge with no sprite instead of throwing.
		    // The badge is hidden only for NOT_AVAILABLE.
		    if (m_UnlockSprites != null && (int)unlocked >= 0 && (int)unlocked < m_UnlockSprites.Length) {
			    unlock_sprite = m_UnlockSprites [(int)unlocked];
		    }
		    m_OwnedIcon.sprite = unlock_sprite;
		    m_OwnedIcon.gameObject.SetActive (unlocked != EUnlockedContent.NOT_AVAILABLE);
        }
    }
}
