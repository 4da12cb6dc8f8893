// The board scene's choice and result popups (coup, realignment, war, scoring, space race, DEFCON, trap,
// yes/no and effect results, bidding, Turn Zero crisis): their inner objects the scripts dereference (dice
// images, flags, entry rows, the open/close animator), each result or preview part under the group that shows
// it, and their buttons wired to the popup's own handlers, each placed in PopupManager.m_Popups at its EPopups
// index. Also the Turn Zero results panel, the flag table of /TempCountryManager and the map score panels' click.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class BoardParts
    {
        /// <summary>
        /// Builds every choice and result popup of the board and places each in
        /// PopupManager.m_Popups at its EPopups index, first growing that array to cover the
        /// largest enum value while keeping existing entries. Popup creates each popup's object
        /// inactive under the Popups layer and adds the script. Entries, Dice, Images, Objects,
        /// Group, Part and ActionButton then create the children that script reads and store them
        /// into its fields by name through Set reflection; a field m_X gets a child named X. Group
        /// moves parts under their group so hiding the group hides them. Afterwards it builds the
        /// HUD's Turn Zero results panel, makes map score panels clickable and fills each
        /// TempCountryManager root's flag table.
        /// </summary>
        static partial void BuildPopups(GameObject twilightStruggle)
        {
            PopupManager manager = twilightStruggle.GetComponent<PopupManager>();
            Transform popupsLayer = twilightStruggle.transform.Find("Popups");
            // An existing Popups child is reused so popups built elsewhere share the layer; only
            // when there is none is a new child created.
            GameObject layer = (popupsLayer != null) ? popupsLayer.gameObject : Scenes.Child(twilightStruggle, "Popups");
            int count = 0;
            // count is the largest EPopups value plus one, not the number of members, so gaps in
            // the enum still get a slot. For example, values 0, 1 and 5 give count 6.
            foreach (EPopups kind in Enum.GetValues(typeof(EPopups)))
            {
                count = Math.Max(count, (int)kind + 1);
            }
            // The array only ever grows. A long-enough array is kept as is, and a shorter one is
            // copied into the new array so entries set earlier keep their indexes.
            if (manager.m_Popups == null || manager.m_Popups.Length < count)
            {
                Popup_Base[] popups = new Popup_Base[count];
                if (manager.m_Popups != null)
                {
                    Array.Copy(manager.m_Popups, popups, manager.m_Popups.Length);
                }
                manager.m_Popups = popups;
            }

            ActionPopup_Coup coup = Popup<ActionPopup_Coup>(manager, layer, EPopups.COUP, "Coup");
            // Group builds m_rightSidePreview first so it can parent the six roll entries, named
            // rolls0 to rolls5.
            Entries(coup, "m_rolls", 6, null, Group(coup, "m_rightSidePreview"));
            Dice(coup, "m_dieSprites");
            Images(coup, "m_DisplayResultDie", "m_DisplayRerollOriginalDie", "m_DisplayRerollFinalDie");
            // Each message group gets its text moved under it. For example, the child
            // DisplayResultMessage ends up holding DisplayResultMessageText.
            foreach (string message in new string[] { "m_DisplayResultMessage", "m_DisplayRerollOriginalMessage", "m_DisplayRerollFinalMessage" })
            {
                Group(coup, message, message + "Text");
            }
            // Order matters here. The die images and message groups already exist, so Part returns
            // those same objects and moves them under DisplayResult instead of building new ones.
            Group(coup, "m_DisplayResult", "m_DisplayResultCountryLocator", "m_DisplayResultDie", "m_DisplayResultMessage");
            Group(coup, "m_DisplayReroll", "m_DisplayRerollCountryLocator", "m_DisplayRerollOriginalDie", "m_DisplayRerollOriginalMessage", "m_DisplayRerollFinalDie", "m_DisplayRerollFinalMessage");
            ActionButton(coup, "m_ActionButton_Cancel", "Cancel", coup.OnActionButtonCancel);
            ActionButton(coup, "m_ActionButton_Check", "Check", coup.OnActionButtonCheck);
            ActionButton(coup, "m_ActionButton_Roll", "Roll", coup.OnActionButtonRoll);
            // Several buttons share a handler: the DEFCON-warning and reroll buttons call the roll
            // handler, and Accept calls commit. They differ only in child name and label.
            ActionButton(coup, "m_ActionButton_DefconWarning", "Roll (DEFCON warning)", coup.OnActionButtonRoll);
            ActionButton(coup, "m_ActionButton_Commit", "Commit", coup.OnActionButtonCommit);
            ActionButton(coup, "m_ActionButton_RerollCoup", "Reroll", coup.OnActionButtonRoll);
            ActionButton(coup, "m_ActionButton_AcceptCoup", "Accept", coup.OnActionButtonCommit);

            ActionPopup_Realignment realign = Popup<ActionPopup_Realignment>(manager, layer, EPopups.REALIGN, "Realignment");
            Entries(realign, "m_rolls", 6, null, Group(realign, "m_rightSidePreview"));
            // The flag arrays get no group, so their entries sit directly under the popup.
            Entries(realign, "m_USAflags", 6, null);
            Entries(realign, "m_USSRflags", 6, null);
            Dice(realign, "m_dieSprites");
            Images(realign, "m_blueDie", "m_redDie", "m_centerDie");
            Group(realign, "m_dieMessageObj", "m_dieMessage");
            Group(realign, "m_rightSideResult", "m_blueDie", "m_redDie", "m_centerDie", "m_dieMessageObj", "m_rightCountryLocator");
            ActionButton(realign, "m_ActionButton_Cancel", "Cancel", realign.OnActionButtonCancel);
            ActionButton(realign, "m_ActionButton_Check", "Check", realign.OnActionButtonCheck);
            ActionButton(realign, "m_ActionButton_Roll", "Roll", realign.OnActionButtonRoll);
            ActionButton(realign, "m_ActionButton_DefconWarning", "Roll (DEFCON warning)", realign.OnActionButtonRoll);

            ActionPopup_War war = Popup<ActionPopup_War>(manager, layer, EPopups.WAR, "War");
            Entries(war, "m_AdjacentCountryLocators", 6, null);
            Dice(war, "m_dieDisplaySprites");
            Images(war, "m_dieDisplayNeutral");
            Group(war, "m_dieDisplayMessage", "m_dieDisplayMessageText");
            // Parts already built, such as DieDisplayNeutral from Images, are moved. Fields still
            // empty, like the result texts and VP displays, are created by Part and then moved.
            Group(war, "m_rightSideResult", "m_dieDisplayNeutral", "m_dieDisplayMessage", "m_ResultInfluenceText", "m_ResultMilOpsText", "m_Result_VP_Display_USSR", "m_Result_VP_Display_USA", "m_rightCountryResultLocator");
            // The preview group is kept so that the failure and success dice locators below can be
            // created under it.
            GameObject warPreview = Group(war, "m_rightSidePreview", "m_FailureChanceText", "m_SuccessChanceText", "m_Preview_MilOpsText", "m_Preview_VP_Display_USSR", "m_Preview_VP_Display_USA", "m_rightCountryPreviewLocator");
            // Objects uses the given parent as is, with no fallback to the popup, giving
            // FailureDiceLocators0 to FailureDiceLocators5 under the preview.
            Objects(war, "m_FailureDiceLocators", 6, warPreview);
            Objects(war, "m_SuccessDiceLocators", 6, warPreview);
            // This builds four VP boxes, such as m_Result_VP_Display_USSR holding
            // m_Result_VP_Text_USSR. The displays were already placed under their result or
            // preview group above, so only the texts move here.
            foreach (string vp in new string[] { "m_Result_VP_", "m_Preview_VP_" })
            {
                Group(war, vp + "Display_USSR", vp + "Text_USSR");
                Group(war, vp + "Display_USA", vp + "Text_USA");
            }
            ActionButton(war, "m_ActionButton_Cancel", "Cancel", war.OnActionButtonCancel);
            ActionButton(war, "m_ActionButton_Check", "Check", war.OnActionButtonCheck);
            ActionButton(war, "m_ActionButton_Roll", "Roll", war.OnActionButtonRoll);
            ActionButton(war, "m_ActionButton_DefconWarning", "Roll (DEFCON warning)", war.OnActionButtonRoll);

            ActionPopup_Scoring scoring = Popup<ActionPopup_Scoring>(manager, layer, EPopups.SCORING, "Scoring");
            // For each side, this makes 7 battleground, 18 non-battleground and 6 adjacent flag
            // entries, for example USA_BattlegroundFlags00 to USA_BattlegroundFlags06.
            foreach (string side in new string[] { "USA", "USSR" })
            {
                Entries(scoring, "m_" + side + "_BattlegroundFlags0", 7, null);
                Entries(scoring, "m_" + side + "_NonBattlegroundFlags0", 18, null);
                Entries(scoring, "m_" + side + "_AdjacentFlags0", 6, null);
                Group(scoring, "m_finalVP_Base_" + side, "m_finalVP_Text_" + side);
            }
            ActionButton(scoring, "m_ActionButton_Cancel", "Cancel", scoring.OnActionButtonCancel);
            ActionButton(scoring, "m_ActionButton_Check", "Check", scoring.OnActionButtonCheck);
            ActionButton(scoring, "m_ActionButton_Commit", "Score", scoring.OnActionButtonCommit);
            // Every scoring button other than Cancel and Check calls the commit handler.
            ActionButton(scoring, "m_ActionButton_DefconWarning", "Score (DEFCON warning)", scoring.OnActionButtonCommit);
            ActionButton(scoring, "m_ActionButton_VictoryUSSR", "Score (USSR wins)", scoring.OnActionButtonCommit);
            ActionButton(scoring, "m_ActionButton_VictoryUSA", "Score (USA wins)", scoring.OnActionButtonCommit);

            ActionPopup_SpaceRace space = Popup<ActionPopup_SpaceRace>(manager, layer, EPopups.SPACE_RACE, "SpaceRace");
            Dice(space, "m_dieSprites");
            Images(space, "m_Results_DieRoll_DieDisplay");
            Group(space, "m_Results_DieRoll_Message", "m_Results_DieRoll_MessageText");
            Group(space, "m_Results_DieRoll", "m_Results_DieRoll_Message", "m_Results_DieRoll_DieDisplay");
            Group(space, "m_Result_VP_Display_USSR", "m_Result_VP_Text_USSR");
            Group(space, "m_Result_VP_Display_USA", "m_Result_VP_Text_USA");
            Group(space, "m_Result_VP_Display", "m_Result_VP_Display_USSR", "m_Result_VP_Display_USA");
            ActionButton(space, "m_ActionButton_Cancel", "Cancel", space.OnActionButtonCancel);
            ActionButton(space, "m_ActionButton_Check", "Check", space.OnActionButtonCheck);
            ActionButton(space, "m_ActionButton_Roll", "Roll", space.OnActionButtonRoll);
            ActionButton(space, "m_ActionButton_DefconWarning", "Roll (DEFCON warning)", space.OnActionButtonRoll);

            ActionPopup_Defcon defcon = Popup<ActionPopup_Defcon>(manager, layer, EPopups.DEFCON, "Defcon");
            OpenCloseAnimator(defcon);
            // i is the index that Entries passes to the wiring callback, so defconButtons3 calls
            // DefconButtonPressed(3); the five buttons cover indexes 0 to 4.
            Entries(defcon, "m_defconButtons", 5, (i, entry) => Click(entry, () => defcon.DefconButtonPressed(i)));
            ActionButton(defcon, "m_ActionButton_Check", "Check", defcon.OnActionButtonCheck);
            // Hide toggles: each click passes the opposite of the popup's current hidden state.
            ActionButton(defcon, "m_ActionButton_Hide", "Hide", () => defcon.SetHideValue(!defcon.GetIsHidden()));

            ActionPopup_Trap trap = Popup<ActionPopup_Trap>(manager, layer, EPopups.TRAP, "Trap");
            OpenCloseAnimator(trap);
            Dice(trap, "m_dieSprites");
            Images(trap, "m_blueDie", "m_redDie", "m_centerDie");
            Group(trap, "m_dieMessageObj", "m_dieMessage");
            Group(trap, "m_rightSideResult", "m_blueDie", "m_redDie", "m_centerDie", "m_dieMessageObj");
            ActionButton(trap, "m_ActionButton_Check", "Check", trap.OnActionButtonCheck);
            ActionButton(trap, "m_ShowButton", "Show", () => trap.SetHideValue(false));
            ActionButton(trap, "m_skipButton", "Skip Action Round", trap.OnSkipActionRoundButtonPressed);
            // the trap's drop zone for the card discarded to roll (or the scoring card played)
            DragManager dragManager = twilightStruggle.GetComponentInChildren<DragManager>(true);
            if (dragManager != null)
            {
                // The zone is stored at the slot given by the enum value, as a TrapTarget child
                // carrying Image and DragTargetZone.
                dragManager.m_DragTargetZones[(int)InterfaceSelectionHints.EDragTargetType.E_DRAGTARGET_TRAP] = Scenes.Child(trap.gameObject, "TrapTarget", typeof(Image), typeof(DragTargetZone)).GetComponent<DragTargetZone>();
            }

            // YES_NO and RESULTS get separate instances of the same popup script, built
            // identically and differing only in object name and slot.
            foreach (EPopups kind in new EPopups[] { EPopups.YES_NO, EPopups.RESULTS })
            {
                ActionPopup_YesNo yesNo = Popup<ActionPopup_YesNo>(manager, layer, kind, kind == EPopups.YES_NO ? "YesNo" : "Results");
                OpenCloseAnimator(yesNo);
                // yesNo is declared inside the loop body, so each handler targets the popup built
                // in its own pass.
                Entries(yesNo, "m_buttons", 6, (i, entry) => Click(entry, () => yesNo.OnButtonPressed(i)));
                Entries(yesNo, "m_buttonsLarge", 2, (i, entry) => Click(entry, () => yesNo.OnButtonPressedLarge(i)));
                Dice(yesNo, "m_dieSprites");
                Images(yesNo, "m_blueDie", "m_redDie", "m_centerDie");
                Group(yesNo, "m_dieMessageObj", "m_dieMessage");
                Group(yesNo, "m_diceRollGroup", "m_blueDie", "m_redDie", "m_centerDie", "m_dieMessageObj", "m_leftDieModifier", "m_rightDieModifier", "m_leftDieFinal", "m_rightDieFinal");
                ActionButton(yesNo, "m_checkButton", "Check", yesNo.OnActionButtonCheck);
                ActionButton(yesNo, "m_cancelButton", "Cancel", yesNo.OnActionButtonCancel);
                ActionButton(yesNo, "m_rollButton", "Roll", yesNo.OnActionButtonRoll);
                ActionButton(yesNo, "m_hideButton", "Hide", () => yesNo.SetHideValue(!yesNo.GetIsHidden()));
            }

            ActionPopup_Bidding bidding = Popup<ActionPopup_Bidding>(manager, layer, EPopups.BIDDING, "Bidding");
            // The bidding popup's action and results nodes are built and stored directly, not
            // through Group or Part.
            GameObject action = Scenes.Child(bidding.gameObject, "Action");
            bidding.m_baseNodeAction = action;
            bidding.m_numberText = Scenes.Child(action, "Number", typeof(Text)).GetComponent<Text>();
            bidding.m_toggleUSA = Scenes.Child(action, "BidForUSA", typeof(Toggle)).GetComponent<Toggle>();
            // Click reuses the Button that Scenes.Button put on the child when there is one,
            // adding OnArrowRelease as another click listener on it.
            Click(Scenes.Button(action, "Up", "+", bidding.OnUpArrowPress), bidding.OnArrowRelease);
            Click(Scenes.Button(action, "Down", "-", bidding.OnDownArrowPress), bidding.OnArrowRelease);
            GameObject results = Scenes.Child(bidding.gameObject, "Results");
            bidding.m_baseNodeResults = results;
            foreach (string text in new string[] { "m_player1Name", "m_player2Name", "m_player1Bid", "m_player2Bid", "m_winnerName", "m_localPlayerSideText", "m_loserName", "m_loserInfluence" })
            {
                // The child name is the field minus its m_ prefix, so m_player1Name becomes a Text
                // child player1Name under Results.
                Set(bidding, text, Scenes.Child(results, text.Substring(2), typeof(Text)).GetComponent<Text>());
            }
            foreach (string image in new string[] { "m_player1SideImage", "m_player2SideImage", "m_localPlayerSideImage" })
            {
                Set(bidding, image, Scenes.Child(results, image.Substring(2), typeof(Image)).GetComponent<Image>());
            }
            bidding.m_spriteUSSR = new Sprite { name = "USSR" };
            bidding.m_spriteUSA = new Sprite { name = "USA" };
            ActionButton(bidding, "m_ActionButton_Check", "Check", bidding.OnActionButtonCheck);

            ActionPopup_Crisis crisis = Popup<ActionPopup_Crisis>(manager, layer, EPopups.TURN_ZERO, "TurnZero");
            OpenCloseAnimator(crisis);
            Dice(crisis, "m_dieSprites");
            GameObject result = Scenes.Child(crisis.gameObject, "ResultDisplay");
            Set(crisis, "m_ResultDisplay", result);
            Set(crisis, "m_ResultDie", Scenes.Child(result, "ResultDie", typeof(Image)).GetComponent<Image>());
            Set(crisis, "m_ResultValue", Scenes.Child(result, "ResultValue", typeof(Text)).GetComponent<Text>());
            // The sides here are USSR and US, giving ModifierDisplayUS and ModifierTextUS, each
            // text nested in its display.
            foreach (string side in new string[] { "USSR", "US" })
            {
                GameObject modifier = Scenes.Child(crisis.gameObject, "ModifierDisplay" + side);
                Set(crisis, "m_ModifierDisplay" + side, modifier);
                Set(crisis, "m_ModifierText" + side, Scenes.Child(modifier, "ModifierText" + side, typeof(Text)).GetComponent<Text>());
            }
            ActionButton(crisis, "m_ActionButton_Check", "Check", crisis.OnActionButtonCheck);

            // The Turn Zero results on the HUD: a display per crisis (a click shows its card with the result) and the
            // button that shows or hides them
            TwilightStruggle ts = twilightStruggle.GetComponent<TwilightStruggle>();
            // This needs a uGui_HUD root with a HUD_Upper child; the results panel and the Turn
            // Zero button are built under HUD_Upper.
            GameObject upper = EngineHost.Roots().Find(go => go.name == "uGui_HUD").transform.Find("HUD_Upper").gameObject;
            CrisisCardResultPanel crisisResults = Scenes.Child(upper, "CrisisCardResults", typeof(CrisisCardResultPanel)).GetComponent<CrisisCardResultPanel>();
            Entries(crisisResults, "m_CrisisCardResultDisplays", 6, (i, entry) =>
            {
                // The display index is passed as i + 1, so the first display reports 1 and the
                // sixth reports 6. Every display starts hidden.
                Click(entry, () => crisisResults.OnCrisisCardResultDisplayPressed(i + 1));
                entry.SetActive(false);
            });
            Set(crisisResults, "m_CrisisCardResultBaseSprites", new Sprite[] { new Sprite { name = "Base0" }, new Sprite { name = "Base1" }, new Sprite { name = "Base2" } });
            // ConvertAll over a fresh int[6] only yields six new Sprites; the zeros are ignored.
            Set(crisisResults, "m_CrisisCardSprites", Array.ConvertAll(new int[6], n => new Sprite()));
            crisisResults.gameObject.SetActive(false);
            Set(ts, "m_CrisisCardResultPanel", crisisResults);
            Scenes.Button(upper, "TurnZeroButton", "TURN ZERO", ts.OnTurnZeroHelpPressed);

            // The flag of every country, by its display name; a click on a map score panel opens its region's scoring
            foreach (GameObject root in EngineHost.Roots())
            {
                // Score panels are wired on every root before the TempCountryManager check, so
                // roots without a manager still get clickable panels, inactive ones included.
                foreach (ScorePanel panel in root.GetComponentsInChildren<ScorePanel>(true))
                {
                    Click(panel.gameObject, panel.WasPressed);
                }
                TempCountryManager countries = root.GetComponent<TempCountryManager>();
                if (countries == null)
                {
                    continue;
                }
                // There is one flag per country index from 3 up: flags[0] is named for country 3.
                // With NUMCOUNTRIES equal to n, the last entry, flags[n - 4], is named for country
                // n - 1.
                TempCountryManager.CountryPrefab[] flags = new TempCountryManager.CountryPrefab[BaseLib.LC.NUMCOUNTRIES - 3];
                for (int i = 0; i < flags.Length; ++i)
                {
                    flags[i].name = Country.GetCountryDisplayName(i + 3);
                    flags[i].flag = new Sprite { name = flags[i].name };
                }
                // The new table replaces the manager's prefabs field, reached by name through Set.
                Set(countries, "prefabs", flags);
            }
        }

        /// <summary>
        /// The object is made inactive before the script is added. The slot at index is overwritten
        /// even when it already holds a popup.
        /// </summary>
        private static T Popup<T>(PopupManager manager, GameObject layer, EPopups index, string name) where T : Popup_Base
        {
            GameObject go = Scenes.Child(layer, name);
            go.SetActive(false);
            T popup = go.AddComponent<T>();
            manager.m_Popups[(int)index] = popup;
            return popup;
        }

        private static void Set(object target, string field, object value)
        {
            // GetField searches the runtime type's public and non-public instance fields. An
            // unknown name returns null, and the SetValue call then throws NullReferenceException.
            FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value);
        }

        // A button of the popup: a child named after the field, its click calling the handler
        private static void ActionButton(Component popup, string field, string label, UnityAction handler)
        {
            // The child name is the field minus its first two characters, so m_ActionButton_Roll
            // gives ActionButton_Roll. Every button starts hidden.
            GameObject button = Scenes.Button(popup.gameObject, field.Substring(2), label, handler);
            button.SetActive(false);
            Set(popup, field, button);
        }

        private static void Click(GameObject go, UnityAction handler)
        {
            // An existing Button is reused, and one is added only when the object has none, so
            // repeated calls stack listeners on the same button.
            Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            button.onClick.AddListener(handler);
        }

        // The six die faces, named Die1..Die6
        private static void Dice(Component popup, string field)
        {
            Sprite[] faces = new Sprite[6];
            for (int i = 0; i < faces.Length; ++i)
            {
                // Index i gets the name Die followed by i + 1, so faces[0] is Die1 and faces[5] is
                // Die6.
                faces[i] = new Sprite { name = "Die" + (i + 1) };
            }
            Set(popup, field, faces);
        }

        private static void Images(Component popup, params string[] fields)
        {
            foreach (string field in fields)
            {
                // Each image child starts inactive. A later Group naming the same field finds it
                // already set and moves this object rather than creating another.
                GameObject image = Scenes.Child(popup.gameObject, field.Substring(2), typeof(Image));
                image.SetActive(false);
                Set(popup, field, image);
            }
        }

        private static void Objects(Component popup, string field, int count, GameObject parent)
        {
            GameObject[] objects = new GameObject[count];
            for (int i = 0; i < count; ++i)
            {
                objects[i] = Scenes.Child(parent, field.Substring(2) + i);
            }
            Set(popup, field, objects);
        }

        // A group the popup shows or hides as one (a result, a preview side, a message's box): the child named after
        // its field, and the parts the code sets only while the group shows are moved under it (those not built yet are
        // built as the filler would: an object inactive, a text on its own child), so that what hides it hides them
        private static GameObject Group(Component popup, string field, params string[] parts)
        {
            // The group object itself is resolved through Part, so a value already in the field is
            // reused as the group.
            GameObject group = Part(popup, field);
            foreach (string part in parts)
            {
                // Passing false keeps the part's local position, rotation and scale instead of its
                // world ones.
                Part(popup, part).transform.SetParent(group.transform, false);
            }
            return group;
        }

        private static GameObject Part(Component popup, string field)
        {
            FieldInfo f = popup.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object value = f.GetValue(popup);
            // An already-set field is returned untouched. Otherwise, a GameObject field gets a new
            // inactive plain child, and any other field type gets an active child carrying that
            // component type, which is stored back into the field.
            if (value == null)
            {
                bool plain = (f.FieldType == typeof(GameObject));
                GameObject go = Scenes.Child(popup.gameObject, field.Substring(2), plain ? Type.EmptyTypes : new Type[] { f.FieldType });
                go.SetActive(!plain);
                value = plain ? (object)go : go.GetComponent(f.FieldType);
                f.SetValue(popup, value);
            }
            // Both kinds of field resolve to a GameObject: the object itself, or the stored
            // component's object.
            return (value as GameObject) ?? ((Component)value).gameObject;
        }

        // An array of the popup's entries (flags, rows, buttons): entry i is a child (of the popup, or of a group of it
        // when one is given) named field + i, its first GameObject part; its other parts are children of it named after their fields
        private static void Entries(Component popup, string field, int count, Action<int, GameObject> wire, GameObject parent = null)
        {
            FieldInfo f = popup.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The field must be an array type; its element type decides how each entry is built.
            Type type = f.FieldType.GetElementType();
            Array entries = Array.CreateInstance(type, count);
            for (int i = 0; i < count; ++i)
            {
                GameObject entry = Scenes.Child(parent ?? popup.gameObject, field.Substring(2) + i);
                // A Component element type is added to the entry object itself. Any other type,
                // such as a struct, is created with its default constructor and filled in below.
                object value = type.IsSubclassOf(typeof(Component)) ? (object)entry.AddComponent(type) : Activator.CreateInstance(type);
                if (!type.IsSubclassOf(typeof(Component)))
                {
                    // the entry itself is the struct's first field (a row's group, a button's base); other parts are its children
                    FieldInfo[] parts = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                    foreach (FieldInfo part in parts)
                    {
                        if (part.FieldType == typeof(GameObject))
                        {
                            part.SetValue(value, (part == parts[0]) ? entry : Scenes.Child(entry, PartName(part)));
                        }
                        else if (typeof(Component).IsAssignableFrom(part.FieldType))
                        {
                            part.SetValue(value, Scenes.Child(entry, PartName(part), part.FieldType).GetComponent(part.FieldType));
                        }
                    }
                }
                if (wire != null)
                {
                    // wire runs after the parts are set and before the value is stored. A struct
                    // entry lives boxed in value, so the parts written above are in the same box
                    // that SetValue puts into the array.
                    wire(i, entry);
                }
                entries.SetValue(value, i);
            }
            // The whole new array replaces whatever the field held before.
            f.SetValue(popup, entries);
        }

        private static string PartName(FieldInfo part)
        {
            // Only an m_ prefix is dropped: m_flag gives flag, while icon stays icon.
            return part.Name.StartsWith("m_") ? part.Name.Substring(2) : part.Name;
        }

        // The popup's open/close controller: IsOpen opens and closes it; each InTrans restarts the state, and
        // LateUpdate switches the popup off once the close has played
        private static void OpenCloseAnimator(Component popup)
        {
            Animator animator = popup.gameObject.AddComponent<Animator>();
            animator.AddState("Closed", 0.25f, null);
            animator.AddState("Open", 0.25f, null);
            animator.AddTransition("Closed", "IsOpen", true, "Open");
            animator.AddTransition("Open", "IsOpen", false, "Closed");
            animator.AddTransition("Open", "InTrans", true, "Open");
            animator.AddTransition("Closed", "InTrans", true, "Closed");
            // The popup type must declare an m_animator field, or Set fails on the lookup.
            Set(popup, "m_animator", animator);
        }
    }
}
