// The scene part of the menu screens: settings (option popups, resolution list and its confirm and
// countdown popups), credits, rulebook chapters, card gallery (filters, card list, the gallery's card
// prefabs), store, and the main menu's cross-promotion canvas.
using System;
using RentaBex.CrossPromo.Plugin.UI;
using RentaBex.CrossPromo.Plugin.Utils;
using RentaBex.CrossPromo.Plugin.View;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.Plugins.RentaBex.CrossPromo.Code.UI;

namespace Host
{
    public static partial class Panels
    {
        /// <summary>
        /// Panels.Wire calls this and the other screen groups' wiring for every panel, so it hands
        /// off to MenuScreens, whose switch ignores screens outside this group.
        /// </summary>
        static partial void WireMenus(GameObject panel, ScreenManager.SceneNameRefs scene)
        {
            MenuScreens.Wire(panel, scene);
        }

        /// <summary>
        /// Builds the menu screens' children and assigns them to the fields of each screen's
        /// script. Helpers at the top make labels, toggles, hidden objects and toggle groups, and
        /// each Wire… method below uses them for one screen.
        /// </summary>
        private static class MenuScreens
        {
            /// <summary>
            /// Short aliases for the gallery's enum values, so each row of s_galleryCards stays on
            /// one line.
            /// </summary>
            private const UI_CardGallery.CardGalleryWarPeriod Early = UI_CardGallery.CardGalleryWarPeriod.EarlyWar;
            private const UI_CardGallery.CardGalleryWarPeriod Mid = UI_CardGallery.CardGalleryWarPeriod.MidWar;
            private const UI_CardGallery.CardGalleryWarPeriod Late = UI_CardGallery.CardGalleryWarPeriod.LateWar;
            private const UI_CardGallery.CardGalleryWarPeriod Crisis = UI_CardGallery.CardGalleryWarPeriod.Crisis;
            private const UI_CardGallery.CardGalleryWarPeriod Statecraft = UI_CardGallery.CardGalleryWarPeriod.Statecraft;
            private const UI_CardGallery.CardGalleryFaction Neutral = UI_CardGallery.CardGalleryFaction.Neutral;
            private const UI_CardGallery.CardGalleryFaction USSR = UI_CardGallery.CardGalleryFaction.USSR;
            private const UI_CardGallery.CardGalleryFaction USA = UI_CardGallery.CardGalleryFaction.USA;
            private const UI_CardGallery.CardGallerySet Standard = UI_CardGallery.CardGallerySet.Standard;
            private const UI_CardGallery.CardGallerySet Promo = UI_CardGallery.CardGallerySet.Promo;
            private const UI_CardGallery.CardGallerySet TurnZero = UI_CardGallery.CardGallerySet.TurnZero;

            // The gallery's cards as the scene lists them: prefab number, name, period, faction, set, history
            private static readonly object[][] s_galleryCards =
            {
                new object[] { "004", "Duck and Cover", Early, USA, Standard, "Civil defence drills taught school children to shelter under their desks." },
                new object[] { "007", "Socialist Governments", Early, USSR, Standard, "Left-wing parties won strong votes across post-war Western Europe." },
                new object[] { "011", "Korean War", Early, USSR, Standard, "In 1950 the North crossed the 38th parallel and the war drew in both blocs." },
                new object[] { "019", "Truman Doctrine", Early, USA, Standard, "In 1947 the United States pledged aid to nations resisting outside pressure." },
                new object[] { "020", "Olympic Games", Early, Neutral, Standard, "The Games became a stage on which the two blocs measured their prestige." },
                new object[] { "031", "Red Scare/Purge", Early, Neutral, Standard, "Both sides hunted for enemies within their own ranks." },
                new object[] { "040", "Cuban Missile Crisis", Mid, Neutral, Standard, "Thirteen days in October 1962 brought the world to the edge of nuclear war." },
                new object[] { "041", "Nuclear Subs", Mid, USA, Standard, "Submarines armed with missiles made a second strike all but certain." },
                new object[] { "042", "Quagmire", Mid, USSR, Standard, "A long war in Southeast Asia drained men, money and resolve." },
                new object[] { "085", "Star Wars", Late, USA, Standard, "A proposed missile shield in space promised to make warheads obsolete." },
                new object[] { "087", "The Reformer", Late, USSR, Standard, "A new leader in Moscow spoke of openness and restructuring." },
                new object[] { "P003", "Berlin Wall", Early, USSR, Promo, "In 1961 a wall went up overnight across the divided city." },
                new object[] { "P002", "Mobutu Sese Seko", Mid, USA, Promo, "A strongman in Central Africa traded loyalty for Western support." },
                new object[] { "CC01", "Chinese Civil War", Crisis, Neutral, TurnZero, "The struggle for China resumed as soon as the world war ended." },
                new object[] { "CC05", "VE Day", Crisis, Neutral, TurnZero, "Victory in Europe left the continent divided between the allies." },
                new object[] { "P009", "Andropov", Statecraft, USSR, TurnZero, "The head of the security service shaped Soviet policy from the shadows." },
                new object[] { "P014", "Kennan", Statecraft, USA, TurnZero, "A diplomat's long telegram set out the policy of containment." },
            };

