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
            GameObject ts = Scenes.Root("TwilightStruggle", typeof(TwilightStruggle), typeof(PopupManager), typeof(TwilightCardManager));
            TwilightStruggle twilightStruggle = ts.GetComponent<TwilightStruggle>();
            twilightStruggle.m_CardManager = ts.GetComponent<TwilightCardManager>();
            twilightStruggle.m_Popup_ProfileView = Scenes.Child(ts, "Popup_ProfileView");
            twilightStruggle.m_Popup_ProfileView.SetActive(false);

            GameObject music = Scenes.Root("Music", typeof(MusicHandler_Twilight));
            MusicHandler_Twilight musicHandler = music.GetComponent<MusicHandler_Twilight>();
            musicHandler.m_audio = new AudioSource[6];
            for (int i = 0; i < musicHandler.m_audio.Length; ++i)
            {
                musicHandler.m_audio[i] = Scenes.Child(music, "Audio" + i, typeof(AudioSource)).GetComponent<AudioSource>();
            }
            musicHandler.m_defconBlocks = new MusicHandler_Twilight.DefconMusicBlock[1];

            Scenes.Root("Help", typeof(Help_Popups));
            Scenes.Root("Hotseat", typeof(HotseatOverlay));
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
                    Scenes.Child(parent, parts[parts.Length - 1], typeof(Country));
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

            BoardParts.Build(ts);
            Scenes.Finish();
        }
    }
}
