/*
 * Boots a game host for each test and checks the front end: the main menu after startup, quitting,
 * ScreenManager's panel stack, MenuManager's menu switch and ScreenTransitions' scene loads. Each
 * test starts its own host through TestHost.Start. It then drives the host with typed commands
 * such as click and frames, or calls the managers directly. It reads results back through
 * GameObject.Find and the host's Dump text.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FrontEndTests
    {
        // boot (FirstStartup, ThirdPartyInit, logo, LoadLevelSplashScreen) ends on the main menu
        [Fact]
        public void StartShowsMainMenuWithVersion()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = TestHost.Start(log);

            Assert.Contains("Initialized", log.ToString());
            string dump = host.Dump("/FrontEnd");
            // The leading spaces and the trailing newline make the match a whole entry, so a
            // longer name that only starts with MainMenu does not satisfy it.
            Assert.Contains("  MainMenu\n", dump);
            Assert.Contains("Version \"v1.1.3\"", dump);
            Assert.Null(GameObject.Find("/LogoSplash"));
        }

        // the main menu's quit button ends the program
        [Fact]
        public void QuitFromMainMenu()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());

            Assert.False(EngineHost.QuitRequested);
            Assert.False(host.Execute("click /FrontEnd/MainMenu/QuitButton"));
            Assert.True(EngineHost.QuitRequested);
        }

        // panels pushed, popped and replaced by ScreenManager
        [Fact]
        public void ScreenManagerNavigatesPanels()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());

            host.Execute("click /FrontEnd/MainMenu/OfflineCreateGameButton");
            host.Execute("click /FrontEnd/OfflineCreateGame/AvatarSelectButton");
            // Two frames run before the checks, so the switch to AvatarSelect is not expected to
            // finish within the click itself.
            host.Execute("frames 2");
            Assert.NotNull(GameObject.Find("/FrontEnd/AvatarSelect"));
            Assert.Null(GameObject.Find("/FrontEnd/OfflineCreateGame"));
            Assert.Null(GameObject.Find("/FrontEnd/MainMenu"));

            // No frames run after the back clicks, so each pop must restore the previous panel at
            // once.
            host.Execute("click /FrontEnd/AvatarSelect/BackButton");
            Assert.NotNull(GameObject.Find("/FrontEnd/OfflineCreateGame"));
            host.Execute("click /FrontEnd/OfflineCreateGame/BackButton");
            Assert.NotNull(GameObject.Find("/FrontEnd/MainMenu"));

            ScreenManager.instance.GoToScene(ScreenManager.SceneNameRefs.Credits, "Test");
            Assert.NotNull(GameObject.Find("/FrontEnd/Credits"));
            Assert.Null(GameObject.Find("/FrontEnd/MainMenu"));
            // Nothing under the replaced stack to go back to
            ScreenManager.instance.PopScene("Test");
            Assert.NotNull(GameObject.Find("/FrontEnd/Credits"));
        }

        // MenuManager opens one animated menu and closes the other
        [Fact]
        public void MenuManagerSwitchesMenus()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());

            MenuManager manager = GameObject.Find("/FrontEnd/Menus").GetComponent<MenuManager>();
            Menu first = GameObject.Find("/FrontEnd/Menus/MenuA").GetComponent<Menu>();
            Menu second = GameObject.Find("/FrontEnd/Menus/MenuB").GetComponent<Menu>();
            Assert.True(first.IsOpen);

            manager.ShowMenu(second);
            // Three frames give the animated switch time to finish before the open state and both
            // CanvasGroup interactable flags are read.
            host.Frames(3);
            Assert.False(first.IsOpen);
            Assert.True(second.GetComponent<CanvasGroup>().interactable);
            Assert.False(first.GetComponent<CanvasGroup>().interactable);
        }

        // ScreenTransitions loads its named scenes
        [Fact]
        public void ScreenTransitionsLoadNamedScenes()
        {
            Host.GameHost host = TestHost.Start(new StringWriter());

            ScreenTransitions.m_ScreenTransitionObject.GoToLoginScreen();
            host.Frames(1);
            Assert.NotNull(GameObject.Find("/LoginScreen/Login").GetComponent<UI_Login>());
            // One frame after the load, the login scene has replaced FrontEnd; the main menu load
            // that follows leaves LoginScreen in place, as the later asserts check.
            Assert.Null(GameObject.Find("/FrontEnd"));

            ScreenTransitions.m_ScreenTransitionObject.GoToMainMenuScreen();
            host.Frames(1);
            Assert.NotNull(GameObject.Find("/MainMenuScreen/MainMenu"));
            Assert.NotNull(GameObject.Find("/LoginScreen"));
        }
    }
}