            /// <summary>
            /// The number of card slots built under CardList. It is fixed here and does not depend
            /// on how many rows s_galleryCards has.
            /// </summary>
            private const int k_galleryButtons = 6;

            /// <summary>
            /// Each entry becomes one "Line" label in the credits scroll, in this order, top to
            /// bottom.
            /// </summary>
            private static readonly string[] s_credits =
            {
                "CREDITS", "Board game design", "Digital edition design", "Programming", "Artificial intelligence",
                "Art and animation", "Music and sound", "Quality assurance", "Thanks to our backers", "Thank you for playing",
            };

            /// <summary>
            /// Each chapter name gives one tab toggle and one hidden chapter object. Spaces are
            /// removed for the object names, so "Turn Sequence" becomes "TurnSequence" and
            /// "Chapter_TurnSequence".
            /// </summary>
            private static readonly string[] s_chapters = { "Overview", "Setup", "Turn Sequence", "Operations", "Events", "Victory" };

            /// <summary>
            /// Each case reads the screen's own script from the panel and passes it on. A missing
            /// component would reach the wiring method as a null reference.
            /// </summary>
            public static void Wire(GameObject panel, ScreenManager.SceneNameRefs scene)
            {
                // Panels.Wire calls this for every screen, so a screen with no case here gets
                // nothing from this group.
                switch (scene)
                {
                    case ScreenManager.SceneNameRefs.MainMenu:
                        WireCrossPromo(panel);
                        break;
                    case ScreenManager.SceneNameRefs.Settings:
                        WireSettings(panel, panel.GetComponent<UI_SettingsMenu>());
                        break;
                    case ScreenManager.SceneNameRefs.Credits:
                        WireCredits(panel, panel.GetComponent<UI_Credits>());
                        break;
                    case ScreenManager.SceneNameRefs.Rulebook:
                        WireRulebook(panel, panel.GetComponent<UI_Rulebook>());
                        break;
                    case ScreenManager.SceneNameRefs.CardGallery:
                        WireCardGallery(panel, panel.GetComponent<UI_CardGallery>());
                        break;
                    case ScreenManager.SceneNameRefs.Store:
                        WireStore(panel, panel.GetComponent<UI_InAppPurchaseMenu>());
                        break;
                }
            }

            // ---- building blocks ----

            private static Text Label(GameObject parent, string name, string text)
            {
                // The label is the named child's Text component. Its text is set at once, and the
                // component is returned so callers can keep it in a field.
                Text label = Scenes.Child(parent, name, typeof(Text)).GetComponent<Text>();
                label.text = text;
                return label;
            }

            /// <summary>
            /// The toggle's "Label" child shows the toggle's own name, so "WindowedToggle" displays
            /// that word. A null group leaves the toggle independent.
            /// </summary>
            private static Toggle Toggle(GameObject parent, string name, ToggleGroup group, UnityAction onChanged)
            {
                Toggle toggle = Scenes.Child(parent, name, typeof(Toggle)).GetComponent<Toggle>();
                Label(toggle.gameObject, "Label", name);
                toggle.group = group;
                // With a null handler no listener is added, and the caller may attach its own. The
                // wrapper drops the bool, so the handler runs on every change, both on and off,
                // and must read the toggles itself to learn the new state.
                if (onChanged != null)
                {
                    toggle.onValueChanged.AddListener((bool isOn) => onChanged());
                }
                return toggle;
            }

            /// <summary>
            /// The object is deactivated right after it is obtained, so popups, locks and spinners
            /// start out of view until the screen's script activates them.
            /// </summary>
            private static GameObject Hidden(GameObject parent, string name, params Type[] components)
            {
                GameObject go = Scenes.Child(parent, name, components);
                go.SetActive(false);
                return go;
            }

            /// <summary>
            /// Adds a new ToggleGroup to the object each time it is called. With allowSwitchOff
            /// false, Unity keeps one toggle of the group on. With true, all of them may be off.
            /// </summary>
            private static ToggleGroup Group(GameObject go, bool allowSwitchOff)
            {
                ToggleGroup group = go.AddComponent<ToggleGroup>();
                group.allowSwitchOff = allowSwitchOff;
                return group;
            }

