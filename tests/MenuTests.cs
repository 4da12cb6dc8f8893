/*
 * Drives the front-end menus through a scripted game host and checks the outcome by dumping parts
 * of the scene hierarchy as text, reading Unity objects and PlayerPrefs, and searching the text
 * log that the host writes. Each test starts a host with a StringWriter as its log, sends click,
 * type and frames commands addressed by scene path, and asserts on substrings of the dump. Those
 * substrings rely on the dump's exact layout: a name line, then child lines indented four spaces.
 * Two tests change shared state, a static ownership flag and a catalogue file on disk, and restore
 * it in a finally block. The analytics test reads a private queue by reflection.
 */
using System.IO;
using RentaBex.CrossPromo.Plugin.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Starts a host, clicks the named main-menu button and runs two frames before handing the
        /// host back, so each test begins with that screen open.
        /// </summary>
        private static Host.GameHost Open(StringWriter log, string button)
        {
            Host.GameHost host = TestHost.Start(log);
            host.Execute("click /FrontEnd/MainMenu/" + button);
            host.Execute("frames 2");
            return host;
        }

        // options, volumes, resolution change kept through the countdown, achievements
        [Fact]
        public void SettingsChangeOptionsAndKeepResolution()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = Open(log, "SettingsButton");

            // Each option is changed by opening its popup and then clicking a choice inside it, so
            // the popup path only exists after the first click.
            host.Execute("click /FrontEnd/Settings/AnnouncementsButton");
            host.Execute("click /FrontEnd/Settings/AnnouncementsPopup/Auto");
            host.Execute("click /FrontEnd/Settings/AnimationSpeedButton");
            host.Execute("click /FrontEnd/Settings/AnimationSpeedPopup/Fast");
            // Collector's art is locked (the Steam stand-in owns nothing): the click is refused
            host.Execute("click /FrontEnd/Settings/CardTypeButton");
            host.Execute("click /FrontEnd/Settings/CardTypePopup/Collectors");
            // The type command sets the slider value directly; the same value, 0.25, is later
            // expected both in PlayerPrefs and in the slider's dump line.
            host.Execute("type /FrontEnd/Settings/MusicVolume 0.25");
            string dump = host.Dump("/FrontEnd/Settings");
            // The newline and four spaces in the expected text tie the button's name to its own
            // Text child, so a match from another button's label does not count.
            Assert.Contains("AnnouncementsButton\n    Text \"Announcements - Auto\"", dump);
            Assert.Contains("AnimationSpeedButton\n    Text \"Animation Speed - Fast\"", dump);
            // A disabled toggle is dumped with "[ ]" for off plus "(disabled)", and the card type
            // caption stays on Classic because the click was refused.
            Assert.Contains("Collectors [ ] (disabled)", dump);
            Assert.Contains("CardTypeButton\n    Text \"Card Type - Classic\"", dump);

            // The current size asks nothing; another one is confirmed, then kept
            host.Execute("click /FrontEnd/Settings/ResolutionButton");
            host.Execute("click /FrontEnd/Settings/ResolutionListPopup/List/Content/1920x1080");
            // Choosing the size already in use opens no confirmation popup.
            Assert.Null(GameObject.Find("/FrontEnd/Settings/ConfirmResolutionPopup"));
            host.Execute("click /FrontEnd/Settings/ResolutionListPopup/List/Content/1366x768");
            // A different size opens the confirmation popup, which names the requested size.
            Assert.Contains("Text \"Change resolution to 1366x768\"", host.Dump("/FrontEnd/Settings/ConfirmResolutionPopup"));
            host.Execute("click /FrontEnd/Settings/ConfirmResolutionPopup/OkButton");
            host.Execute("frames 60");
            // Sixty frames after confirming, the countdown popup shows 13, so the count has
            // started but still has time left; the next test lets it run out.
            Assert.Contains("Count \"13\"", host.Dump("/FrontEnd/Settings/CountdownResolutionPopup"));
            host.Execute("click /FrontEnd/Settings/CountdownResolutionPopup/KeepButton");
            Assert.Contains("ResolutionButton\n    Text \"Resolution 1366x768\"", host.Dump("/FrontEnd/Settings"));
            // Keeping the new size closes the resolution list along with the countdown popup.
            Assert.Null(GameObject.Find("/FrontEnd/Settings/ResolutionListPopup"));

            // The checks below run after leaving Settings, since leaving is the point where stored
            // values and setting events are expected.
            host.Execute("click /FrontEnd/Settings/BackButton");
            Assert.Equal((int)EAnnouncementType.AUTOMATIC, PlayerPrefs.GetInt("Option_Announcements", -1));
            // Fast is stored as the integer 2 under this key, while announcements are stored as
            // the integer value of the enum member.
            Assert.Equal(2, PlayerPrefs.GetInt("Option_AnimSpeeds", -1));
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume", -1.0f));
            Assert.Contains("setting=resolution", log.ToString());
            Assert.Contains("setting=anim_speed time_session", log.ToString());

            // Back in, the stored values show; then the achievements screen
            host.Execute("click /FrontEnd/MainMenu/SettingsButton");
            dump = host.Dump("/FrontEnd/Settings");
            Assert.Contains("Text \"Announcements - Auto\"", dump);
            // A slider is dumped as its name followed by "=" and its value.
            Assert.Contains("MusicVolume =0.25", dump);
            host.Execute("click /FrontEnd/Settings/AchievementsButton");
            Assert.NotNull(GameObject.Find("/FrontEnd/Achievements"));
            // Opening achievements replaces the settings screen rather than stacking on top of it.
            Assert.Null(GameObject.Find("/FrontEnd/Settings"));
        }

        // with no answer the countdown puts the old size back and closes the list
        [Fact]
        public void ResolutionRevertsWhenCountdownEnds()
        {
            Host.GameHost host = Open(new StringWriter(), "SettingsButton");

            host.Execute("click /FrontEnd/Settings/ResolutionButton");
            host.Execute("click /FrontEnd/Settings/ResolutionListPopup/List/Content/1280x720");
            host.Execute("click /FrontEnd/Settings/ConfirmResolutionPopup/OkButton");
            // The new width applies as soon as OK is pressed, before the countdown has finished.
            Assert.Equal(1280, Screen.width);
            // 470 frames is enough for the countdown to run out with no answer; 60 frames in the
            // previous test was not.
            host.Execute("frames 470");
            // The width goes back to the 1920 in use before the change, and both popups and the
            // list close.
            Assert.Equal(1920, Screen.width);
            Assert.Null(GameObject.Find("/FrontEnd/Settings/CountdownResolutionPopup"));
            Assert.Null(GameObject.Find("/FrontEnd/Settings/ResolutionListPopup"));
            Assert.Contains("Text \"Resolution 1920x1080\"", host.Dump("/FrontEnd/Settings/ResolutionButton"));
        }

        // switching to windowed reports old value False and new value True
        [Fact]
        public void WindowedModeReportsOldThenNewValue()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = Open(log, "SettingsButton");

            host.Execute("click /FrontEnd/Settings/WindowedToggle");
            // A single click on the toggle leaves full-screen mode at once.
            Assert.False(Screen.fullScreen);
            Assert.Contains("setting=windowed_mode time_session", log.ToString());
            // The logged event puts value_new before value_old: True is the windowed state after
            // the click, False the one before.
            Assert.Matches("setting=windowed_mode .*value_new=True value_old=False", log.ToString());
        }

        // the credits scroll down and start again from the top on the next visit
        [Fact]
        public void CreditsScrollAndRestart()
        {
            Host.GameHost host = Open(new StringWriter(), "CreditsButton");

            Assert.Contains("Line \"Thank you for playing\"", host.Dump("/FrontEnd/Credits"));
            // The ScrollRect reference is kept so the same component can be read again after the
            // screen is left and reopened.
            ScrollRect scroll = GameObject.Find("/FrontEnd/Credits/CreditsScroll").GetComponent<ScrollRect>();
            host.Execute("frames 300");
            // ScrollRect's normalized vertical position is 1 at the top, so after 300 frames the
            // credits have moved a short way down, into the 0.8 to 0.9 range.
            Assert.InRange(scroll.verticalNormalizedPosition, 0.8f, 0.9f);
            host.Execute("click /FrontEnd/Credits/BackButton");
            host.Execute("click /FrontEnd/MainMenu/CreditsButton");
            // Reopening the credits puts the scroll back at exactly 1, the top.
            Assert.Equal(1.0f, scroll.verticalNormalizedPosition);
        }

        // one chapter at a time; switching the shown chapter's tab off keeps it
        [Fact]
        public void RulebookShowsChosenChapter()
        {
            Host.GameHost host = Open(new StringWriter(), "RulebookButton");

            // The rulebook opens on the Overview chapter.
            Assert.Contains("Chapter_Overview\n    Text \"1. Overview\"", host.Dump("/FrontEnd/Rulebook"));
            host.Execute("click /FrontEnd/Rulebook/Chapters/Operations");
            string dump = host.Dump("/FrontEnd/Rulebook");
            Assert.Contains("Chapter_Operations\n    Text \"4. Operations\"", dump);
            // Showing Operations removes the Overview chapter from the hierarchy entirely, not
            // just hides it.
            Assert.DoesNotContain("Chapter_Overview", dump);
            // A second click on the tab of the chapter already shown turns the tab off, yet its
            // chapter stays on screen, so the page is never left empty.
            host.Execute("click /FrontEnd/Rulebook/Chapters/Operations");
            dump = host.Dump("/FrontEnd/Rulebook");
            Assert.Contains("Operations [ ]", dump);
            Assert.Contains("Chapter_Operations", dump);
        }

        // filter, enlarge, history, display mode; no period chosen keeps the list
        [Fact]
        public void CardGalleryFiltersAndEnlarges()
        {
            Host.GameHost host = Open(new StringWriter(), "CardGalleryButton");
            // Forty frames give the gallery time to fill the card list before it is dumped.
            host.Execute("frames 40");

            string dump = host.Dump("/FrontEnd/CardGallery/CardList");
            // The dump is passed as the failure message so a mismatch prints the whole list.
            Assert.True(dump.Contains("C_007(Clone)"), dump);
            Assert.Contains("C_011(Clone)", dump);
            host.Execute("click /FrontEnd/CardGallery/Factions/USA");
            host.Execute("frames 5");
            // Card1 is a fixed slot path in the list and holds whichever card the USA filter
            // placed there, so this step depends on the filter's order.
            host.Execute("click /FrontEnd/CardGallery/CardList/Card1");
            host.Execute("frames 1");
            dump = host.Dump("/FrontEnd/CardGallery");
            Assert.Contains("C_004(Clone)", dump);
            // The enlarged card is an instantiated copy of a list entry, hence the doubled
            // "(Clone)" suffix; Full is its display mode.
            Assert.Contains("CardLocator\n    C_019(Clone)(Clone)\n      Full", dump);
            host.Execute("click /FrontEnd/CardGallery/DisplayButton");
            // The display button switches the enlarged card from Full to Half.
            Assert.Contains("C_019(Clone)(Clone)\n    Half", host.Dump("/FrontEnd/CardGallery/CardLocator"));
            host.Execute("click /FrontEnd/CardGallery/History");
            dump = host.Dump("/FrontEnd/CardGallery");
            Assert.Contains("HistoryPopup\n    Title \"Truman Doctrine\"", dump);
            // Opening the history popup removes the enlarged card; the second click on History
            // closes the popup again.
            Assert.DoesNotContain("C_019(Clone)(Clone)", dump);
            host.Execute("click /FrontEnd/CardGallery/History");

            // No period on: the list stays as it was
            host.Execute("click /FrontEnd/CardGallery/Periods/EarlyWar");
            host.Execute("frames 5");
            dump = host.Dump("/FrontEnd/CardGallery");
            // Switching the only chosen period off leaves no period on, and the list keeps the
            // card it already showed instead of clearing.
            Assert.Contains("EarlyWar [ ]", dump);
            Assert.Contains("C_019(Clone)", dump);

            host.Execute("click /FrontEnd/CardGallery/CardSets/TurnZero");
            host.Execute("frames 40");
            dump = host.Dump("/FrontEnd/CardGallery");
            Assert.Contains("Caption \"TURN ZERO CARDS\"", dump);
            // The card set tab swaps the caption and loads that set's cards after forty frames.
            Assert.Contains("C_CC01(Clone)", dump);
            Assert.Contains("C_CC05(Clone)", dump);
            // No History control is dumped for this set.
            Assert.DoesNotContain("History [", dump);
        }

        // the package's contents listed locked, bought only in Steam's client; rewards stay locked
        [Fact]
        public void StoreListsLockedContent()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = Open(log, "StoreButton");

            string dump = host.Dump("/FrontEnd/Store");
            Assert.Contains("Title \"Turn Zero & Promo Cards\"", dump);
            Assert.Contains("ContentName \"Turn Zero Scenario\"", dump);
            Assert.Contains("ContentName \"Collector's Edition Card Art\"", dump);
            // Without ownership no entry has an owned icon, and the purchase button is disabled
            // with text pointing to Steam's client.
            Assert.DoesNotContain("OwnedIcon", dump);
            // Nothing unlocked: no "Content Unlocked"
            Assert.Contains("Steam [ ] (disabled)\n        Text \"Purchase in Steam Client\"", dump);
            Assert.DoesNotContain("Content Unlocked", dump);

            UI_InAppPurchaseMenu store = GameObject.Find("/FrontEnd/Store").GetComponent<UI_InAppPurchaseMenu>();
            // The menu's handlers are called directly because their buttons are disabled; they
            // must log the refusal and change no ownership.
            store.OnPurchaseButtonPressed();
            store.OnRestorePurchasesPressed();
            host.Execute("frames 2");
            Assert.Contains("twilight.turnzeroandpromos can only be bought in the store's client", log.ToString());
            InAppPurchaseWrapper iap = GameObject.Find("/InAppPurchase Manager").GetComponent<InAppPurchaseWrapper>();
            // With nothing owned the available scenario flags are 0x7, and owning everything adds
            // one more bit, giving 0xF in the next test.
            Assert.Equal(0x7u, iap.GetAvailableScenarioFlags());
            Assert.Contains("Steam [ ] (disabled)", host.Dump("/FrontEnd/Store"));

            host.Execute("click /FrontEnd/Store/RewardsTab");
            dump = host.Dump("/FrontEnd/Store");
            Assert.Contains("Title \"Kickstarter Rewards\"", dump);
            Assert.Contains("your reward content is associated", dump);
            // The rewards tab shows only an explanation text, with no contents list and no bottom
            // bar.
            Assert.DoesNotContain("Contents", dump);
            Assert.DoesNotContain("Bottom", dump);
            Assert.False(iap.IsUnlockedPackage("reward"));

            host.Execute("click /FrontEnd/Store/BackButton");
            // Leaving the store logs that no purchase happened.
            Assert.Contains("did_purchase=False", log.ToString());
        }

        // with the DLC owned (test-only switch) the package shows as owned and collector's art opens
        [Fact]
        public void OwnedPackageShowsOwned()
        {
            // The flag is static and shared by every test, so it is cleared in finally even when
            // an assertion fails; xUnit runs the tests of one class one after another, so no other
            // test here sees it set.
            Steamworks.SteamApps.s_OwnsAllDlc = true;
            try
            {
                Host.GameHost host = Open(new StringWriter(), "StoreButton");
                // Two extra frames let the store pick up ownership before it is dumped.
                host.Execute("frames 2");

                string dump = host.Dump("/FrontEnd/Store");
                Assert.Contains("Owned\n        Text \"Owned\"", dump);
                Assert.Contains("OwnedIcon", dump);
                Assert.DoesNotContain("Purchase in Steam Client", dump);
                InAppPurchaseWrapper iap = GameObject.Find("/InAppPurchase Manager").GetComponent<InAppPurchaseWrapper>();
                Assert.Equal(0xFu, iap.GetAvailableScenarioFlags());

                host.Execute("click /FrontEnd/Store/BackButton");
                host.Execute("click /FrontEnd/MainMenu/SettingsButton");
                host.Execute("click /FrontEnd/Settings/CardTypeButton");
                host.Execute("click /FrontEnd/Settings/CardTypePopup/Collectors");
                // With the package owned, the collector's choice that the settings test saw
                // refused is now accepted.
                Assert.Contains("Text \"Card Type - Collector's\"", host.Dump("/FrontEnd/Settings/CardTypeButton"));
            }
            finally
            {
                Steamworks.SteamApps.s_OwnsAllDlc = false;
            }
        }

        // more games with a filter, a game's details and back; interstitial skip after its countdown;
        // banner and its details
        [Fact]
        public void CrossPromoPopups()
        {
            StringWriter log = new StringWriter();
            // This test starts the host directly because it stays on the main menu, where the
            // cross-promotion popups are opened.
            Host.GameHost host = TestHost.Start(log);

            host.Execute("click /FrontEnd/MainMenu/MoreGames");
            string dump = host.Dump("/FrontEnd/MainMenu/CrossPromo/MoreGamesPopup");
            Assert.Contains("Name \"Canal Builders\"", dump);
            Assert.Contains("Name \"Paper Gardens\"", dump);
            // The Gamer tab filters the list after one frame, replacing the games shown before.
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/MoreGamesPopup/Tabs/Gamer");
            host.Execute("frames 1");
            dump = host.Dump("/FrontEnd/MainMenu/CrossPromo/MoreGamesPopup");
            Assert.Contains("Name \"Quiet Orbit\"", dump);
            Assert.DoesNotContain("Canal Builders", dump);
            // The [0] index selects the first of several tiles that share the same cloned name.
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/MoreGamesPopup/Content/Tile(Clone)[0]");
            Assert.Contains("Name \"Lantern Fleet\"", host.Dump("/FrontEnd/MainMenu/CrossPromo/GameDetailsPopup"));
            // The details popup replaces the more-games popup, and its Back button brings the
            // more-games popup back, which is why the next step can close it.
            Assert.Null(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/MoreGamesPopup"));
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/GameDetailsPopup/BackButton");
            // reopened while the background fades out, the popup keeps its background
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/MoreGamesPopup/CloseButton");
            // Reopening right after closing, while the shared background is still fading out, must
            // keep that background instead of letting the fade remove it.
            host.Execute("click /FrontEnd/MainMenu/MoreGames");
            host.Execute("frames 10");
            Assert.NotNull(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/Background"));
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/MoreGamesPopup/CloseButton");
            host.Execute("frames 10");
            // Ten frames after the final close both the popup and the background are gone.
            Assert.Null(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/MoreGamesPopup"));
            Assert.Null(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/Background"));
            Assert.Contains("screen_current=cross_promo", log.ToString());
            Assert.Contains("screen_previous_nav_action=CrossPromo_Back", log.ToString());

            // The skip button stays locked for its countdown
            host.Execute("click /FrontEnd/MainMenu/PromoInterstitial");
            host.Execute("frames 2");
            // After two frames the skip button is disabled, with an empty Text and a label that
            // counts down from 3.
            Assert.Contains("SkipButton (disabled)\n    Text \"\"\n    Label \"Close (3)\"", host.Dump("/FrontEnd/MainMenu/CrossPromo/InterstitialPopup"));
            host.Execute("frames 60");
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/InterstitialPopup/SkipButton");
            // Sixty frames in, the skip button still refuses the click; after thirty more it
            // closes the interstitial.
            Assert.NotNull(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/InterstitialPopup"));
            host.Execute("frames 30");
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/InterstitialPopup/SkipButton");
            Assert.Null(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/InterstitialPopup"));
            Assert.Contains("ad_type=interstitial", log.ToString());

            host.Execute("click /FrontEnd/MainMenu/PromoBanner");
            host.Execute("frames 2");
            // Clicking the banner image opens the details of the game it promotes.
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/Banner/Image");
            Assert.Contains("Name \"Canal Builders\"", host.Dump("/FrontEnd/MainMenu/CrossPromo/GameDetailsPopup"));
            host.Execute("click /FrontEnd/MainMenu/CrossPromo/GameDetailsPopup/CloseButton");
            host.Execute("click /FrontEnd/MainMenu/PromoBanner");
            // A second click on PromoBanner removes the banner.
            Assert.Null(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/Banner/Image"));
            Assert.Contains("ad_type=banner", log.ToString());
        }

        // with the ad service unreachable the more-games popup closes and a message says so
        [Fact]
        public void MoreGamesWithoutServiceShowsMessage()
        {
            // The catalogue file next to the test binaries is moved aside so the service has no
            // product list, and it is moved back in finally so later tests find it again.
            string catalogue = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "crosspromo_products.json");
            File.Move(catalogue, catalogue + ".away");
            try
            {
                StringWriter log = new StringWriter();
                Host.GameHost host = TestHost.Start(log);
                host.Execute("click /FrontEnd/MainMenu/MoreGames");
                // No more-games popup opens; a message popup takes its place and closes on OK.
                Assert.Null(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/MoreGamesPopup"));
                Assert.Contains("Message \"Unable to show more Games", host.Dump("/FrontEnd/MainMenu/CrossPromo/MessagePopup"));
                host.Execute("click /FrontEnd/MainMenu/CrossPromo/MessagePopup/OkButton");
                Assert.Null(GameObject.Find("/FrontEnd/MainMenu/CrossPromo/MessagePopup"));
                // a banner that could not load reports no display time
                host.Execute("click /FrontEnd/MainMenu/PromoBanner");
                host.Execute("frames 5");
                Assert.Contains("ad_type=banner", log.ToString());
                // The spaces around the expected text keep it from matching a longer number such
                // as time_sec=05.
                Assert.Contains(" time_sec=0 ", log.ToString());
            }
            finally
            {
                File.Move(catalogue + ".away", catalogue);
            }
        }

        // screen, setting and shop events wait in the analytics queue while there is no network
        [Fact]
        public void AnalyticsEventsWaitWhileOffline()
        {
            StringWriter log = new StringWriter();
            Host.GameHost host = TestHost.Start(log);
            // The count before any action is taken as a baseline, since starting the host may
            // already have queued events.
            int before = EventQueue(AmplitudeWrapper.Instance).Count;

            host.Execute("click /FrontEnd/MainMenu/SettingsButton");
            host.Execute("click /FrontEnd/Settings/ShowHelpToggle");
            host.Execute("click /FrontEnd/Settings/BackButton");
            host.Execute("click /FrontEnd/MainMenu/StoreButton");
            host.Execute("click /FrontEnd/Store/BackButton");
            // Thirty frames give the queue a chance to send; with no network the events must stay
            // queued.
            host.Execute("frames 30");

            // screens: Settings, MainMenu, Store, MainMenu; show_help; shop start and stop
            string text = log.ToString();
            Assert.Contains("setting=show_help", text);
            Assert.Contains("metric_name=shop_start", text);
            // At least seven new events: four screen views (Settings, MainMenu, Store, MainMenu),
            // one show_help setting, and shop start and stop.
            Assert.True(EventQueue(AmplitudeWrapper.Instance).Count >= before + 7);
            // user properties go out escaped for the URL as the events do
            foreach (string url in EventQueue(AmplitudeWrapper.Instance))
            {
                // Every queued entry is a URL, and a raw double quote in any of them means a value
                // was left unescaped.
                Assert.DoesNotContain("\"", url);
            }
            // No send may succeed while offline.
            Assert.DoesNotContain("Amplitude send OK", text);
        }

        /// <summary>
        /// Reads the wrapper's private m_eventQueue field by reflection, so renaming that field or
        /// changing its type breaks this helper with a null or a cast error.
        /// </summary>
        private static System.Collections.Generic.Queue<string> EventQueue(AmplitudeWrapper wrapper)
        {
            return (System.Collections.Generic.Queue<string>)typeof(AmplitudeWrapper).GetField("m_eventQueue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(wrapper);
        }
    }
}
