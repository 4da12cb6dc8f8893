// The board's online parts: the game's chat, the network listener (next waiting game, lost
// connection) and the profile popup the player displays open from their avatars.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class BoardParts
    {
        static partial void BuildOnline(GameObject twilightStruggle)
        {
            TwilightStruggle ts = twilightStruggle.GetComponent<TwilightStruggle>();
            ts.m_Popup_Chat = Panels.ChatPanel(twilightStruggle, "Popup_Chat");

            GameObject listenerRoot = Scenes.Root("InGameNetworkListener", typeof(InGameNetworkListener));
            InGameNetworkListener listener = listenerRoot.GetComponent<InGameNetworkListener>();
            listener.m_base = Scenes.Child(listenerRoot, "Base");
            listener.m_nextGameButton = Scenes.Button(listener.m_base, "NextGameButton", "NEXT GAME", listener.HandleNextGameButtonPressed);
            listener.m_gameWaitingIcon = Scenes.Child(listener.m_base, "GameWaitingIcon", typeof(Image));
            listener.m_networkMessagePopup = Scenes.Child(listener.m_base, "NetworkMessagePopup");
            listener.m_networkMessageText = Scenes.Child(listener.m_networkMessagePopup, "Text", typeof(Text)).GetComponent<Text>();
            Scenes.Button(listener.m_networkMessagePopup, "OkButton", "OK", listener.HandleExitAfterNetworkDisconnect);

            GameObject hud = null;
            foreach (GameObject root in EngineHost.Roots())
            {
                if (root.name == "uGui_HUD")
                {
                    hud = root;
                }
            }
            if (hud == null)
            {
                return;
            }
            GameObject popup = Scenes.Child(hud, "ProfilePopup", typeof(UIP_ProfilePopup));
            Panels.WireProfilePopup(popup);
            popup.SetActive(false);
            foreach (HUD_PlayerDisplay display in hud.GetComponentsInChildren<HUD_PlayerDisplay>(true))
            {
                display.m_profilePopup = popup.GetComponent<UIP_ProfilePopup>();
                display.m_avatar = Scenes.Button(display.gameObject, "Avatar", string.Empty, display.OnAvatarPressed).AddComponent<Avatar_UI>();
            }
        }
    }
}
