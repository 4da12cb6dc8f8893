/*
 * Passes the end of the logo animation on to m_loadLevelSplashScreen, whose TriggerSceneActivation
 * starts the next scene.
 */
using UnityEngine;

public class LogoSplashScreen : MonoBehaviour 
{
    public LoadLevelSplashScreen m_loadLevelSplashScreen;

    public void UnityEditorSetAnimationComplete()
    {
    }

    public void SetAnimationComplete()
    {
        m_loadLevelSplashScreen.TriggerSceneActivation();
    }

}