            /// <summary>
            /// Used for the text fields the cross-promotion types hold, which expect
            /// TextMeshProUGUI rather than UI Text.
            /// </summary>
            private static TextMeshProUGUI Tmp(GameObject parent, string name)
            {
                return Scenes.Child(parent, name, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            }

            // ---- Settings ----

            // A button showing the option's current value opens a popup of one toggle per choice
            private static GameObject OptionPopup(GameObject panel, string name, out Text buttonText, out Text titleText)
            {
                // The group is added before any toggle is created, so callers can fetch it with
                // GetComponent<ToggleGroup>() for the choice toggles. With switch-off disabled,
                // one choice always stays selected.
                GameObject popup = Hidden(panel, name + "Popup");
                Group(popup, false);
                titleText = Label(popup, "Title", string.Empty);
                // The lambda captures the popup, so pressing the button only activates it.
                // Choosing a toggle does not close it here.
                GameObject button = Scenes.Button(panel, name + "Button", string.Empty, () => popup.SetActive(true));
                // includeInactive is true, so the button's text is found even though the panel it
                // sits on may be inactive.
                buttonText = button.GetComponentInChildren<Text>(true);
                return popup;
            }

            /// <summary>
            /// Each resolution popup is a hidden RegisterPopup that knows its display name and its
            /// settings menu. The list, confirm and countdown popups all go through this helper.
            /// </summary>
            private static RegisterPopup ResolutionPopup(GameObject panel, string name, string popupName, UI_SettingsMenu settings)
            {
                RegisterPopup popup = Hidden(panel, name, typeof(RegisterPopup)).GetComponent<RegisterPopup>();
                popup.m_popupName = popupName;
                popup.m_parentMenu = settings;
                return popup;
            }

            private static void WireSettings(GameObject panel, UI_SettingsMenu s)
            {
                // Resolution: the list popup, then the confirm and the countdown popups
                s.m_resoultionTitleText = Scenes.Button(panel, "ResolutionButton", string.Empty, () => s.m_resolutionListPopup.OpenPopup()).GetComponentInChildren<Text>(true);
                // The title button made just above opens this popup through a lambda. That lambda
                // reads m_resolutionListPopup when clicked, not when wired, so assigning the field
                // after the button exists still works.
                s.m_resolutionListPopup = ResolutionPopup(panel, "ResolutionListPopup", "Resolution List Popup", s);
                GameObject list = s.m_resolutionListPopup.gameObject;
                s.m_resoultionPopupTitleText = Label(list, "Title", string.Empty);
                s.m_screenResolutionList = Scenes.Child(list, "List", typeof(UIC_ScreenResolutionList)).GetComponent<UIC_ScreenResolutionList>();
                // The list fills this Content transform with copies of the button prefab built
                // below.
                s.m_screenResolutionList.m_contentContainer = Scenes.Child(s.m_screenResolutionList.gameObject, "Content").transform;
                // A prefab is produced through EngineHost.BuildAsset from a factory: a button with
                // an image and an empty "Text" label child for the resolution it will show.
                s.m_screenResolutionList.m_resolutionButtonPrefab = EngineHost.BuildAsset(() =>
                {
                    GameObject prefab = new GameObject("ResolutionButton", typeof(RectTransform), typeof(Image), typeof(Button));
                    Label(prefab, "Text", string.Empty);
                    return prefab;
                });
                // Closing the list counts as a cancel, not a confirm.
                Scenes.Button(list, "CloseButton", "CLOSE", s.m_resolutionListPopup.ClosePopupCancel);

                s.m_resolutionConfirmPopup = ResolutionPopup(panel, "ConfirmResolutionPopup", "Confirm Resolution", s);
                GameObject confirm = s.m_resolutionConfirmPopup.gameObject;
                s.m_resolutionConfirmPopupText = Label(confirm, "Text", string.Empty);
                // OK and Cancel report to the same popup as a confirm or a cancel. The settings
                // menu then acts on which one it was through m_parentMenu.
                Scenes.Button(confirm, "OkButton", "OK", s.m_resolutionConfirmPopup.ClosePopupConfirm);
                Scenes.Button(confirm, "CancelButton", "CANCEL", s.m_resolutionConfirmPopup.ClosePopupCancel);

                s.m_resolutionCountdownPopup = ResolutionPopup(panel, "CountdownResolutionPopup", "Countdown Resolution", s);
                GameObject countdown = s.m_resolutionCountdownPopup.gameObject;
                // Only this popup's message is fixed here. The "Count" label starts empty, for the
                // countdown value.
                s.m_resolutionCountdownPopupText = Label(countdown, "Text", "Keep this resolution?");
                s.m_resolutionCountdownPopupTextCount = Label(countdown, "Count", string.Empty);
                Scenes.Button(countdown, "KeepButton", "KEEP", s.m_resolutionCountdownPopup.ClosePopupConfirm);
                Scenes.Button(countdown, "RevertButton", "REVERT", s.m_resolutionCountdownPopup.ClosePopupCancel);

                // This toggle has no group, so it switches on and off freely, and each change
                // calls HandleWindowModeChange.
                s.m_windowedScreenToggle = Toggle(panel, "WindowedToggle", null, s.HandleWindowModeChange);

                // Option popups
                GameObject popup = OptionPopup(panel, "Announcements", out s.m_AnnouncementsText, out s.m_announcementsPopupTitleText);
                // Each option's toggles below share the popup's one group and call the same
                // handler. That handler has to check which of the fields is on.
                s.m_AnnouncementsPopup = popup;
                s.m_announcementsNone = Toggle(popup, "None", popup.GetComponent<ToggleGroup>(), s.OnAnnouncementsChanged);
                s.m_announcementsAuto = Toggle(popup, "Auto", popup.GetComponent<ToggleGroup>(), s.OnAnnouncementsChanged);
                s.m_announcementsPause = Toggle(popup, "Pause", popup.GetComponent<ToggleGroup>(), s.OnAnnouncementsChanged);

                popup = OptionPopup(panel, "AnimationSpeed", out s.m_AnimationSpeedText, out s.m_animationSpeedPopupTitleText);
                s.m_AnimationSpeedPopup = popup;
                s.m_animSpeedSlow = Toggle(popup, "Slow", popup.GetComponent<ToggleGroup>(), s.OnAnimSpeedChanged);
                s.m_animSpeedMed = Toggle(popup, "Medium", popup.GetComponent<ToggleGroup>(), s.OnAnimSpeedChanged);
                s.m_animSpeedFast = Toggle(popup, "Fast", popup.GetComponent<ToggleGroup>(), s.OnAnimSpeedChanged);

                popup = OptionPopup(panel, "Music", out s.m_AudioBlockText, out s.m_audioBlockPopupTitleText);
                s.m_AudioBlockPopup = popup;
                s.m_audioBlocksAll = Toggle(popup, "AllTracks", popup.GetComponent<ToggleGroup>(), s.OnAudioBlockChanged);
                s.m_audioBlocksClassic = Toggle(popup, "OriginalTheme", popup.GetComponent<ToggleGroup>(), s.OnAudioBlockChanged);
                s.m_audioBlocksTurnZero = Toggle(popup, "TurnZeroTheme", popup.GetComponent<ToggleGroup>(), s.OnAudioBlockChanged);

                popup = OptionPopup(panel, "CardType", out s.m_cardTypeText, out s.m_cardTypePopupTitleText);
                s.m_cardTypePopup = popup;
                s.m_cardTypeStandard = Toggle(popup, "Classic", popup.GetComponent<ToggleGroup>(), s.OnCardTypeChanged);
                s.m_cardTypeCollectors = Toggle(popup, "Collectors", popup.GetComponent<ToggleGroup>(), s.OnCardTypeChanged);
                // The collectors choice keeps its own Text and a hidden "Lock" image inside the
                // toggle, separate from the other choices.
                s.m_cardTypeCollectorsText = s.m_cardTypeCollectors.GetComponentInChildren<Text>(true);
                s.m_cardTypeCollectors_Lock = Hidden(s.m_cardTypeCollectors.gameObject, "Lock", typeof(Image));

                popup = OptionPopup(panel, "MapType", out s.m_mapTypeText, out s.m_mapTypePopupTitleText);
                s.m_mapTypePopup = popup;
                s.m_mapTypeStandard = Toggle(popup, "Classic", popup.GetComponent<ToggleGroup>(), s.OnMapTypeChanged);
                s.m_mapTypeCollectors = Toggle(popup, "Collectors", popup.GetComponent<ToggleGroup>(), s.OnMapTypeChanged);
                s.m_mapTypeCollectorsText = s.m_mapTypeCollectors.GetComponentInChildren<Text>(true);

                // No handler is attached here. The toggle is only stored for the settings menu to
                // read or set.
                s.m_toggleShowHelp = Toggle(panel, "ShowHelpToggle", null, null);
                // The volume sliders get no listeners here, only fields on the settings menu.
                s.m_musicVolumeSlider = Scenes.Child(panel, "MusicVolume", typeof(Slider)).GetComponent<Slider>();
                s.m_effectsVolumeSlider = Scenes.Child(panel, "EffectsVolume", typeof(Slider)).GetComponent<Slider>();
                s.m_ambianceVolumeSlider = Scenes.Child(panel, "AmbianceVolume", typeof(Slider)).GetComponent<Slider>();
                // Its label is "ACHIEVEMENTS", and presses go to the settings menu's handler.
                Scenes.Button(panel, "AchievementsButton", "ACHIEVEMENTS", s.OnAchievementsButtonPressed);
            }

            // ---- Credits ----

            private static void WireCredits(GameObject panel, UI_Credits credits)
            {
                // The child carries both a ScrollRect and ScrollRect_AutoScroll. The auto-scroll
                // component is pointed at the ScrollRect below.
                GameObject scroll = Scenes.Child(panel, "CreditsScroll", typeof(ScrollRect), typeof(ScrollRect_AutoScroll));
                GameObject content = Scenes.Child(scroll, "Content");
                // The ScrollRect moves only its content rect, so the labels are placed under this
                // Content object.
                scroll.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
                // Ten labels, all named "Line", are made in array order, from "CREDITS" to "Thank
                // you for playing".
                foreach (string line in s_credits)
                {
                    Label(content, "Line", line);
                }
                // The credits script holds the auto-scroller, and the auto-scroller in turn holds
                // the ScrollRect on the same object.
                credits.m_scrollRect = scroll.GetComponent<ScrollRect_AutoScroll>();
                credits.m_scrollRect.m_scrollRect = scroll.GetComponent<ScrollRect>();
            }

            // ---- Rulebook ----

            private static void WireRulebook(GameObject panel, UI_Rulebook rulebook)
            {
                // The tab group allows switch-off, so no chapter tab has to be on.
                GameObject tabs = Scenes.Child(panel, "Chapters");
                ToggleGroup group = Group(tabs, true);
                // The two arrays are parallel. Toggle i selects chapter i, so both are sized from
                // s_chapters and filled in the same loop.
                rulebook.m_Toggles = new Toggle[s_chapters.Length];
                rulebook.m_RuleBookChapters = new GameObject[s_chapters.Length];
                for (int i = 0; i < s_chapters.Length; ++i)
                {
                    string name = s_chapters[i].Replace(" ", string.Empty);
                    rulebook.m_Toggles[i] = Toggle(tabs, name, group, rulebook.OnTogglePressed);
                    GameObject chapter = Hidden(panel, "Chapter_" + name, typeof(ScrollRect));
                    // Each chapter's text is numbered from one, for example "3. Turn Sequence" for
                    // index 2.
                    Label(chapter, "Text", (i + 1) + ". " + s_chapters[i]);
                    rulebook.m_RuleBookChapters[i] = chapter;
                }
            }

            // ---- Card gallery ----

            private static GameObject GalleryCardPrefab(string name)
            {
                // A gallery card is a RectTransform with four Image children named Full, Half,
                // Halfx2 and Icon, plus the TwilightCard and DragObject components.
                GameObject card = new GameObject(name, typeof(RectTransform));
                foreach (string part in new string[] { "Full", "Half", "Halfx2", "Icon" })
                {
                    Scenes.Child(card, part, typeof(Image));
                }
                card.AddComponent<TwilightCard>();
                card.AddComponent<DragObject>();
                return card;
            }

            private static void WireCardGallery(GameObject panel, UI_CardGallery g)
            {
                // One entry per row of s_galleryCards. The casts below depend on each row keeping
                // the order number, name, period, faction, set, history, and a row out of that
                // order throws InvalidCastException here.
                g.m_cards = new UI_CardGallery.CardGalleryCard[s_galleryCards.Length];
                for (int i = 0; i < s_galleryCards.Length; ++i)
                {
                    object[] row = s_galleryCards[i];
                    string number = (string)row[0];
                    // A file name is the number with a leading underscore, for example "004"
                    // becomes "_004", and "P003" becomes "_P003".
                    g.m_cards[i].m_cardFileName = "_" + number;
                    g.m_cards[i].m_cardName = (string)row[1];
                    g.m_cards[i].period = (UI_CardGallery.CardGalleryWarPeriod)row[2];
                    g.m_cards[i].faction = (UI_CardGallery.CardGalleryFaction)row[3];
                    g.m_cards[i].cardset = (UI_CardGallery.CardGallerySet)row[4];
                    g.m_cards[i].m_history = (string)row[5];
                    // Two resources are registered per card, for example "Cards/Standard/C_004"
                    // and "Cards/Deluxe/D_004", each with a factory that builds a card prefab of
                    // that name. Because number is declared inside the loop body, each lambda
                    // captures its own row's value.
                    EngineHost.RegisterResource("Cards/Standard/C_" + number, () => GalleryCardPrefab("C_" + number));
                    EngineHost.RegisterResource("Cards/Deluxe/D_" + number, () => GalleryCardPrefab("D_" + number));
                }

                // Filters: art style, set, period (or the Turn Zero kinds) and faction, one group each
                UnityAction rebuild = g.RebuildCardLists;
                GameObject art = Scenes.Child(panel, "ArtStyle");
                ToggleGroup artGroup = Group(art, true);
                g.m_ToggleCardDisplay = Toggle(art, "Standard", artGroup, rebuild);
                g.m_ToggleDeluxeCardDisplay = Toggle(art, "Deluxe", artGroup, rebuild);
                // Standard art is set on without notification, so wiring does not trigger a
                // rebuild. The same holds for Early War, USSR and Crisis below.
                g.m_ToggleCardDisplay.SetIsOnWithoutNotify(true);
                GameObject sets = Scenes.Child(panel, "CardSets");
                // The Promo and TurnZero toggles have no group, so each one switches on or off by
                // itself.
                g.m_TogglePromoCardDisplay = Toggle(sets, "Promo", null, rebuild);
                g.m_ToggleTurnZeroDisplay = Toggle(sets, "TurnZero", null, rebuild);

                // Periods and factions sit in separate groups, so one period and one faction can
                // be on together. Both groups allow switch-off.
                g.m_ToggleGroupStandardAndPromo = Scenes.Child(panel, "Periods");
                ToggleGroup periods = Group(g.m_ToggleGroupStandardAndPromo, true);
                g.m_ToggleEarlyWar = Toggle(g.m_ToggleGroupStandardAndPromo, "EarlyWar", periods, rebuild);
                g.m_ToggleMidWar = Toggle(g.m_ToggleGroupStandardAndPromo, "MidWar", periods, rebuild);
                g.m_ToggleLateWar = Toggle(g.m_ToggleGroupStandardAndPromo, "LateWar", periods, rebuild);
                g.m_ToggleEarlyWar.SetIsOnWithoutNotify(true);
                g.m_ToggleGroupStandardAndPromo_Factions = Scenes.Child(panel, "Factions");
                ToggleGroup factions = Group(g.m_ToggleGroupStandardAndPromo_Factions, true);
                g.m_ToggleUSSR = Toggle(g.m_ToggleGroupStandardAndPromo_Factions, "USSR", factions, rebuild);
                g.m_ToggleUSA = Toggle(g.m_ToggleGroupStandardAndPromo_Factions, "USA", factions, rebuild);
                g.m_ToggleNeutral = Toggle(g.m_ToggleGroupStandardAndPromo_Factions, "Neutral", factions, rebuild);
                g.m_ToggleUSSR.SetIsOnWithoutNotify(true);
                // The Turn Zero kinds start hidden, while the period and faction groups start
                // visible. The gallery script is left to swap which set of filters shows.
                g.m_ToggleGroupTurnZero = Hidden(panel, "TurnZeroKinds");
                ToggleGroup kinds = Group(g.m_ToggleGroupTurnZero, true);
                g.m_ToggleTZ_Crisis = Toggle(g.m_ToggleGroupTurnZero, "Crisis", kinds, rebuild);
                g.m_ToggleTZ_Statecraft = Toggle(g.m_ToggleGroupTurnZero, "Statecraft", kinds, rebuild);
                g.m_ToggleTZ_Crisis.SetIsOnWithoutNotify(true);

                // The list, the enlarged card and its history
                g.m_lowerText = Scenes.Child(panel, "Caption", typeof(Text), typeof(AutoType)).GetComponent<AutoType>();
                GameObject list = Scenes.Child(panel, "CardList");
                // The six list slots are Card0 to Card5, each with a back-reference to the
                // gallery, a "Locator" child and a "Fade" image.
                g.m_buttons = new UIP_CardGalleryButton[k_galleryButtons];
                for (int i = 0; i < k_galleryButtons; ++i)
                {
                    GameObject go = Scenes.Child(list, "Card" + i, typeof(Image), typeof(Button), typeof(UIP_CardGalleryButton));
                    UIP_CardGalleryButton button = go.GetComponent<UIP_CardGalleryButton>();
                    button.m_gallery = g;
                    g.m_buttons[i] = button;
                    button.m_cardLocator = Scenes.Child(go, "Locator").transform;
                    button.m_Fade = Scenes.Child(go, "Fade", typeof(Image));
                    // A click on a slot goes to that slot's own OnPressButton. The slot then
                    // reaches the gallery through m_gallery.
                    go.GetComponent<Button>().onClick.AddListener(button.OnPressButton);
                }
                g.m_cardLocator = Scenes.Child(panel, "CardLocator");
                // Crisis cards are shown at 0.8 of the normal scale of 1.0.
                g.m_cardScale = 1.0f;
                g.m_cardScaleCrisisCard = 0.8f;
                g.m_displayButton = Scenes.Button(panel, "DisplayButton", "DISPLAY", g.DisplayTypeButtonPressed);
                // The history toggle has no group, so it switches on and off freely, and each
                // change calls OnHistoryButtonPressed.
                g.m_ToggleHistoryDisplay = Toggle(panel, "History", null, g.OnHistoryButtonPressed);
                g.m_ToggleHistoryDisplayShadow = Scenes.Child(panel, "HistoryShadow", typeof(Image));
                g.m_historyPopup = Scenes.Child(panel, "HistoryPopup");
                g.m_historyPopupTitle = Label(g.m_historyPopup, "Title", string.Empty);
                g.m_historyScroll = Scenes.Child(g.m_historyPopup, "Scroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
                g.m_historyPopupText = Label(g.m_historyScroll.gameObject, "Text", string.Empty);
                // The loading cover starts hidden.
                g.m_loadingScreen = Hidden(panel, "Loading", typeof(Image));
            }

            // ---- Store ----

            private static void SetField(object target, string name, object value)
            {
                // The field is looked up on the target's runtime type, public or not. A private
                // field declared only on a base class is not found this way, and a name that
                // matches no field makes GetField return null, so SetValue then throws.
                target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
            }

            /// <summary>
            /// The store's fields are filled by name through SetField, with names that must match
            /// the store script's own field names. The two tab buttons only get click handlers.
            /// </summary>
            private static void WireStore(GameObject panel, UI_InAppPurchaseMenu store)
            {
                Scenes.Button(panel, "TurnZeroTab", "TURN ZERO & PROMOS", store.OnTurnZeroPressed);
                Scenes.Button(panel, "RewardsTab", "REWARDS", store.OnRewardsPressed);
                SetField(store, "m_RestorePurchasesButton", Scenes.Button(panel, "RestorePurchasesButton", "RESTORE PURCHASES", store.OnRestorePurchasesPressed));
                GameObject info = Scenes.Child(panel, "InfoPanel");
                SetField(store, "m_InfoPanelTitleText", Label(info, "Title", string.Empty));
                SetField(store, "m_InfoPanelDescriptionText", Label(info, "Description", string.Empty));
                GameObject contentNode = Scenes.Child(info, "Contents");
                SetField(store, "m_InfoPanelContentNode", contentNode);
                SetField(store, "m_InfoPanelContentList", Scenes.Child(contentNode, "List"));
                GameObject bottom = Scenes.Child(info, "Bottom");
                SetField(store, "m_InfoPanelBottomNode", bottom);
                // The "Steam" child is a hidden toggle, and its "Text" label is stored separately
                // for the store to fill.
                GameObject steam = Hidden(bottom, "Steam", typeof(Toggle));
                SetField(store, "m_InfoPanelBottomSteam", steam);
                SetField(store, "m_InfoPanelBottomSteamText", Label(steam, "Text", string.Empty));
                GameObject owned = Hidden(bottom, "Owned");
                SetField(store, "m_InfoPanelBottomOwned", owned);
                SetField(store, "m_InfoPanelBottomOwnedText", Label(owned, "Text", string.Empty));
                // The purchase button is built and then deactivated, so the store shows it only
                // when it chooses to.
                GameObject purchase = Scenes.Button(bottom, "Purchase", string.Empty, store.OnPurchaseButtonPressed);
                purchase.SetActive(false);
                SetField(store, "m_InfoPanelBottomPurchase", purchase);
                // The button's text is read before the "Price" label is added beneath it, so that
                // label cannot be the one returned.
                SetField(store, "m_InfoPanelBottomPurchaseText", purchase.GetComponentInChildren<Text>(true));
                SetField(store, "m_InfoPanelBottomPurchasePrice", Label(purchase, "Price", string.Empty));
            }

            // ---- Main menu: more games (cross-promotion) ----

            // The popup's close button is its ui.CloseButton; it has no title, message or blocker
            private static GameObject PopupCloseButton(RentaBex.Common.Plugin.UI.Popup popup, UnityAction onClick)
            {
                // A fresh ui object replaces any the popup already had. It holds only the close
                // button, with an empty Buttons array, which suits popups whose only button is
                // this one.
                GameObject close = Scenes.Button(popup.gameObject, "CloseButton", "CLOSE", onClick);
                popup.ui = new RentaBex.Common.Plugin.UI.Popup.UI();
                popup.ui.CloseButton = close.GetComponent<Button>();
                popup.ui.Buttons = new Button[0];
                return close;
            }

            /// <summary>
            /// This is shared by the more-games popup and the interstitial, which passes through
            /// the MoreGamesPopup parameter. It sets the popup's name, a 640 by 480 rect, a header,
            /// content 620 wide, a hidden spinner and a tile prefab.
            /// </summary>
            private static void WireMoreGames(MoreGamesPopup popup, string popupName)
            {
                GameObject go = popup.gameObject;
                popup.PopupName = popupName;
                popup.uiMoreGamesPopup = new MoreGamesPopup.UIMoreGamesPopup();
                popup.uiMoreGamesPopup.RectTransform = go.GetComponent<RectTransform>();
                popup.uiMoreGamesPopup.RectTransform.sizeDelta = new Vector2(640, 480);
                popup.uiMoreGamesPopup.HeaderText = Tmp(go, "Header");
                popup.uiMoreGamesPopup.Content = Scenes.Child(go, "Content").GetComponent<RectTransform>();
                // The content starts with zero height.
                popup.uiMoreGamesPopup.Content.sizeDelta = new Vector2(620, 0);
                popup.uiMoreGamesPopup.spinner = Hidden(go, "Spinner", typeof(Image));
                // BuildAsset returns the tile GameObject, and its TileContainer is what the popup
                // keeps as TilePrefab. Each tile's click goes to its own container.
                popup.TilePrefab = EngineHost.BuildAsset(() =>
                {
                    GameObject tile = new GameObject("Tile", typeof(RectTransform), typeof(Image), typeof(Button), typeof(TileContainer));
                    TileContainer container = tile.GetComponent<TileContainer>();
                    container.ui = new TileContainer.UI();
                    container.ui.RectTransform = tile.GetComponent<RectTransform>();
                    container.ui.Name = Tmp(tile, "Name");
                    tile.GetComponent<Button>().onClick.AddListener(container.TileContainer_Clicked);
                    return tile;
                }).GetComponent<TileContainer>();
            }

            private static void WireCrossPromo(GameObject panel)
            {
                // The main menu script is read from the panel here because the close and entry
                // buttons below also notify it.
                UI_MainMenu mainMenu = panel.GetComponent<UI_MainMenu>();
                GameObject canvas = Scenes.Child(panel, "CrossPromo", typeof(Canvas), typeof(CanvasScaler), typeof(CrossPromoView), typeof(DeviceScaler));
                CrossPromoView view = canvas.GetComponent<CrossPromoView>();
                // The view reports "MainMenu" as its screen name for analytics.
                view.ScreenNameForAnalytics = "MainMenu";
                view.ui = new CrossPromoView.UI();
                view.ui.Canvas = canvas.GetComponent<Canvas>();
                view.ui.CanvasScaler = canvas.GetComponent<CanvasScaler>();
                view.ui.BackgroundContainer = Scenes.Child(canvas, "BackgroundContainer", typeof(Image)).GetComponent<Image>();
                // The background container is visible from the start, while the Background image
                // inside it starts hidden.
                view.ui.Background = Hidden(canvas, "Background", typeof(Image)).GetComponent<Image>();

                GameObject banner = Scenes.Child(canvas, "Banner", typeof(Banner));
                Banner bannerView = banner.GetComponent<Banner>();
                bannerView.ui = new Banner.UI();
                bannerView.ui.RectTransform = banner.GetComponent<RectTransform>();
                // The banner image starts hidden. Clicks on it go to the banner's Banner_Clicked.
                GameObject bannerImage = Hidden(banner, "Image", typeof(RawImage), typeof(Button));
                bannerView.ui.Image = bannerImage.GetComponent<RawImage>();
                bannerImage.GetComponent<Button>().onClick.AddListener(bannerView.Banner_Clicked);
                // The banner is anchored to the bottom.
                bannerView.Position = BannerPosition.Bottom;
                view.ui.BannerImage = bannerView;

                MoreGamesPopup moreGames = Hidden(canvas, "MoreGamesPopup", typeof(MoreGamesPopup)).GetComponent<MoreGamesPopup>();
                WireMoreGames(moreGames, "crosspromo_more_games");
                GameObject tabs = Scenes.Child(moreGames.gameObject, "Tabs");
                // The tab group does not allow switch-off, so one of the four tabs stays on.
                ToggleGroup tabGroup = Group(tabs, false);
                // "New" is a TabToggleTMP with a TMP label and an Image added as its target
                // graphic. The other three tabs are plain toggles from the Toggle helper.
                moreGames.uiMoreGamesPopup.TabToggleNew = Scenes.Child(tabs, "New", typeof(TabToggleTMP)).GetComponent<TabToggleTMP>();
                moreGames.uiMoreGamesPopup.TabToggleNew.Text = Tmp(moreGames.uiMoreGamesPopup.TabToggleNew.gameObject, "Label");
                moreGames.uiMoreGamesPopup.TabToggleNew.Text.text = "New";
                moreGames.uiMoreGamesPopup.HeaderText.text = "MORE GAMES";
                moreGames.uiMoreGamesPopup.TabToggleNew.targetGraphic = moreGames.uiMoreGamesPopup.TabToggleNew.gameObject.AddComponent<Image>();
                moreGames.uiMoreGamesPopup.TabToggleNew.group = tabGroup;
                // Each tab's listener gets the bool from onValueChanged, so it runs both when its
                // tab turns on and when it turns off.
                moreGames.uiMoreGamesPopup.TabToggleNew.onValueChanged.AddListener(moreGames.ShowFeatured);
                // Passing null as the handler leaves the helper's listener out, and the popup's
                // show method is attached directly.
                Toggle(tabs, "Gamer", tabGroup, null).onValueChanged.AddListener(moreGames.ShowGamer);
                Toggle(tabs, "Family", tabGroup, null).onValueChanged.AddListener(moreGames.ShowFamily);
                Toggle(tabs, "Board", tabGroup, null).onValueChanged.AddListener(moreGames.ShowBoard);
                GameObject close = PopupCloseButton(moreGames, moreGames.OnCloseButtonClicked);
                // A close press runs two listeners in this order: the popup's own close handler,
                // then the main menu's exit handler.
                close.GetComponent<Button>().onClick.AddListener(mainMenu.OnMoreGamesExit);
                view.ui.MoreGamesPopup = moreGames;
                // The DeviceScaler on the canvas also holds the more-games popup.
                canvas.GetComponent<DeviceScaler>().MoreGamesPopup = moreGames;

                InterstitialPopup interstitial = Hidden(canvas, "InterstitialPopup", typeof(InterstitialPopup)).GetComponent<InterstitialPopup>();
                // The interstitial is wired like the more-games popup first, and then gets its own
                // UI object for the skip button and a loading spinner.
                WireMoreGames(interstitial, "crosspromo_interstitial");
                interstitial.uiInterstitial = new InterstitialPopup.UIInterstitial();
                GameObject skip = PopupCloseButton(interstitial, interstitial.OnSkipButtonClicked);
                // The close button is renamed "SkipButton". Its plain Text label is blanked, and a
                // TMP "Label" child carries the skip text instead.
                skip.name = "SkipButton";
                skip.GetComponentInChildren<Text>(true).text = string.Empty;
                interstitial.uiInterstitial.SkipButton = skip.GetComponent<Button>();
                interstitial.uiInterstitial.TextSkipButton = Tmp(skip, "Label");
                // This "Loading" spinner is separate from the "Spinner" child that WireMoreGames
                // stores on the shared more-games UI.
                interstitial.uiInterstitial.spinner = Hidden(interstitial.gameObject, "Loading", typeof(Image));
                view.ui.InterstitialPopup = interstitial;

                // The details popup skips WireMoreGames, so it has no tile prefab or content area.
                // It gets a TMP name and description, a BACK button and a close button.
                GameDetailsPopup details = Hidden(canvas, "GameDetailsPopup", typeof(GameDetailsPopup)).GetComponent<GameDetailsPopup>();
                details.PopupName = "crosspromo_game_details";
                details.uiGameDetails = new GameDetailsPopup.UIGameDetails();
                details.uiGameDetails.Name = Tmp(details.gameObject, "Name");
                details.uiGameDetails.Description = Tmp(details.gameObject, "Description");
                Scenes.Button(details.gameObject, "BackButton", "BACK", details.OnBackButtonClicked);
                PopupCloseButton(details, details.OnCloseButtonClicked);
                view.ui.GameDetailsPopup = details;

                MessagePopup message = Hidden(canvas, "MessagePopup", typeof(MessagePopup)).GetComponent<MessagePopup>();
                message.PopupName = "crosspromo_message";
                message.uiMessage = new MessagePopup.UIMessage();
                message.uiMessage.Message = Tmp(message.gameObject, "Message");
                // The message popup's single button is renamed "OkButton" and hides the popup
                // through the view rather than through the popup.
                PopupCloseButton(message, view.HideMessagePopup).name = "OkButton";
                view.ui.MessagePopup = message;

                // The main menu's entries into it
                Scenes.Button(panel, "MoreGames", "MORE GAMES", mainMenu.OnMoreGamesEnter).GetComponent<Button>().onClick.AddListener(view.ShowMoreGamesPopup);
                // Pressing "MoreGames" (the line above) runs mainMenu.OnMoreGamesEnter and then
                // shows the popup. It pairs with OnMoreGamesExit on the popup's close button. The
                // featured-game and banner buttons call the view directly.
                Scenes.Button(panel, "PromoInterstitial", "FEATURED GAME", view.ShowInterstitialPopup);
                Scenes.Button(panel, "PromoBanner", "BANNER", view.ToggleHorizontalBanner);
            }
        }
    }
}
