// The board's tutorial layer: the text, controls and battleground panels with their confirm buttons,
// the close-up panel for cards, the interface callouts (TutorialCallout type - CALLOUT_INTERFACE) and
// the country callout prefab with its hover targets (Tutorial.m_TutorialCalloutCountryArrowNames).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class BoardParts
    {
        // Interface callouts on the HUD (the tracks, the scoring summary); the others point at parts of the card close-up
        private static readonly string[] s_hudCallouts = { "MilOps", "VictoryPoints", "SpaceRace", null, null, null, null, null, null, "Scoring" };
        /// <summary>
        /// Builds the tutorial layer on a new uGui_Tutorial canvas root and stores every part in
        /// TwilightStruggle's fields. That means three hidden panels whose OK buttons all call the
        /// same tutorial confirm handler, two hidden side displays, the card close-up panel with
        /// its locator, and k_interfaceCallouts hidden callouts split by s_hudCallouts between a
        /// HUD group and the close-up panel. It then builds the country callout prefab and two
        /// map-marker prefabs through EngineHost.BuildAsset. It ends by calling BuildAudio, which
        /// is the only call to it within Build's chain.
        /// </summary>
        private const int k_interfaceCallouts = 26;

        static partial void BuildTutorial(GameObject twilightStruggle)
        {
            TwilightStruggle ts = twilightStruggle.GetComponent<TwilightStruggle>();
            GameObject layer = Scenes.Root("uGui_Tutorial", typeof(Canvas));

            // TutorialPanel returns the panel and hands back its OK button through out, so each
            // panel and its confirm-button field are set in one call.
            ts.m_TutorialPanelText = TutorialPanel(layer, "TutorialPanel_Text", ts, out ts.m_TutorialPanelText_ButtonConfirm);
            ts.m_TutorialPanelText_Label = Scenes.Child(ts.m_TutorialPanelText, "Label", typeof(Text)).GetComponent<Text>();
            ts.m_TutorialPanelControl = TutorialPanel(layer, "TutorialPanel_Controls", ts, out ts.m_TutorialPanelControl_ButtonConfirm);
            ts.m_TutorialPanelBattleground = TutorialPanel(layer, "TutorialPanel_Battleground", ts, out ts.m_TutorialPanelBattleground_ButtonConfirm);
            ts.m_Tutorial_Display_USSR = Scenes.Child(layer, "Tutorial_Display_USSR", typeof(Image));
            ts.m_Tutorial_Display_USA = Scenes.Child(layer, "Tutorial_Display_USA", typeof(Image));
            ts.m_Tutorial_Display_USSR.SetActive(false);
            ts.m_Tutorial_Display_USA.SetActive(false);

            ts.m_TutorialMagnifyCardPanel = Scenes.Child(layer, "TutorialMagnifyCardPanel");
            ts.m_TutorialMagnifyCardLocator = Scenes.Child(ts.m_TutorialMagnifyCardPanel, "MagnifyCardLocator", typeof(AnimationLocator)).GetComponent<AnimationLocator>();

            GameObject hudCallouts = Scenes.Child(layer, "TutorialCallouts");
            ts.m_TutorialInterfaceCallouts = new GameObject[k_interfaceCallouts];
            for (int i = 0; i < k_interfaceCallouts; ++i)
            {
                // Indexes past the end of s_hudCallouts and its null entries both give no HUD
                // name. Of the 26 callouts, only indexes 0, 1, 2 and 9 go to the HUD group; the
                // rest go under the close-up panel.
                string hudName = (i < s_hudCallouts.Length) ? s_hudCallouts[i] : null;
                GameObject parent = (hudName != null) ? hudCallouts : ts.m_TutorialMagnifyCardPanel;
                // Names pad the index to two digits and append the HUD name when there is one, so
                // index 0 gives Callout00_MilOps and index 4 gives Callout04.
                GameObject callout = Scenes.Child(parent, "Callout" + i.ToString("00") + (hudName != null ? "_" + hudName : string.Empty), typeof(Image));
                callout.SetActive(false);
                ts.m_TutorialInterfaceCallouts[i] = callout;
            }

            // BuildAsset is given the factory method itself, not a finished object; the prefab
            // comes back from that call.
            ts.m_TutorialCalloutCountryPrefab = EngineHost.BuildAsset(CountryCalloutPrefab);

            // the markers that fly to a country (influence, coup and realignment targets); the steps wait for their arrival
            GameBoard.Set(ts, "m_AnimateInfluenceMarkerPrefab", EngineHost.BuildAsset(() => MapMarkerPrefab("AnimateInfluenceMarker", typeof(GenericInfluence))));
            GameBoard.Set(ts, "m_AnimateTargetCountryPrefab", EngineHost.BuildAsset(() => MapMarkerPrefab("AnimateTargetCountry", typeof(MarkerTargetCountry))));

            // the board's music and ambience
            BuildAudio(twilightStruggle);
        }

        private static GameObject TutorialPanel(GameObject parent, string name, TwilightStruggle ts, out GameObject buttonConfirm)
        {
            GameObject panel = Scenes.Child(parent, name, typeof(Image));
            buttonConfirm = Scenes.Button(panel, "ButtonConfirm", "OK", ts.OnActionConfirmButtonTutorialPressed);
            panel.SetActive(false);
            return panel;
        }

        private static GameObject MapMarkerPrefab(string name, System.Type script)
        {
            // AnimateObject is added to whatever Filler.Prefab returns for the given name and
            // script.
            GameObject prefab = Filler.Prefab(name, script);
            prefab.AddComponent<AnimateObject>();
            return prefab;
        }

        private static GameObject CountryCalloutPrefab()
        {
            GameObject prefab = new GameObject("TutorialCalloutCountry", typeof(RectTransform));
            // Each arrow name becomes an inactive Image child of the prefab, so a repeated name
            // gives two children sharing that name.
            foreach (string arrow in Tutorial.m_TutorialCalloutCountryArrowNames)
            {
                Scenes.Child(prefab, arrow, typeof(Image)).SetActive(false);
            }
            return prefab;
        }
    }
}
