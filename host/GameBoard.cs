// The game board scene: the roots the game finds by path and the card
// prefabs that Resources.LoadAll("Cards/...") returns.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Sets up the game board scene in code. RegisterResources registers card prefab factories, and
    /// Build creates the scene roots and fills serialized fields on the game's components. Most of
    /// the filling goes through reflection, either Set or a direct GetField call, so every
    /// field-name string in this class must match a field on its target. The calls that use
    /// GetField(string) alone only find public fields.
    /// </summary>
    public static class GameBoard
    {
        /// <summary>
        /// The order here is the index order used elsewhere. BuildDetails and BuildMapControls read
        /// only indices 0 to 5, so SouthEastAsia gets a RegionScoring child under the map but no
        /// final-scoring panel and no region button. Reordering this array changes which index each
        /// panel or button passes to its handler.
        /// </summary>
        private static readonly string[] s_scoringRegions = { "Europe", "Asia", "MiddleEast", "Africa", "CentralAmerica", "SouthAmerica", "SouthEastAsia" };

        // Blank card prefabs named "_<prefab number>" carrying the card component, for both card sets
        public static void RegisterResources()
        {
            // Must run before the loop below, because GetCardDefinition reads the definitions this
            // call creates.
            TwilightCardDefinitions.CreateDefinitions();
            // The loop has no upper bound. It stops at the first index where GetCardDefinition
            // returns null, so definitions must be contiguous from 0; anything after a gap is
            // never registered.
            for (int i = 0; ; ++i)
            {
                TwilightCardDefinition definition = TwilightCardDefinitions.GetCardDefinition(i);
                if (definition == null)
                {
                    break;
                }
                // Declared inside the loop body, so each lambda registered below captures its own
                // card's number rather than a shared variable.
                string number = definition.PrefabNumber;
                foreach (string set in new string[] { "Standard", "Deluxe" })
                {
                    // Registers a factory, so a card is only built when its path is requested. For
                    // a PrefabNumber n and the set Deluxe, the path is "Cards/Deluxe/_n". The
                    // factory builds the card, adds an Image child named "Art_Deluxe", and then
                    // climbs back through .transform.parent.gameObject, so the card root is
                    // returned, not the art child.
                    EngineHost.RegisterResource("Cards/" + set + "/_" + number, () => EngineHost.BuildAsset(() => Scenes.Child(CardPrefab("_" + number), "Art_" + set, typeof(Image)).transform.parent.gameObject));
                }
            }
        }

        /// <summary>
        /// Created early in Build and read back near its end, when the help and hotseat buttons are
        /// wired into the Controls node.
        /// </summary>
        private static GameObject s_help;
        private static GameObject s_hotseat;

        // Locators whose cards the local player drags, and those that show card backs
        private static readonly System.Collections.Generic.HashSet<string> s_draggable = new System.Collections.Generic.HashSet<string> { "m_LocalPlayerHandTray" };
        // Trays that keep their cards sorted (TwilightStruggle gives them its sort)
        private static readonly System.Collections.Generic.HashSet<string> s_sorted = new System.Collections.Generic.HashSet<string> { "m_DiscardedCardsTray", "m_RemovedCardsTray" };
        /// <summary>
        /// Keys are full field names including the "m_" prefix, because they are compared with
        /// FieldInfo.Name in Build. A listed locator gets m_bHidden set to true, and every other
        /// locator gets false. A name that matches no AnimationLocator field has no effect.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<string> s_hidden = new System.Collections.Generic.HashSet<string> { "m_OpponentHandLocatorUSSR", "m_OpponentHandLocatorUS", "m_DrawPileLocator", "m_HeadlineLocatorUSSR", "m_HeadlineLocatorUS", "m_RevealedCardsTray" };

        // A serialized private field (of the type or a base type), as the scene file sets it
        public static void Set(object target, string field, object value)
        {
            // Start the search from the runtime type of target.
            System.Reflection.FieldInfo f = null;
            // Type.GetField does not return private fields declared on a base class, so the loop
            // climbs BaseType until it finds one. The loop only ends once a field is found, so the
            // named field must exist on the type or on one of its bases.
            for (Type type = target.GetType(); f == null; type = type.BaseType)
            {
                f = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            }
            // The value must be assignable to the field's type; FieldInfo.SetValue throws
            // ArgumentException otherwise.
            f.SetValue(target, value);
        }

        // A country's influence marker: base and control markers with their numbers, for each side
        private static GenericInfluence InfluenceMarker(GameObject parent, string name)
        {
            // The marker root carries GenericInfluence, and each of the four parts below becomes a
            // child of it.
            GenericInfluence marker = Scenes.Child(parent, name, typeof(GenericInfluence)).GetComponent<GenericInfluence>();
            // For the part "USInfluenceControl", this fills the fields m_USInfluenceControl (the
            // node) and m_USInfluenceControlText (the Text on that node's "Text" child).
            foreach (string part in new string[] { "USSRInfluenceBase", "USSRInfluenceControl", "USInfluenceBase", "USInfluenceControl" })
            {
                GameObject node = Scenes.Child(marker.gameObject, part);
                // Every part starts hidden, so no influence shows until the game turns a part on.
                node.SetActive(false);
                // GetField(string) without binding flags finds public instance fields only, so
                // both the node field and the Text field must be public on GenericInfluence.
                typeof(GenericInfluence).GetField("m_" + part).SetValue(marker, node);
                typeof(GenericInfluence).GetField("m_" + part + "Text").SetValue(marker, Scenes.Child(node, "Text", typeof(Text)).GetComponent<Text>());
            }
            return marker;
        }

        /// <summary>
        /// Builds one card object. Its Full, Half and Icon images are plain children, and GlowIcon
        /// is the only part assigned to a TwilightCard field here.
        /// </summary>
        private static GameObject CardPrefab(string name)
        {
            // The card root carries a LayoutElement beside its RectTransform.
            GameObject card = new GameObject(name, typeof(RectTransform), typeof(LayoutElement));
            foreach (string part in new string[] { "Full", "Half", "Icon" })
            {
                Scenes.Child(card, part, typeof(Image));
            }
            GameObject glowIcon = Scenes.Child(card, "GlowIcon", typeof(Image));
            glowIcon.SetActive(false);
            // The component is added only after GlowIcon exists, so the field can be filled at
            // once. Set reaches m_CardGlowIcon even if it is private or declared on a base class.
            Set(card.AddComponent<TwilightCard>(), "m_CardGlowIcon", glowIcon);
            return card;
        }

        /// <summary>
        /// Builds the whole board scene and wires it in a fixed order. Later steps read objects by
        /// name, or read fields that earlier steps filled, so reordering the blocks can leave those
        /// lookups null.
        /// </summary>
        public static void Build()
        {
            // TwilightStruggle requires its PopupManager
            GameObject ts = Scenes.Root("TwilightStruggle", typeof(TwilightStruggle), typeof(TwilightCardManager), typeof(ActionBannerManager));
            // All three managers live on the single "TwilightStruggle" root created by the line
            // above.
            TwilightStruggle twilightStruggle = ts.GetComponent<TwilightStruggle>();
            // The card manager is the component on the same root, not a child object.
            twilightStruggle.m_CardManager = ts.GetComponent<TwilightCardManager>();
            // The profile popup is a child object carrying UIP_ProfilePopup; the game keeps the
            // GameObject, not the component.
            twilightStruggle.m_Popup_ProfileView = Scenes.Child(ts, "Popup_ProfileView", typeof(UIP_ProfilePopup));
            Scenes.Child(twilightStruggle.m_Popup_ProfileView, "addRemoveFriendButtonText", typeof(Text), typeof(AutoType));
            // Finds the text child by the name given one line above, so the two strings must stay
            // equal.
            twilightStruggle.m_Popup_ProfileView.GetComponent<UIP_ProfilePopup>().m_addRemoveFriendButtonText = twilightStruggle.m_Popup_ProfileView.transform.Find("addRemoveFriendButtonText").GetComponent<AutoType>();
            // Hidden until the game opens the popup.
            twilightStruggle.m_Popup_ProfileView.SetActive(false);

            // BuildAsset receives a lambda, so the log item prefab is produced through the host's
            // asset path rather than built inline here.
            twilightStruggle.m_Prefab_LogItem = EngineHost.BuildAsset(() =>
            {
                // Filler.Prefab adds GameLogItem and fills its unassigned serialized fields before
                // the LayoutElement and Button are added.
                GameObject item = Filler.Prefab("Prefab_LogItem", typeof(GameLogItem));
                item.AddComponent<LayoutElement>();
                // a click opens the item (a collapsed turn: its entries)
                item.AddComponent<Button>().onClick.AddListener(item.GetComponent<GameLogItem>().ToggleOpen);
                // The button's listener is bound to this item's own GameLogItem instance.
                return item;
            });

            // The one animation manager, drag manager and popup layer every script shares
            GameObject animation = Scenes.Child(ts, "AnimationManager", typeof(AnimationManager));
            // AnimationLayer is a plain child of the root. Set is used because
            // m_DefaultAnimationLayer may be non-public.
            Set(animation.GetComponent<AnimationManager>(), "m_DefaultAnimationLayer", Scenes.Child(ts, "AnimationLayer"));
            Scenes.Child(ts, "DragManager", typeof(DragManager));
            // The PopupManager is fetched from the root, not added here.
            PopupManager popupManager = ts.GetComponent<PopupManager>();
            popupManager.m_base = Scenes.Child(ts, "PopupLayer");
            // Sized to the number of EPopups values. Popup<T> writes each popup into slot
            // (int)index, so this array must exist before BuildAnnouncements and BuildDetails run.
            popupManager.m_Popups = new Popup_Base[Enum.GetValues(typeof(EPopups)).Length];

            // The card trays and slots: what each shows and whether its cards may be dragged
            foreach (System.Reflection.FieldInfo f in typeof(TwilightStruggle).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                // The test is exact equality, so only fields declared with type AnimationLocator
                // are built; a field typed as a subclass is skipped. The binding flags include
                // non-public fields.
                if (f.FieldType == typeof(AnimationLocator))
                {
                    // The child name drops the two-character prefix, so m_DiscardedCardsTray
                    // becomes "DiscardedCardsTray". Names in s_sorted get the sorted locator
                    // component instead of the plain one.
                    GameObject locator = Scenes.Child(ts, f.Name.Substring(2), s_sorted.Contains(f.Name) ? typeof(TwilightAnimationLocatorSorted) : typeof(TwilightAnimationLocator));
                    // GetComponent<TwilightAnimationLocator> also has to find the sorted variant,
                    // which depends on TwilightAnimationLocatorSorted deriving from
                    // TwilightAnimationLocator.
                    f.SetValue(twilightStruggle, locator.GetComponent<TwilightAnimationLocator>());
                    // Only names in s_draggable (here, just the local hand tray) become
                    // Selectable; every other locator is Never.
                    Set(locator.GetComponent<TwilightAnimationLocator>(), "m_CardDragType", s_draggable.Contains(f.Name) ? ETwilightCardDragType.Selectable : ETwilightCardDragType.Never);
                    Set(locator.GetComponent<TwilightAnimationLocator>(), "m_bHidden", s_hidden.Contains(f.Name));
                }
            }

            // The board's discard and removed piles place their cards in the trays
            twilightStruggle.m_DiscardedCardsLocator.m_OverridePlaceLocator = twilightStruggle.m_DiscardedCardsTray;
            // Both locators and both trays were created by the loop above, so these two lines must
            // come after it.
            twilightStruggle.m_RemovedCardsLocator.m_OverridePlaceLocator = twilightStruggle.m_RemovedCardsTray;

            // A card in play: its source card sits on it as an icon
            Set(twilightStruggle.m_CardManager, "m_Prefab_CardInPlay", EngineHost.BuildAsset(() =>
            {
                // The in-play prefab is itself a locator, so the card it holds can be placed on
                // it.
                GameObject inPlay = new GameObject("Prefab_CardInPlay", typeof(RectTransform), typeof(TwilightCardInPlay), typeof(TwilightAnimationLocator));
                // The held card shows in its icon display state.
                Set(inPlay.GetComponent<TwilightAnimationLocator>(), "m_CardDisplayState", ETwilightCardDisplayState.DISPLAY_ICON);
                // A card sitting on a card in play can never be dragged off it.
                Set(inPlay.GetComponent<TwilightAnimationLocator>(), "m_CardDragType", ETwilightCardDragType.Never);
                return inPlay;
            }));

            // The action banners, one set per side, each a drop zone
            GameObject banners = Scenes.Child(ts, "ActionBanners");
            // ActionBannerManager was added with the root, so it is already present here.
            ActionBannerManager actionBanners = ts.GetComponent<ActionBannerManager>();
            foreach (System.Reflection.FieldInfo f in typeof(ActionBannerManager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                // Only non-public instance fields whose names start with "m_Banner" are built. For
                // example, m_BannerX becomes a hidden child "BannerX" under ActionBanners,
                // carrying an Image and a DragTargetZone.
                if (f.Name.StartsWith("m_Banner"))
                {
                    GameObject banner = Scenes.Child(banners, f.Name.Substring(2), typeof(Image), typeof(DragTargetZone));
                    banner.SetActive(false);
                    f.SetValue(actionBanners, banner);
                }
            }

            // The music handler gets its own scene root, separate from the game root.
            GameObject music = Scenes.Root("Music", typeof(MusicHandler_Twilight));

            MusicHandler_Twilight musicHandler = music.GetComponent<MusicHandler_Twilight>();
            // Six audio sources, each on its own child named Audio0 through Audio5.
            musicHandler.m_audio = new AudioSource[6];
            for (int i = 0; i < musicHandler.m_audio.Length; ++i)
            {
                musicHandler.m_audio[i] = Scenes.Child(music, "Audio" + i, typeof(AudioSource)).GetComponent<AudioSource>();
            }
            // A single DefconMusicBlock entry, left at its default contents.
            musicHandler.m_defconBlocks = new MusicHandler_Twilight.DefconMusicBlock[1];
            // Sized to the number of SoundEffects values; the elements stay at their defaults.
            musicHandler.m_sounds = new MusicHandler_Twilight.AudioClipCooldown[Enum.GetValues(typeof(SoundEffects)).Length];

            s_help = Scenes.Root("Help", typeof(Help_Popups));
            s_hotseat = Scenes.Root("Hotseat", typeof(HotseatOverlay));
            // This root gets no further wiring in this method.
            Scenes.Root("TempCountryManager", typeof(TempCountryManager));

            // The MapCanvas, Map, GameMap and CountryWidgets names built here make up the
            // widgetRoot prefix below; renaming any of them means changing that constant too.
            GameObject mapCanvas = Scenes.Root("MapCanvas");
            Scenes.Child(mapCanvas, "Camera", typeof(Camera));
            GameObject map = Scenes.Child(mapCanvas, "Map", typeof(TransformMap));
            GameObject gameMap = Scenes.Child(map, "GameMap");
            GameObject scoring = Scenes.Child(gameMap, "RegionScoring");
            foreach (string region in s_scoringRegions)
            {
                // One ScorePanel per entry in s_scoringRegions, all seven included.
                Scenes.Child(scoring, "Scoring_" + region, typeof(ScorePanel));
            }
            GameObject widgets = Scenes.Child(gameMap, "CountryWidgets");
            // Must run before Country.GetPathName is called in the loop below.
            Country.CreateDefinitions();
            // Country.GetPathName paths are expected to start with this exact prefix, which is cut
            // off before the remainder is split.
            const string widgetRoot = "/MapCanvas/Map/GameMap/CountryWidgets/";
            for (int i = 0; ; ++i)
            {
                string path;
                try
                {
                    // The loop has no bound of its own; the first index that throws
                    // IndexOutOfRangeException ends it.
                    path = Country.GetPathName(i, true);
                }
                catch (IndexOutOfRangeException)
                {
                    break;
                }
                GameObject parent = widgets;
                // A path "/MapCanvas/Map/GameMap/CountryWidgets/A/B" yields parts ["A","B"]: A
                // becomes (or is reused as) a group under CountryWidgets, and B becomes the
                // country.
                string[] parts = path.Substring(widgetRoot.Length).Split('/');
                for (int p = 0; p < parts.Length - 1; ++p)
                {
                    Transform t = parent.transform.Find(parts[p]);
                    // Intermediate groups are looked up before being created, so countries that
                    // share a path segment end up under one node.
                    parent = (t != null) ? t.gameObject : Scenes.Child(parent, parts[p]);
                }
                // If two indices give the same path, only the first builds a country; the second
                // is skipped.
                if (parent.transform.Find(parts[parts.Length - 1]) == null)
                {
                    // The Collider and PointerClickTrigger make the country clickable.
                    GameObject country = Scenes.Child(parent, parts[parts.Length - 1], typeof(Country), typeof(Collider), typeof(PointerClickTrigger));
                    // m_onClick is created when the field is initialised, so a listener can be
                    // added straight after AddComponent. The click calls this country's
                    // SelectCountry.
                    country.GetComponent<PointerClickTrigger>().m_onClick.AddListener(country.GetComponent<Country>().SelectCountry);
                    GameObject markers = Scenes.Child(country, "InfluenceMarker");
                    // Each country gets two marker sets under a shared InfluenceMarker child:
                    // USSRInfluence01 and USAInfluence01.
                    Set(country.GetComponent<Country>(), "m_USSRInfluenceDisplay", InfluenceMarker(markers, "USSRInfluence01"));
                    Set(country.GetComponent<Country>(), "m_USInfluenceDisplay", InfluenceMarker(markers, "USAInfluence01"));
                }
            }

            GameObject hud = Scenes.Root("uGui_HUD", typeof(Canvas));
            GameObject upper = Scenes.Child(hud, "HUD_Upper");
            GameObject left = Scenes.Child(upper, "Player_L", typeof(HUD_PlayerDisplay));
            // WireHUD finds this Text by the name "PlayerName_L", so the two names must stay
            // equal.
            Scenes.Child(left, "PlayerName_L", typeof(Text));
            GameObject right = Scenes.Child(upper, "Player_R", typeof(HUD_PlayerDisplay));
            Scenes.Child(right, "PlayerName_R", typeof(Text));
            // Only the right-hand display is set to index 1; the left one keeps its default value.
            right.GetComponent<HUD_PlayerDisplay>().m_PlayerIndex = 1;
            GameObject vpFrame = Scenes.Child(upper, "VP_Round_Frame", typeof(HUD_TurnTrack), typeof(HUD_VictoryPointTrack));
            // VP_Color and VP_Counter are built bare here. WireHUD finds them by name and adds
            // their Image and Text.
            Scenes.Child(Scenes.Child(vpFrame, "VP_Color"), "VP_Counter");
            Scenes.Child(upper, "SpaceRace", typeof(HUD_SpaceRaceTrack));
            Scenes.Child(upper, "DEFCON_MilOps", typeof(HUD_DefconTrack));
            GameObject lower = Scenes.Child(hud, "HUD_Lower", typeof(HUD_Lower));
            Scenes.Child(lower, "LogTray", typeof(GameLog));
            // The tooltip's own Text is its display text; Base and Border are separate image
            // children.
            Tooltip_Object tooltip = Scenes.Child(hud, "ToolTip_Text", typeof(Tooltip_Object), typeof(Text)).GetComponent<Tooltip_Object>();
            tooltip.m_delayTimer = 0.5f;
            tooltip.m_displayText = tooltip.GetComponent<Text>();
            tooltip.m_displayBase = Scenes.Child(tooltip.gameObject, "Base", typeof(Image)).GetComponent<Image>();
            tooltip.m_displayBorder = Scenes.Child(tooltip.gameObject, "Border", typeof(Image)).GetComponent<Image>();

            // The rows of each side's cards in play (lasting the game, lasting the turn)
            foreach (string row in new string[] { "CardsInPlayDisplayUSSR", "CardsInPlayTurnDisplayUSSR", "CardsInPlayDisplayUS", "CardsInPlayTurnDisplayUS" })
            {
                // Each row is a plain child of HUD_Upper. GetField(string) finds only public
                // fields, so each m_<row> field must be public.
                typeof(TwilightStruggle).GetField("m_" + row).SetValue(twilightStruggle, Scenes.Child(upper, row));
            }

            // The action bar, pause screen and HUD buttons, wired to the game's handlers
            GameObject controls = Scenes.Child(hud, "Controls");
            // m_OptionPromptBar keeps the GameObject that carries the Text.
            twilightStruggle.m_OptionPromptBar = Scenes.Child(controls, "OptionPromptBar", typeof(Text));
            twilightStruggle.m_ActionConfirmButton_None = Scenes.Button(controls, "ActionConfirmButton_None", "NONE", twilightStruggle.OnActionButtonNonePressed);
            // GetComponentInChildren(true) also searches inactive children, so it finds the label
            // the button builder made.
            twilightStruggle.m_ActionConfirmButton_None_Text = twilightStruggle.m_ActionConfirmButton_None.GetComponentInChildren<Text>(true);
            twilightStruggle.m_ActionConfirmButton_Continue = Scenes.Button(controls, "ActionConfirmButton_Continue", "CONTINUE", twilightStruggle.OnActionButtonContinuePressed);
            twilightStruggle.m_ActionConfirmButton_Continue_Text = twilightStruggle.m_ActionConfirmButton_Continue.GetComponentInChildren<Text>(true);
            twilightStruggle.m_ActionConfirmButton_Undo = Scenes.Button(controls, "ActionConfirmButton_Undo", "UNDO", twilightStruggle.OnActionConfirmButtonUndoPressed);
            twilightStruggle.m_ActionConfirmButton_Commit = Scenes.Button(controls, "ActionConfirmButton_Commit", "COMMIT", twilightStruggle.OnActionConfirmButtonCommitPressed);
            // All four action buttons start hidden.
            foreach (GameObject button in new GameObject[] { twilightStruggle.m_ActionConfirmButton_None, twilightStruggle.m_ActionConfirmButton_Continue, twilightStruggle.m_ActionConfirmButton_Undo, twilightStruggle.m_ActionConfirmButton_Commit })
            {
                button.SetActive(false);
            }
            // The pause button is created but not stored in any field.
            Scenes.Button(controls, "PauseButton", "PAUSE", twilightStruggle.PauseButtonPressed);
            twilightStruggle.m_PauseScreen = Scenes.Child(controls, "PauseScreen", typeof(UI_InGamePause));
            UI_InGamePause pause = twilightStruggle.m_PauseScreen.GetComponent<UI_InGamePause>();
            pause.m_musicVolumeSlider = Scenes.Child(twilightStruggle.m_PauseScreen, "MusicVolume", typeof(Slider)).GetComponent<Slider>();
            pause.m_effectsVolumeSlider = Scenes.Child(twilightStruggle.m_PauseScreen, "EffectsVolume", typeof(Slider)).GetComponent<Slider>();
            pause.m_ambienceVolumeSlider = Scenes.Child(twilightStruggle.m_PauseScreen, "AmbienceVolume", typeof(Slider)).GetComponent<Slider>();
            // Only the music slider gets a listener here. The lambda ignores the slider's value
            // and calls the handler with no argument.
            pause.m_musicVolumeSlider.onValueChanged.AddListener(v => pause.OnMusicSettingChanged());
            Scenes.Button(twilightStruggle.m_PauseScreen, "ResumeButton", "RESUME", twilightStruggle.ResumeButtonPressed);
            Scenes.Button(twilightStruggle.m_PauseScreen, "MainMenuButton", "MAIN MENU", twilightStruggle.MainMenuButtonPressed);
            Scenes.Button(twilightStruggle.m_PauseScreen, "GameListButton", "GAME LIST", twilightStruggle.GameListButtonPressed);
            Scenes.Button(twilightStruggle.m_PauseScreen, "ForfeitButton", "FORFEIT", twilightStruggle.OnForfeitButtonPressed);
            // The forfeit confirmation lives inside the pause screen, so it is hidden along with
            // it.
            twilightStruggle.m_PauseForfeitConfirm = Scenes.Child(twilightStruggle.m_PauseScreen, "ForfeitConfirm");
            twilightStruggle.m_pauseForfeitConfirmText = Scenes.Child(twilightStruggle.m_PauseForfeitConfirm, "Text", typeof(Text)).GetComponent<Text>();
            Scenes.Button(twilightStruggle.m_PauseForfeitConfirm, "YesButton", "YES", () => twilightStruggle.OnForfeitConfirmationPopupPressed(true));
            Scenes.Button(twilightStruggle.m_PauseForfeitConfirm, "NoButton", "NO", () => twilightStruggle.OnForfeitConfirmationPopupPressed(false));
            // Both the confirmation and the pause screen start inactive.
            twilightStruggle.m_PauseForfeitConfirm.SetActive(false);
            twilightStruggle.m_PauseScreen.SetActive(false);

            // Each HUD button also gets a Tooltip_Location carrying the text that the tooltip
            // shows for it.
            Scenes.Button(upper, "TurnTrackButton", "TURN", twilightStruggle.OnHUDTurnTrackPressed).AddComponent<Tooltip_Location>().m_tooltipText = "Turn Track";
            Scenes.Button(upper, "SpaceRaceButton", "SPACE", twilightStruggle.OnHUDSpaceRacePressed).AddComponent<Tooltip_Location>().m_tooltipText = "Space Race";
            Scenes.Button(upper, "DefconButton", "DEFCON", twilightStruggle.OnHUDDefconPressed).AddComponent<Tooltip_Location>().m_tooltipText = "DEFCON and Military Operations";
            HUD_Lower lowerHUD = lower.GetComponent<HUD_Lower>();
            // Set is used because m_lowerHUD may be non-public.
            Set(twilightStruggle, "m_lowerHUD", lowerHUD);
            foreach (string tray in new string[] { "hand", "discard", "removed" })
            {
                GameObject node = Scenes.Child(lower, tray + "DisplayRootNode");
                // The fields m_handDisplayRootNode, m_discardDisplayRootNode and
                // m_removedDisplayRootNode are filled here and read back directly a few lines
                // below, so they must be public.
                lowerHUD.GetType().GetField("m_" + tray + "DisplayRootNode").SetValue(lowerHUD, node);
            }
            Scenes.Button(lower, "HandButton", "HAND", lowerHUD.OnClickDisplayHandCards);
            Scenes.Button(lower, "DiscardButton", "DISCARD", lowerHUD.OnClickDisplayDiscardCards);
            Scenes.Button(lower, "RemovedButton", "REMOVED", lowerHUD.OnClickDisplayRemovedCards);
            // The trays were built under the game root by the locator loop. They are moved under
            // the HUD nodes created just above; SetParent with false keeps their local position
            // and scale.
            twilightStruggle.m_LocalPlayerHandTray.transform.SetParent(lowerHUD.m_handDisplayRootNode.transform, false);
            twilightStruggle.m_DiscardedCardsTray.transform.SetParent(lowerHUD.m_discardDisplayRootNode.transform, false);
            twilightStruggle.m_RemovedCardsTray.transform.SetParent(lowerHUD.m_removedDisplayRootNode.transform, false);

            Help_Popups help = s_help.GetComponent<Help_Popups>();
            // The help button sits in Controls but calls the handler on the Help root created
            // earlier.
            help.m_helpButton = Scenes.Button(controls, "HelpButton", "?", help.OnHelpButonPressed);
            HotseatOverlay hotseat = s_hotseat.GetComponent<HotseatOverlay>();
            // The hotseat base is itself a button, so any tap on it continues. It starts hidden.
            hotseat.m_HotseatBase = Scenes.Button(controls, "HotseatScreen", "TAP TO CONTINUE", twilightStruggle.OnHotseatScreenPressed);
            hotseat.m_HotseatBase.SetActive(false);

            // Each helper below reads objects or fields set up earlier in this method (the HUD
            // children, popupManager.m_Popups, the help component, the hotseat base), so they must
            // run after everything above. Scenes.Finish comes last.
            BoardParts.Build(ts);
            WireHUD(twilightStruggle, upper, left, right, vpFrame);
            BuildAnnouncements(ts, popupManager);
            BuildDetails(ts, popupManager);
            BuildMagnify(twilightStruggle, hud);
            BuildHelp(twilightStruggle, help, popupManager, controls);
            BuildMapControls(mapCanvas, hud);
            WireHotseat(hotseat);
            Scenes.Finish();
        }

        // The HUD's tracks: the texts and markers the trackers write, the names the headline announcement reads
        private static void WireHUD(TwilightStruggle ts, GameObject upper, GameObject left, GameObject right, GameObject vpFrame)
        {
            // Looks up the children created in Build by name and assigns their Text components.
            left.GetComponent<HUD_PlayerDisplay>().m_PlayerNameText = left.transform.Find("PlayerName_L").GetComponent<Text>();
            right.GetComponent<HUD_PlayerDisplay>().m_PlayerNameText = right.transform.Find("PlayerName_R").GetComponent<Text>();

            HUD_VictoryPointTrack vp = vpFrame.GetComponent<HUD_VictoryPointTrack>();
            GameObject vpColor = vpFrame.transform.Find("VP_Color").gameObject;
            // VP_Color was built without components, so its Image is added here, before it is
            // assigned as the tint.
            vpColor.AddComponent<Image>();
            vp.m_VPColorTint = vpColor;
            // The field holds the GameObject; its Text is added on the next line.
            vp.m_VPCounterText = vpColor.transform.Find("VP_Counter").gameObject;
            vp.m_VPCounterText.AddComponent<Text>();
            vp.m_VPLeaderText = Scenes.Child(vpFrame, "VP_Leader", typeof(Text));
            HUD_TurnTrack turn = vpFrame.GetComponent<HUD_TurnTrack>();
            turn.m_TurnTrackText = Scenes.Child(vpFrame, "TurnText", typeof(Text));
            turn.m_ActionRoundText = Scenes.Child(vpFrame, "ActionRoundText", typeof(Text));

            HUD_DefconTrack defcon = upper.transform.Find("DEFCON_MilOps").GetComponent<HUD_DefconTrack>();
            // DEFCON1 to DEFCON5 are passed no components, so Markers leaves them inactive. The
            // mil-ops grids below carry an Image and start active.
            defcon.m_DefconLevel = Markers(defcon.gameObject, "DEFCON", 1, 5);
            defcon.m_MilOpsGridUSSR = Markers(defcon.gameObject, "MilOpsUSSR", 1, 5, typeof(Image));
            defcon.m_MilOpsGridUS = Markers(defcon.gameObject, "MilOpsUS", 1, 5, typeof(Image));

            HUD_SpaceRaceTrack space = upper.transform.Find("SpaceRace").GetComponent<HUD_SpaceRaceTrack>();
            // Space-race grids have eight markers per side, SpaceUSSR1 to SpaceUSSR8 for example.
            space.m_SpaceRaceGridUSSR = Markers(space.gameObject, "SpaceUSSR", 1, 8, typeof(Image));
            space.m_SpaceRaceGridUS = Markers(space.gameObject, "SpaceUS", 1, 8, typeof(Image));
            space.m_NextSpaceRaceText = Scenes.Child(space.gameObject, "NextSpaceRace", typeof(Text));
        }

        // Markers named name + number, from first to last, inactive until a tracker shows them
        private static GameObject[] Markers(GameObject parent, string name, int first, int last, params Type[] components)
        {
            // Inclusive range: first 1 and last 5 give five markers, named name1 to name5.
            GameObject[] markers = new GameObject[last - first + 1];
            for (int i = 0; i < markers.Length; ++i)
            {
                markers[i] = Scenes.Child(parent, name + (first + i), components);
                // A marker built with any component starts active; a bare marker starts inactive.
                markers[i].SetActive(components.Length > 0);
            }
            return markers;
        }

        /// <summary>
        /// Creates the "Popups" child on the first call and reuses it on later calls, so every
        /// popup shares one parent.
        /// </summary>
        private static GameObject PopupLayer(GameObject ts)
        {
            Transform layer = ts.transform.Find("Popups");
            return (layer != null) ? layer.gameObject : Scenes.Child(ts, "Popups");
        }

        /// <summary>
        /// Adds a hidden popup of type T and records it in the manager's slot for index. This
        /// requires m_Popups to be allocated already; if two calls pass the same index, the later
        /// popup overwrites the earlier one.
        /// </summary>
        private static T Popup<T>(PopupManager manager, GameObject ts, EPopups index, string name) where T : Popup_Base
        {
            GameObject go = Scenes.Child(PopupLayer(ts), name);
            go.SetActive(false);
            T popup = go.AddComponent<T>();
            manager.m_Popups[(int)index] = popup;
            return popup;
        }

        /// <summary>
        /// Takes a Component so it can be called with a popup or with a Transform; the button is
        /// created hidden.
        /// </summary>
        private static GameObject PopupButton(Component popup, string name, string label, UnityEngine.Events.UnityAction onClick)
        {
            GameObject button = Scenes.Button(popup.gameObject, name, label, onClick);
            button.SetActive(false);
            return button;
        }

        // The announcements: a base, a Continue button for the manual mode, and the controller asset's states:
        // FadeIn plays the intro (its exit starts the automatic timer), FadeOut or Exit the outro (its entry ends it)
        private static T Announce<T>(PopupManager manager, GameObject ts, EPopups index, string name) where T : Popup_Base
        {
            // The popup is created hidden and already registered in the manager's slot.
            T popup = Popup<T>(manager, ts, index, name);
            GameObject go = popup.gameObject;
            Set(popup, "m_announceBase", Scenes.Child(go, "AnnounceBase"));
            // The Continue button calls the popup's own OnActionButtonGeneric.
            GameObject button = PopupButton(popup, "ContinueButton", "Continue", popup.OnActionButtonGeneric);
            Set(popup, "m_animatorButton", button);
            // This depends on Scenes.Button giving the button a child named "Text".
            Set(popup, "m_animatorButtonText", button.transform.Find("Text").GetComponent<Text>());
            // Set reaches these announce fields even when they are non-public members of a base
            // class of T.
            Set(popup, "m_PauseTime", 1.0f);
            Animator animator = go.AddComponent<Animator>();
            animator.AddState("Idle", 0.0f, null);
            animator.AddState("Intro", 0.25f, "Shown");
            animator.AddState("Shown", 0.0f, null);
            animator.AddState("Outro", 0.25f, null);
            animator.AddTransition("Idle", "FadeIn", true, "Intro");
            animator.AddTransition("Shown", "FadeOut", true, "Outro");
            animator.AddTransition("Intro", "Exit", true, "Outro");
            animator.AddTransition("Shown", "Exit", true, "Outro");
            animator.AddStateBehaviour("Intro", ScriptableObject.CreateInstance<UISM_AnnounceIntro>());
            animator.AddStateBehaviour("Outro", ScriptableObject.CreateInstance<UISM_AnnounceOutro>());
            // The animator is assigned only after all its states, transitions and state behaviours
            // are added.
            Set(popup, "m_animator", animator);
            return popup;
        }

        /// <summary>
        /// Numbering starts at 1: Sprites("Turn", 10) names them Turn1 to Turn10.
        /// </summary>
        private static Sprite[] Sprites(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; ++i)
            {
                sprites[i] = new Sprite { name = name + (i + 1) };
            }
            return sprites;
        }

        /// <summary>
        /// Six announcements, each stored in its own EPopups slot. The two round announcements
        /// share one type and differ only in their slot and name.
        /// </summary>
        private static void BuildAnnouncements(GameObject ts, PopupManager manager)
        {
            AnnouncePopup_Turn turn = Announce<AnnouncePopup_Turn>(manager, ts, EPopups.ANNOUNCE_TURN, "AnnounceTurn");
            turn.m_turnSprites = Sprites("Turn", 10);
            turn.m_CardsAddedBase = Scenes.Child(turn.gameObject, "CardsAdded");
            turn.m_CardsAddedText = Scenes.Child(turn.m_CardsAddedBase, "CardsAddedText", typeof(Text)).GetComponent<Text>();
            Announce<AnnouncePopup_Round>(manager, ts, EPopups.ANNOUNCE_ROUND_USSR, "AnnounceRoundUSSR");
            Announce<AnnouncePopup_Round>(manager, ts, EPopups.ANNOUNCE_ROUND_USA, "AnnounceRoundUSA");
            AnnouncePopup_Defcon defcon = Announce<AnnouncePopup_Defcon>(manager, ts, EPopups.ANNOUNCE_DEFCON, "AnnounceDefcon");
            // Like the HUD track, five bare DEFCON markers that start inactive.
            defcon.m_defconActiveObjects = Markers(defcon.gameObject, "DEFCON", 1, 5);
            AnnouncePopup_EndTurn endTurn = Announce<AnnouncePopup_EndTurn>(manager, ts, EPopups.ANNOUNCE_ENDTURN, "AnnounceEndTurn");
            endTurn.m_DEFCON_Sprites = Sprites("DEFCON", 5);
            Announce<AnnouncePopup_Headline>(manager, ts, EPopups.ANNOUNCE_HEADLINE, "AnnounceHeadline");
            Announce<AnnouncePopup_Reshuffle>(manager, ts, EPopups.ANNOUNCE_RESHUFFLE, "AnnounceReshuffle");
        }

        // A serializable struct's GameObject parts, each a child named after its field
        private static T Parts<T>(GameObject parent, string name, bool active) where T : struct
        {
            // Only public fields of type GameObject are filled, each with a child named after its
            // field.
            GameObject node = Scenes.Child(parent, name);
            // T is boxed into an object first. FieldInfo.SetValue on a struct kept in a T variable
            // would only change a copy, so the writes land in the boxed copy, which is then
            // unboxed on return.
            object entry = new T();
            foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
            {
                if (f.FieldType == typeof(GameObject))
                {
                    GameObject part = Scenes.Child(node, f.Name);
                    part.SetActive(active);
                    f.SetValue(entry, part);
                }
            }
            return (T)entry;
        }

        /// <summary>
        /// Builds the detail popups for DEFCON, the space race, the turn track, final scoring and
        /// game over, and stores each in its EPopups slot.
        /// </summary>
        private static void BuildDetails(GameObject ts, PopupManager manager)
        {
            TwilightStruggle twilightStruggle = ts.GetComponent<TwilightStruggle>();

            DetailsPopup_Defcon defcon = Popup<DetailsPopup_Defcon>(manager, ts, EPopups.DETAILS_DEFCON, "DetailsDefcon");
            // Six mil-ops spaces, named MilOps0 to MilOps5, with every part hidden.
            defcon.m_milOpsSpaces = new DetailsPopup_Defcon.MilOpsSpace[6];
            for (int i = 0; i < defcon.m_milOpsSpaces.Length; ++i)
            {
                defcon.m_milOpsSpaces[i] = Parts<DetailsPopup_Defcon.MilOpsSpace>(defcon.gameObject, "MilOps" + i, false);
            }
            defcon.m_defconTrack = new GameObject[5];
            for (int i = 0; i < 5; ++i)
            {
                // The names run in reverse: index 0 is DEFCON5 and index 4 is DEFCON1.
                defcon.m_defconTrack[i] = Scenes.Child(defcon.gameObject, "DEFCON" + (5 - i));
                defcon.m_defconTrack[i].SetActive(false);
            }
            Set(defcon, "m_ActionButton_Check", PopupButton(defcon, "CheckButton", "Close", defcon.OnActionButtonCheck));

            DetailsPopup_SpaceRace space = Popup<DetailsPopup_SpaceRace>(manager, ts, EPopups.DETAILS_SPACE_RACE, "DetailsSpaceRace");
            foreach (string track in new string[] { "Standard", "Alternate" })
            {
                GameObject node = Scenes.Child(space.gameObject, track + "Track");
                // Nine spaces per track, named Space0 to Space8, each under its own track node.
                DetailsPopup_SpaceRace.SpaceRaceSpace[] spaces = new DetailsPopup_SpaceRace.SpaceRaceSpace[9];
                for (int i = 0; i < spaces.Length; ++i)
                {
                    spaces[i] = Parts<DetailsPopup_SpaceRace.SpaceRaceSpace>(node, "Space" + i, false);
                }
                Set(space, "m_" + track + "Track", node);
                // The Standard track's spaces go to m_spaceRaceSpaces, and the Alternate track's
                // to m_AlternateSpaceRaceSpaces.
                Set(space, track == "Standard" ? "m_spaceRaceSpaces" : "m_AlternateSpaceRaceSpaces", spaces);
            }
            Set(space, "m_ActionButton_Check", PopupButton(space, "CheckButton", "Close", space.OnActionButtonCheck));

            DetailsPopup_TurnTrack turnTrack = Popup<DetailsPopup_TurnTrack>(manager, ts, EPopups.DETAILS_TURN_TRACK, "DetailsTurnTrack");
            turnTrack.m_actionAlpha = 0.5f;
            turnTrack.m_currentTurnHighlights = Markers(turnTrack.gameObject, "CurrentTurn", 1, 10);
            turnTrack.m_selectedTurnHighlights = Markers(turnTrack.gameObject, "SelectedTurn", 1, 10);
            foreach (string side in new string[] { "USSR", "USA" })
            {
                // Nine locators per side, named PlayedCardUSSR1 to PlayedCardUSSR9 for example;
                // the field name is chosen by the side string.
                AnimationLocator[] locators = new AnimationLocator[9];
                for (int i = 0; i < locators.Length; ++i)
                {
                    locators[i] = Scenes.Child(turnTrack.gameObject, "PlayedCard" + side + (i + 1), typeof(AnimationLocator)).GetComponent<AnimationLocator>();
                }
                turnTrack.GetType().GetField("m_cardLocatorList" + side).SetValue(turnTrack, locators);
            }
            for (int i = 1; i <= 10; ++i)
            {
                // A C# for loop has a single i shared across iterations, so each lambda captures
                // this per-iteration copy instead. Without it, every turn button would call
                // ChangeTurnDisplay(11).
                int turnNumber = i;
                Scenes.Button(turnTrack.gameObject, "TurnButton" + i, i.ToString(), () => turnTrack.ChangeTurnDisplay(turnNumber));
            }
            Set(turnTrack, "m_ActionButton_Check", PopupButton(turnTrack, "CheckButton", "Close", turnTrack.OnActionButtonCheck));

            DetailsPopup_FinalScoring finalScoring = Popup<DetailsPopup_FinalScoring>(manager, ts, EPopups.DETAILS_FINAL_SCORING, "DetailsFinalScoring");
            finalScoring.m_scorePanels = new DetailsPopup_FinalScoring.FinalScorePanel[6];
            // Only the first six regions get final-scoring panels; SouthEastAsia at index 6 is
            // left out. Each panel's button passes its own index to the handler.
            for (int i = 0; i < 6; ++i)
            {
                GameObject region = Scenes.Child(finalScoring.gameObject, "Scoring_" + s_scoringRegions[i], typeof(Image), typeof(ScorePanel), typeof(Button));
                int index = i;
                region.GetComponent<Button>().onClick.AddListener(() => twilightStruggle.OnMapDetailsPopupFinalScoringRegionPressed(index));
                // m_scorePanels is an array of FinalScorePanel, and its elements are assigned in
                // place one field at a time.
                finalScoring.m_scorePanels[i].background = region.GetComponent<Image>();
                finalScoring.m_scorePanels[i].scorePanel = region.GetComponent<ScorePanel>();
                finalScoring.m_scorePanels[i].regionScore = Scenes.Child(region, "RegionScore", typeof(Text)).GetComponent<Text>();
                finalScoring.m_scorePanels[i].iconUSSR = Scenes.Child(region, "IconUSSR");
                finalScoring.m_scorePanels[i].iconUSA = Scenes.Child(region, "IconUSA");
            }
            // The Done button always passes 0.
            Scenes.Button(finalScoring.gameObject, "DoneButton", "Done", () => twilightStruggle.OnMapDetailsPopupFinalScoringDonePressed(0));

            DetailsPopup_GameOver gameOver = Popup<DetailsPopup_GameOver>(manager, ts, EPopups.DETAILS_GAME_OVER, "DetailsGameOver");
            // This popup gets its own animator, with states Closed and Open switched by the IsOpen
            // and InTrans conditions.
            Animator animator = gameOver.gameObject.AddComponent<Animator>();
            animator.AddState("Closed", 0.25f, null);
            animator.AddState("Open", 0.25f, null);
            animator.AddTransition("Closed", "IsOpen", true, "Open");
            animator.AddTransition("Open", "IsOpen", false, "Closed");
            animator.AddTransition("Open", "InTrans", true, "Open");
            animator.AddTransition("Closed", "InTrans", true, "Closed");
            gameOver.m_animator = animator;
            gameOver.m_colorizer = Scenes.Child(gameOver.gameObject, "colorizer", typeof(ColorBySuperPower)).GetComponent<ColorBySuperPower>();
            gameOver.m_checkButton = PopupButton(gameOver, "CheckButton", "Continue", twilightStruggle.OnGameOverButtonPressed);
            // Show calls SetHideValue(false) on this popup.
            gameOver.m_showButton = PopupButton(gameOver, "ShowButton", "Show", () => gameOver.SetHideValue(false));
            gameOver.m_buttonThemeSprites = Sprites("Theme", 2);
        }

        // The card close-up: its panel, the neighbour arrows and the action buttons (each "Button" with its
        // "Text" and "Opp_Event" warning)
        private static void BuildMagnify(TwilightStruggle ts, GameObject hud)
        {
            // The close-up panel starts hidden.
            GameObject panel = Scenes.Child(hud, "MagnifyCardPanel");
            panel.SetActive(false);
            Set(ts, "m_MagnifyCardPanel", panel);
            // panel.transform is passed because PopupButton takes a Component; both arrow buttons
            // start hidden.
            Set(ts, "m_MagnifiedCardButtonLeft", PopupButton(panel.transform, "LeftButton", "<", ts.OnMagnifiedCardButtonLeftPressed));
            Set(ts, "m_MagnifiedCardButtonRight", PopupButton(panel.transform, "RightButton", ">", ts.OnMagnifiedCardButtonRightPressed));
            GameObject actions = Scenes.Child(panel, "ActionButtonPanel");
            actions.SetActive(false);
            Set(ts, "m_MagnifiedCardActionButtonPanel", actions);
            // Five action slots, named ActionButton0 to ActionButton4.
            GameObject[] buttons = new GameObject[5];
            for (int i = 0; i < buttons.Length; ++i)
            {
                GameObject actionButton = Scenes.Child(actions, "ActionButton" + i);
                // actionButton is declared inside the loop, so each lambda passes its own slot
                // node, not the inner "Button", to the handler.
                GameObject button = Scenes.Button(actionButton, "Button", string.Empty, () => ts.OnMagnifiedCardActionButtonPressed(actionButton));
                // Every action button gets a fixed warning label on its "Opp_Event" child.
                Scenes.Child(button, "Opp_Event", typeof(Text)).GetComponent<Text>().text = "Opponent's Event";
                actionButton.SetActive(false);
                buttons[i] = actionButton;
            }
            Set(ts, "m_MagnifiedCardActionButtons", buttons);
        }

        // The rules help panels, one per Help_Popups.HelpPanels, and the scenario help buttons
        private static void BuildHelp(TwilightStruggle ts, Help_Popups help, PopupManager manager, GameObject controls)
        {
            // Sized to one less than the number of HelpPanels values, because NONE gets no panel.
            // Each panel is stored at (int)kind, which needs every value other than NONE to fall
            // between 0 and this length minus one.
            help.m_popupManager = manager;
            Array kinds = Enum.GetValues(typeof(Help_Popups.HelpPanels));
            help.m_helpPanels = new GameObject[kinds.Length - 1];
            foreach (Help_Popups.HelpPanels kind in kinds)
            {
                if (kind != Help_Popups.HelpPanels.NONE)
                {
                    GameObject panel = Scenes.Child(help.gameObject, "Help_" + kind, typeof(Image));
                    // The panel's title is the enum value's name.
                    Scenes.Child(panel, "Title", typeof(Text)).GetComponent<Text>().text = kind.ToString();
                    panel.SetActive(false);
                    help.m_helpPanels[(int)kind] = panel;
                }
            }
            // The three scenario help buttons are kept on TwilightStruggle and all start hidden.
            ts.m_HelpStandard = Scenes.Button(controls, "HelpStandard", "STANDARD", help.OnStandardHelpPressed);
            ts.m_HelpLateWar = Scenes.Button(controls, "HelpLateWar", "LATE WAR", help.OnLateWarHelpPressed);
            ts.m_HelpCCW = Scenes.Button(controls, "HelpCCW", "CHINESE CIVIL WAR", help.OnCCWHelpPressed);
            foreach (GameObject button in new GameObject[] { ts.m_HelpStandard, ts.m_HelpLateWar, ts.m_HelpCCW })
            {
                button.SetActive(false);
            }
        }

        // The camera's zoom and the region buttons that move the map to a region (pressed again: back out)
        private static void BuildMapControls(GameObject mapCanvas, GameObject hud)
        {
            // Looks up the Camera and Map children by the names created in Build.
            Camera camera = mapCanvas.transform.Find("Camera").GetComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 4.279998f;
            camera.gameObject.AddComponent<PinchZoomMap>();

            TransformMap map = mapCanvas.transform.Find("Map").GetComponent<TransformMap>();
            // Six positions and six scales, the same count as the region buttons built below.
            Set(map, "m_RegionPositions", new Vector3[] { new Vector3(-300, -200, 0), new Vector3(-700, -100, 0), new Vector3(-500, 0, 0), new Vector3(-300, 200, 0), new Vector3(400, 0, 0), new Vector3(300, 300, 0) });
            Set(map, "m_RegionScales", new float[] { 2.0f, 1.6f, 2.2f, 1.8f, 2.2f, 1.8f });
            GameObject regions = Scenes.Child(hud, "RegionButtons", typeof(AutoAnimateRegions));
            AutoAnimateRegions auto = regions.GetComponent<AutoAnimateRegions>();
            // One "On" child per region button, each hidden at the start.
            auto.m_OnStates = new GameObject[6];
            for (int i = 0; i < 6; ++i)
            {
                // A per-iteration copy, so each region button passes its own index (0 to 5) rather
                // than the loop's final value.
                int index = i;
                GameObject button = Scenes.Button(regions, "Region_" + s_scoringRegions[i], s_scoringRegions[i], () => auto.OnRegionButtonPresed(index));
                auto.m_OnStates[i] = Scenes.Child(button, "On");
                auto.m_OnStates[i].SetActive(false);
            }
        }

        // The hand-over screen's texts live on its base, shown with it
        private static void WireHotseat(HotseatOverlay hotseat)
        {
            // The texts are built under the hotseat base, so they show and hide with it.
            GameObject screen = hotseat.m_HotseatBase;
            hotseat.m_HotseatName = Scenes.Child(screen, "Name", typeof(Text)).GetComponent<Text>();
            foreach (string side in new string[] { "USSR", "USA" })
            {
                GameObject phasing = Scenes.Child(screen, side + "PhasingPlayerBase");
                phasing.SetActive(false);
                // Reflection is used because the field names are built from the side string, for
                // example m_USSRPhasingPlayerBase. GetField(string) finds only public fields, so
                // these must be public.
                hotseat.GetType().GetField("m_" + side + "PhasingPlayerBase").SetValue(hotseat, phasing);
                foreach (string text in new string[] { "TurnText", "RoundText", "RoundsRemainingText", "VPLeaderText", "VPText" })
                {
                    // Builds one Text per label for each side, for example m_USA_VPText on the
                    // USAPhasingPlayerBase child "VPText".
                    hotseat.GetType().GetField("m_" + side + "_" + text).SetValue(hotseat, Scenes.Child(phasing, text, typeof(Text)).GetComponent<Text>());
                }
                hotseat.GetType().GetField("m_" + side + "_PhasingPlayerNode").SetValue(hotseat, Scenes.Child(phasing, "PhasingPlayer"));
            }
        }
    }

    // Stands for the scene's EventTrigger entry: a click calls the handler the scene names
    public class PointerClickTrigger : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
    {
        /// <summary>
        /// Created in the field initialiser, so listeners can be added straight after AddComponent,
        /// as Build does for each country.
        /// </summary>
        public UnityEngine.Events.UnityEvent m_onClick = new UnityEngine.Events.UnityEvent();

        /// <summary>
        /// Called on a pointer click on this object's Collider or UI graphic. It ignores the event
        /// data.
        /// </summary>
        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Calls every listener added to m_onClick, in the order they were added.
            m_onClick.Invoke();
        }
    }
}
