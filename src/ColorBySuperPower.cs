/*
 * Recolours and reskins UI elements for the player's side: each entry groups a USSR value, a USA
 * value and the elements that receive it. Colorize picks one value of each pair and applies it,
 * first to the chat's local and opponent colours, then to image and text tints, then to button and
 * toggle colour blocks, and last to image sprites. Null elements in any list are skipped without
 * stopping the rest. Calling it again with the other side swaps every listed element over.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorBySuperPower : MonoBehaviour {

    [System.Serializable]
    public struct ColorizeImageTextEntry
    {
        public Color USSR_color;
        public Color USA_color;
        public Image[] images;
        public Text[] textFields;
    }

    [System.Serializable]
    public struct ColorizeButtonEntry
    {
        [Header("USSR")]
        public ColorBlock USSR_color;
        [Header("USA")]
        public ColorBlock USA_color;
        public Button[] buttons;
        public Toggle[] toggles;
    }

    [System.Serializable]
    public struct ImageReplacementEntry
    {
        public Sprite USSR_image;
        public Sprite USA_image;
        public Image[] images;
    }

    /// <summary>
    /// Per side, this holds the colour for the local player's chat messages and the colour for the
    /// opponent's.
    /// </summary>
    [System.Serializable]
    public struct ChatReplacementEntry
    {
        public Color USSR_color_local;
        public Color USSR_color_opp;
        public Color USA_color_local;
        public Color USA_color_opp;
        public Popup_Chat chat;
    }
    public ColorizeImageTextEntry[] m_RecolorImageTextEntries;
    public ColorizeButtonEntry[] m_RecolorButtonEntries;
    public ImageReplacementEntry[] m_ImageReplacementEntries;
    public ChatReplacementEntry m_chatReplacement;

    public void Colorize(bool bIsUSA)
    {
        // The chat step is optional; with no chat assigned, only the other entry lists are
        // applied.
        if(m_chatReplacement.chat != null)
        {
            Color local = bIsUSA ? m_chatReplacement.USA_color_local : m_chatReplacement.USSR_color_local;
            Color opp = bIsUSA ? m_chatReplacement.USA_color_opp : m_chatReplacement.USSR_color_opp;
            m_chatReplacement.chat.m_localChatColor = local;
            // Both opponent slots get the same colour, and ResetColorStrings runs only after all
            // three colours are set.
            m_chatReplacement.chat.m_otherChatColor1 = m_chatReplacement.chat.m_otherChatColor2 = opp;
            m_chatReplacement.chat.ResetColorStrings();
        }
        foreach ( var entry in m_RecolorImageTextEntries)
        {
            Color c = bIsUSA ? entry.USA_color : entry.USSR_color;
            foreach( var image in entry.images)
            {
                if(image != null)
                {
                    image.color = c;
                }
            }
            foreach(var text in entry.textFields)
            {
                if(text != null)
                {
                    text.color = c;
                }
            }
        }

        foreach(var entry in m_RecolorButtonEntries)
        {
            // A ColorBlock sets all interaction-state tints at once, so the buttons and toggles in
            // one entry share their normal, highlighted and pressed colours.
            ColorBlock c = bIsUSA ? entry.USA_color : entry.USSR_color;
            foreach (var button in entry.buttons)
            {
                if (button != null)
                {
                    button.colors = c;
                }
            }
            foreach (var toggle in entry.toggles)
            {
                if (toggle != null)
                {
                    toggle.colors = c;
                }
            }
        }

        foreach(var entry in m_ImageReplacementEntries)
        {
            Sprite image = bIsUSA ? entry.USA_image : entry.USSR_image;
            foreach(var img in entry.images)
            {
                if(img != null)
                {
                    img.sprite = image;
                }
            }
        }
    }
}
