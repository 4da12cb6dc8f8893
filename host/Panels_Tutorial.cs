// The main menu's tutorial entry: starts the tutorial game (Tutorial.StartTutorialGame).
using UnityEngine;

namespace Host
{
    public static partial class Panels
    {
        static partial void WireTutorial(GameObject panel, ScreenManager.SceneNameRefs scene)
        {
            if (scene == ScreenManager.SceneNameRefs.MainMenu)
            {
                Scenes.Button(panel, "TutorialButton", "TUTORIAL", Tutorial.StartTutorialGame);
            }
        }
    }
}
