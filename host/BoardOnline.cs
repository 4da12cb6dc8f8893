// The board's online parts: the game's chat, the network listener (next waiting game, lost
// connection), the profile popup the player displays open from their avatars, and the online
// rating popup after a game is over (ratings, rematch).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class BoardParts
    {
        /// <summary>
        /// Wires the board's online parts. BuildOnline gives TwilightStruggle its chat panel and
        /// builds the InGameNetworkListener root with its next-game button, waiting icon and
        /// disconnect message popup. It then calls RatingPopup and, only when a root named uGui_HUD
        /// exists, adds one shared profile popup to that HUD and gives every HUD_PlayerDisplay
        /// under it that popup and an avatar button. RatingPopup writes straight into
        /// PopupManager.m_Popups at the DETAILS_REMATCH index, so it relies on Build calling
        /// BuildPopups first, which grows that array to cover every EPopups value.
        /// </summary>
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
            // The OK button's object is not stored anywhere; its click handler is its only link to
            // the listener.
            Scenes.Button(listener.m_networkMessagePopup, "OkButton", "OK", listener.HandleExitAfterNetworkDisconnect);

            RatingPopup(twilightStruggle);

            // The loop keeps the last root named uGui_HUD. Without one, only the profile popup and
            // avatar wiring are skipped, because the chat, listener and rating popup are already
            // built at that point.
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
            // Passing true includes inactive displays, so hidden player displays are wired too,
            // and all of them share the one popup.
            foreach (HUD_PlayerDisplay display in hud.GetComponentsInChildren<HUD_PlayerDisplay>(true))
            {
                display.m_profilePopup = popup.GetComponent<UIP_ProfilePopup>();
                // The avatar is an unlabeled button child named Avatar whose click calls
                // OnAvatarPressed. Avatar_UI is added to that same object and stored on the
                // display.
                display.m_avatar = Scenes.Button(display.gameObject, "Avatar", string.Empty, display.OnAvatarPressed).AddComponent<Avatar_UI>();
            }
        }

        // The online rating popup after the game-over popup (DETAILS_REMATCH): back to the game list or
        // rematch (only where the board has none yet)
        private static void RatingPopup(GameObject twilightStruggle)
        {
            TwilightStruggle ts = twilightStruggle.GetComponent<TwilightStruggle>();
            PopupManager manager = twilightStruggle.GetComponent<PopupManager>();
            // The popup goes under the Popups child when there is one, and otherwise under the
            // manager's m_base.
            Transform layer = twilightStruggle.transform.Find("Popups") ?? manager.m_base.transform;
            // When the manager already reports a DETAILS_REMATCH popup, nothing is built and the
            // existing one stays.
            if (manager.GetPopup(EPopups.DETAILS_REMATCH) == null)
            {
                GameObject go = Scenes.Child(layer.gameObject, "OnlinePlayerRating");
                DetailsPopup_OnlinePlayerRating rating = go.AddComponent<DetailsPopup_OnlinePlayerRating>();
                rating.m_checkButton = Scenes.Button(go, "CheckButton", "GAME LIST", ts.OnNetworkGameOverButtonPressed);
                Scenes.Button(go, "RematchButton", "REMATCH", ts.OnNetworkRematchButtonPressed);
                go.SetActive(false);
                manager.m_Popups[(int)EPopups.DETAILS_REMATCH] = rating;
            }
        }
    }
}
