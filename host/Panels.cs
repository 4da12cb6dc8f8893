// Per-screen wiring of the front-end panels: what each screen's part of the scene file holds beyond
// what Filler gives (buttons wired to the screen's handlers, named children the scripts find).
// Each group of screens has its own file.
using UnityEngine;

namespace Host
{
    public static partial class Panels
    {
        public static void Wire(GameObject panel, ScreenManager.SceneNameRefs scene)
        {
            WireOffline(panel, scene);
            WireMenus(panel, scene);
            WireOnline(panel, scene);
            WireTutorial(panel, scene);
        }

        static partial void WireOffline(GameObject panel, ScreenManager.SceneNameRefs scene);
        static partial void WireMenus(GameObject panel, ScreenManager.SceneNameRefs scene);
        static partial void WireOnline(GameObject panel, ScreenManager.SceneNameRefs scene);
        static partial void WireTutorial(GameObject panel, ScreenManager.SceneNameRefs scene);
    }
}
