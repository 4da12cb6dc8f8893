// The game board scene: the roots the game finds by path (reference: host.md 7.5) and the card
// prefabs that Resources.LoadAll("Cards/...") returns.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class GameBoard
    {
        private static readonly string[] s_scoringRegions = { "Europe", "Asia", "MiddleEast", "Africa", "CentralAmerica", "SouthAmerica", "SouthEastAsia" };

        // Blank card prefabs named "_<prefab number>" carrying the card component, for both card sets
        public static void RegisterResources()
        {
            TwilightCardDefinitions.CreateDefinitions();
            for (int i = 0; ; ++i)
            {
                TwilightCardDefinition definition = TwilightCardDefinitions.GetCardDefinition(i);
                if (definition == null)
                {
                    break;
                }
                string number = definition.PrefabNumber;
                foreach (string set in new string[] { "Standard", "Deluxe" })
                {
                    EngineHost.RegisterResource("Cards/" + set + "/_" + number, () => EngineHost.BuildAsset(() => CardPrefab("_" + number)));
                }
            }
        }

        private static GameObject s_help;
        private static GameObject s_hotseat;

        // Locators whose cards the local player drags, and those that show card backs
        private static readonly System.Collections.Generic.HashSet<string> s_draggable = new System.Collections.Generic.HashSet<string> { "m_LocalPlayerHandTray" };
        private static readonly System.Collections.Generic.HashSet<string> s_hidden = new System.Collections.Generic.HashSet<string> { "m_OpponentHandLocatorUSSR", "m_OpponentHandLocatorUS", "m_DrawPileLocator", "m_HeadlineLocatorUSSR", "m_HeadlineLocatorUS", "m_RevealedCardsTray" };

        // A serialized private field, as the scene file sets it
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }

        // A country's influence marker: base and control markers with their numbers, for each side
        private static GenericInfluence InfluenceMarker(GameObject parent, string name)
        {
            GenericInfluence marker = Scenes.Child(parent, name, typeof(GenericInfluence)).GetComponent<GenericInfluence>();
            foreach (string part in new string[] { "USSRInfluenceBase", "USSRInfluenceControl", "USInfluenceBase", "USInfluenceControl" })
            {
                GameObject node = Scenes.Child(marker.gameObject, part);
                node.SetActive(false);
                typeof(GenericInfluence).GetField("m_" + part).SetValue(marker, node);
                typeof(GenericInfluence).GetField("m_" + part + "Text").SetValue(marker, Scenes.Child(node, "Text", typeof(Text)).GetComponent<Text>());
            }
            return marker;
        }

        private static GameObject CardPrefab(string name)
        {
            GameObject card = new GameObject(name, typeof(RectTransform));
            foreach (string part in new string[] { "Full", "Half", "Icon" })
            {
                Scenes.Child(card, part, typeof(Image));
            }
            card.AddComponent<TwilightCard>();
            return card;
        }

        public static void Build()
        {
            // TwilightStruggle requires its PopupManager
            GameObject ts = Scenes.Root("TwilightStruggle", typeof(TwilightStruggle), typeof(TwilightCardManager), typeof(ActionBannerManager));
            TwilightStruggle twilightStruggle = ts.GetComponent<TwilightStruggle>();
            twilightStruggle.m_CardManager = ts.GetComponent<TwilightCardManager>();
            twilightStruggle.m_Popup_ProfileView = Scenes.Child(ts, "Popup_ProfileView", typeof(UIP_ProfilePopup));
            Scenes.Child(twilightStruggle.m_Popup_ProfileView, "addRemoveFriendButtonText", typeof(Text), typeof(AutoType));
            twilightStruggle.m_Popup_ProfileView.GetComponent<UIP_ProfilePopup>().m_addRemoveFriendButtonText = twilightStruggle.m_Popup_ProfileView.transform.Find("addRemoveFriendButtonText").GetComponent<AutoType>();
            twilightStruggle.m_Popup_ProfileView.SetActive(false);

            twilightStruggle.m_Prefab_LogItem = EngineHost.BuildAsset(() =>
            {
                GameObject item = Filler.Prefab("Prefab_LogItem", typeof(GameLogItem));
                item.AddComponent<LayoutElement>();
                return item;
            });

            // The one animation manager, drag manager and popup layer every script shares
            GameObject animation = Scenes.Child(ts, "AnimationManager", typeof(AnimationManager));
            Set(animation.GetComponent<AnimationManager>(), "m_DefaultAnimationLayer", Scenes.Child(ts, "AnimationLayer"));
            Scenes.Child(ts, "DragManager", typeof(DragManager));
            PopupManager popupManager = ts.GetComponent<PopupManager>();
            popupManager.m_base = Scenes.Child(ts, "PopupLayer");
            popupManager.m_Popups = new Popup_Base[Enum.GetValues(typeof(EPopups)).Length];

            // The card trays and slots: what each shows and whether its cards may be dragged
            foreach (System.Reflection.FieldInfo f in typeof(TwilightStruggle).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (f.FieldType == typeof(AnimationLocator))
                {
                    GameObject locator = Scenes.Child(ts, f.Name.Substring(2), typeof(TwilightAnimationLocator));
                    f.SetValue(twilightStruggle, locator.GetComponent<TwilightAnimationLocator>());
                    Set(locator.GetComponent<TwilightAnimationLocator>(), "m_CardDragType", s_draggable.Contains(f.Name) ? ETwilightCardDragType.Selectable : ETwilightCardDragType.Never);
                    Set(locator.GetComponent<TwilightAnimationLocator>(), "m_bHidden", s_hidden.Contains(f.Name));
                }
            }

            // The action banners, one set per side, each a drop zone
            GameObject banners = Scenes.Child(ts, "ActionBanners");
            ActionBannerManager actionBanners = ts.GetComponent<ActionBannerManager>();
            foreach (System.Reflection.FieldInfo f in typeof(ActionBannerManager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                if (f.Name.StartsWith("m_Banner"))
                {
                    GameObject banner = Scenes.Child(banners, f.Name.Substring(2), typeof(Image), typeof(DragTargetZone));
                    banner.SetActive(false);
                    f.SetValue(actionBanners, banner);
                }
            }

            GameObject music = Scenes.Root("Music", typeof(MusicHandler_Twilight));

            MusicHandler_Twilight musicHandler = music.GetComponent<MusicHandler_Twilight>();
            musicHandler.m_audio = new AudioSource[6];
            for (int i = 0; i < musicHandler.m_audio.Length; ++i)
            {
                musicHandler.m_audio[i] = Scenes.Child(music, "Audio" + i, typeof(AudioSource)).GetComponent<AudioSource>();
            }
            musicHandler.m_defconBlocks = new MusicHandler_Twilight.DefconMusicBlock[1];
            musicHandler.m_sounds = new MusicHandler_Twilight.AudioClipCooldown[Enum.GetValues(typeof(SoundEffects)).Length];

            s_help = Scenes.Root("Help", typeof(Help_Popups));
            s_hotseat = Scenes.Root("Hotseat", typeof(HotseatOverlay));
            Scenes.Root("TempCountryManager", typeof(TempCountryManager));

            GameObject mapCanvas = Scenes.Root("MapCanvas");
            Scenes.Child(mapCanvas, "Camera", typeof(Camera));
            GameObject map = Scenes.Child(mapCanvas, "Map", typeof(TransformMap));
            GameObject gameMap = Scenes.Child(map, "GameMap");
            GameObject scoring = Scenes.Child(gameMap, "RegionScoring");
            foreach (string region in s_scoringRegions)
            {
                Scenes.Child(scoring, "Scoring_" + region, typeof(ScorePanel));
            }
            GameObject widgets = Scenes.Child(gameMap, "CountryWidgets");
            Country.CreateDefinitions();
            const string widgetRoot = "/MapCanvas/Map/GameMap/CountryWidgets/";
            for (int i = 0; ; ++i)
            {
                string path;
                try
                {
                    path = Country.GetPathName(i, true);
                }
                catch (IndexOutOfRangeException)
                {
                    break;
                }
                GameObject parent = widgets;
                string[] parts = path.Substring(widgetRoot.Length).Split('/');
                for (int p = 0; p < parts.Length - 1; ++p)
                {
                    Transform t = parent.transform.Find(parts[p]);
                    parent = (t != null) ? t.gameObject : Scenes.Child(parent, parts[p]);
                }
                if (parent.transform.Find(parts[parts.Length - 1]) == null)
                {
                    GameObject country = Scenes.Child(parent, parts[parts.Length - 1], typeof(Country), typeof(Collider), typeof(PointerClickTrigger));
                    country.GetComponent<PointerClickTrigger>().m_onClick.AddListener(country.GetComponent<Country>().SelectCountry);
                    GameObject markers = Scenes.Child(country, "InfluenceMarker");
                    Set(country.GetComponent<Country>(), "m_USSRInfluenceDisplay", InfluenceMarker(markers, "USSRInfluence01"));
                    Set(country.GetComponent<Country>(), "m_USInfluenceDisplay", InfluenceMarker(markers, "USAInfluence01"));
                }
            }

            GameObject hud = Scenes.Root("uGui_HUD", typeof(Canvas));
            GameObject upper = Scenes.Child(hud, "HUD_Upper");
            GameObject left = Scenes.Child(upper, "Player_L", typeof(HUD_PlayerDisplay));
            Scenes.Child(left, "PlayerName_L", typeof(Text));
            GameObject right = Scenes.Child(upper, "Player_R", typeof(HUD_PlayerDisplay));
            Scenes.Child(right, "PlayerName_R", typeof(Text));
            right.GetComponent<HUD_PlayerDisplay>().m_PlayerIndex = 1;
            GameObject vpFrame = Scenes.Child(upper, "VP_Round_Frame", typeof(HUD_TurnTrack), typeof(HUD_VictoryPointTrack));
            Scenes.Child(Scenes.Child(vpFrame, "VP_Color"), "VP_Counter");
            Scenes.Child(upper, "SpaceRace", typeof(HUD_SpaceRaceTrack));
            Scenes.Child(upper, "DEFCON_MilOps", typeof(HUD_DefconTrack));
            GameObject lower = Scenes.Child(hud, "HUD_Lower", typeof(HUD_Lower));
            Scenes.Child(lower, "LogTray", typeof(GameLog));
            Scenes.Child(hud, "ToolTip_Text", typeof(Tooltip_Object));

            // The action bar, pause screen and HUD buttons, wired to the game's handlers
            GameObject controls = Scenes.Child(hud, "Controls");
            twilightStruggle.m_OptionPromptBar = Scenes.Child(controls, "OptionPromptBar", typeof(Text));
            twilightStruggle.m_ActionConfirmButton_None = Scenes.Button(controls, "ActionConfirmButton_None", "NONE", twilightStruggle.OnActionButtonNonePressed);
            twilightStruggle.m_ActionConfirmButton_None_Text = twilightStruggle.m_ActionConfirmButton_None.GetComponentInChildren<Text>();
            twilightStruggle.m_ActionConfirmButton_Continue = Scenes.Button(controls, "ActionConfirmButton_Continue", "CONTINUE", twilightStruggle.OnActionButtonContinuePressed);
            twilightStruggle.m_ActionConfirmButton_Continue_Text = twilightStruggle.m_ActionConfirmButton_Continue.GetComponentInChildren<Text>();
            twilightStruggle.m_ActionConfirmButton_Undo = Scenes.Button(controls, "ActionConfirmButton_Undo", "UNDO", twilightStruggle.OnActionConfirmButtonUndoPressed);
            twilightStruggle.m_ActionConfirmButton_Commit = Scenes.Button(controls, "ActionConfirmButton_Commit", "COMMIT", twilightStruggle.OnActionConfirmButtonCommitPressed);
            foreach (GameObject button in new GameObject[] { twilightStruggle.m_ActionConfirmButton_None, twilightStruggle.m_ActionConfirmButton_Continue, twilightStruggle.m_ActionConfirmButton_Undo, twilightStruggle.m_ActionConfirmButton_Commit })
            {
                button.SetActive(false);
            }
            Scenes.Button(controls, "PauseButton", "PAUSE", twilightStruggle.PauseButtonPressed);
            twilightStruggle.m_PauseScreen = Scenes.Child(controls, "PauseScreen", typeof(UI_InGamePause));
            UI_InGamePause pause = twilightStruggle.m_PauseScreen.GetComponent<UI_InGamePause>();
            pause.m_musicVolumeSlider = Scenes.Child(twilightStruggle.m_PauseScreen, "MusicVolume", typeof(Slider)).GetComponent<Slider>();
            pause.m_effectsVolumeSlider = Scenes.Child(twilightStruggle.m_PauseScreen, "EffectsVolume", typeof(Slider)).GetComponent<Slider>();
            pause.m_ambienceVolumeSlider = Scenes.Child(twilightStruggle.m_PauseScreen, "AmbienceVolume", typeof(Slider)).GetComponent<Slider>();
            pause.m_musicVolumeSlider.onValueChanged.AddListener(v => pause.OnMusicSettingChanged());
            Scenes.Button(twilightStruggle.m_PauseScreen, "ResumeButton", "RESUME", twilightStruggle.ResumeButtonPressed);
            Scenes.Button(twilightStruggle.m_PauseScreen, "MainMenuButton", "MAIN MENU", twilightStruggle.MainMenuButtonPressed);
            Scenes.Button(twilightStruggle.m_PauseScreen, "GameListButton", "GAME LIST", twilightStruggle.GameListButtonPressed);
            Scenes.Button(twilightStruggle.m_PauseScreen, "ForfeitButton", "FORFEIT", twilightStruggle.OnForfeitButtonPressed);
            twilightStruggle.m_PauseForfeitConfirm = Scenes.Child(twilightStruggle.m_PauseScreen, "ForfeitConfirm");
            twilightStruggle.m_pauseForfeitConfirmText = Scenes.Child(twilightStruggle.m_PauseForfeitConfirm, "Text", typeof(Text)).GetComponent<Text>();
            Scenes.Button(twilightStruggle.m_PauseForfeitConfirm, "YesButton", "YES", () => twilightStruggle.OnForfeitConfirmationPopupPressed(true));
            Scenes.Button(twilightStruggle.m_PauseForfeitConfirm, "NoButton", "NO", () => twilightStruggle.OnForfeitConfirmationPopupPressed(false));
            twilightStruggle.m_PauseForfeitConfirm.SetActive(false);
            twilightStruggle.m_PauseScreen.SetActive(false);

            Scenes.Button(upper, "TurnTrackButton", "TURN", twilightStruggle.OnHUDTurnTrackPressed);
            Scenes.Button(upper, "SpaceRaceButton", "SPACE", twilightStruggle.OnHUDSpaceRacePressed);
            Scenes.Button(upper, "DefconButton", "DEFCON", twilightStruggle.OnHUDDefconPressed);
            HUD_Lower lowerHUD = lower.GetComponent<HUD_Lower>();
            Set(twilightStruggle, "m_lowerHUD", lowerHUD);
            foreach (string tray in new string[] { "hand", "discard", "removed" })
            {
                GameObject node = Scenes.Child(lower, tray + "DisplayRootNode");
                lowerHUD.GetType().GetField("m_" + tray + "DisplayRootNode").SetValue(lowerHUD, node);
            }
            Scenes.Button(lower, "HandButton", "HAND", lowerHUD.OnClickDisplayHandCards);
            Scenes.Button(lower, "DiscardButton", "DISCARD", lowerHUD.OnClickDisplayDiscardCards);
            Scenes.Button(lower, "RemovedButton", "REMOVED", lowerHUD.OnClickDisplayRemovedCards);
            twilightStruggle.m_LocalPlayerHandTray.transform.SetParent(lowerHUD.m_handDisplayRootNode.transform, false);
            twilightStruggle.m_DiscardedCardsTray.transform.SetParent(lowerHUD.m_discardDisplayRootNode.transform, false);
            twilightStruggle.m_RemovedCardsTray.transform.SetParent(lowerHUD.m_removedDisplayRootNode.transform, false);

            Help_Popups help = s_help.GetComponent<Help_Popups>();
            help.m_helpButton = Scenes.Button(controls, "HelpButton", "?", help.OnHelpButonPressed);
            HotseatOverlay hotseat = s_hotseat.GetComponent<HotseatOverlay>();
            hotseat.m_HotseatBase = Scenes.Button(controls, "HotseatScreen", "TAP TO CONTINUE", twilightStruggle.OnHotseatScreenPressed);
            hotseat.m_HotseatBase.SetActive(false);

            BoardParts.Build(ts);
            Scenes.Finish();
        }
    }

    // Stands for the scene's EventTrigger entry: a click calls the handler the scene names
    public class PointerClickTrigger : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
    {
        public UnityEngine.Events.UnityEvent m_onClick = new UnityEngine.Events.UnityEvent();

        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            m_onClick.Invoke();
        }
    }
}
