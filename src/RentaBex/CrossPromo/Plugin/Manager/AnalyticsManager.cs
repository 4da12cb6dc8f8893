using UnityEngine;

using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using TorsaNix.Foundation;
using TorsaNix.Foundation.Extensions;
using TorsaNix.RestApi;

using RentaBex.Common.Plugin.Utils;
using RentaBex.CrossPromo.Plugin.Assets;
using RentaBex.CrossPromo.Plugin.Domain;

namespace RentaBex.CrossPromo.Plugin.Manager
{
    public class AnalyticsManager : MonoBehaviour
    {
        public enum Environments
        {
            dev,
            test,
            prod
        };

        public enum FirstParties
        {
            Steam,
            AppStore,
            GooglePlay,
            Nordadex
        };

        private enum Headers
        {
            playfab_id,
            first_party,
            environment,
            time_session,
            time_session_gameplay,
            is_trial,
            screen_resolution,
            device_id,
            user_id,
            client_local_time,
            connection_type,
            unity_sdk_version,
            event_type
        };

        private static AnalyticsManager _instance = default(AnalyticsManager);
        public static AnalyticsManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<AnalyticsManager>();
                    if (_instance == null)
                    {
                        var go = new GameObject();
                        go.name = _debugModuleName;
                        _instance = go.AddComponent<AnalyticsManager>();
                    }
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        private const string _debugModuleName = "AnalyticsManager";

        private Dictionary<string, object> _headersDic = new Dictionary<string, object>();

        public event System.Action<AnalyticsItem> AnalyticsEvent = delegate (AnalyticsItem item)
        {
            AmplitudeWrapper.Instance.logEvent(item.MetricName, item.Headers);
        };

        private float _elapsedTime = float.MinValue;

        private string _screen = "not_applicable";
        private uint _screenCount = 1;

        private string _context;
        private uint _screenCountContext = 1;

        public string Context
        {
            get
            {
                return _context;
            }

            set
            {
                _context = value;
                _screenCountContext = 1;
            }
        }

        private float m_ltd = 0.0f;
        private float m_ltdGameplay = 0.0f;
        private float m_sessionGameplay = 0.0f;

        private bool m_bInGameScreen;

        void Awake()
        {
            // Don't want to destroy this object across scene changes.
            DontDestroyOnLoad(gameObject);
            // setup the device_id for amplitude
            string deviceId = PlayerPrefs.GetString("Amplitude_DeviceID", string.Empty);
            if (deviceId == string.Empty)
            {
                var rand = new System.Random();
                deviceId = "PD_TwilightStruggle_FirstBoot_" + rand.Next().ToString() + "_" + DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("Amplitude_DeviceID", deviceId);
            }

            // set generic headers
            this._headersDic[GetHeaderName(Headers.device_id)] = deviceId;

            // set device_id to use in amplitude
            AmplitudeWrapper.Instance.SetDeviceID(deviceId);

            RuntimePlatform platform = Application.platform;
#if GALTERIX_DEBUG_ANALYTICS
            SetEnvironnement( platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor ? Environments.dev : Environments.test );
#else
            SetEnvironnement(Environments.prod);
#endif

            if (platform == RuntimePlatform.IPhonePlayer)
                SetFirstParty(FirstParties.AppStore);
            else if (platform == RuntimePlatform.Android)
                SetFirstParty(FirstParties.GooglePlay);
            else
                SetFirstParty(FirstParties.Steam);

            SetIsTrial(false);
            SetScreenResolution(Screen.currentResolution.width, Screen.currentResolution.height);

            SetInitialUserProperties();

            var appBootEvent = new AnalyticsObject_AppBoot(this._headersDic);
            appBootEvent.BootMethod = "boot";

            GalterixLogger.Debug(_debugModuleName, appBootEvent.MetricName + " Event", new Hashtable(appBootEvent.ToDictionary()));

            QueueEvent(appBootEvent);
        }

        private void OnEnable()
        {
            this._elapsedTime = Time.unscaledTime;
        }

        private string GetHeaderName(Headers header)
        {
            return Enum.GetName(typeof(Headers), header);
        }

        public void SetPlayfabId(string id)
        {
            this._headersDic[GetHeaderName(Headers.playfab_id)] = id;
        }

        public void SetFirstParty(FirstParties firstParty)
        {
            this._headersDic[GetHeaderName(Headers.first_party)] = firstParty;
        }

        public void SetEnvironnement(Environments env)
        {
            this._headersDic[GetHeaderName(Headers.environment)] = env;
        }

        public void SetTimeSession(float timeSession)
        {
            this._headersDic[GetHeaderName(Headers.time_session)] = (float)Math.Round(timeSession, 3);
        }

        public void SetTimeSessionGameplay(float timeSessionGameplay)
        {
            this._headersDic[GetHeaderName(Headers.time_session_gameplay)] = (float)Math.Round(timeSessionGameplay, 3);
        }

        public void SetIsTrial(bool isTrial)
        {
            this._headersDic[GetHeaderName(Headers.is_trial)] = isTrial;
        }

        public void SetScreenResolution(int w, int h)
        {
            this._headersDic[GetHeaderName(Headers.screen_resolution)] = w + "x" + h;
        }

        private void SetInitialUserProperties()
        {
            var rand = new System.Random();

            AmplitudeWrapper amplitute = AmplitudeWrapper.Instance;
            amplitute.setUserProperty( "app_boot_session_id", "PD_TwilightStruggle_" + rand.Next().ToString() + "_" + DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture) );
            amplitute.setUserProperty( "backend_user_id", "null" );
            amplitute.setUserProperty( "backend_platform", "null" );
            amplitute.setUserProperty( "ua_platform", "null" );
            amplitute.setUserProperty( "ua_user_id", "null" );
            amplitute.setUserProperty( "ua_channel", "null" );
            amplitute.setUserProperty( "push_playform", "null" );
            amplitute.setUserProperty( "push_user_id", "null" );
            amplitute.setUserProperty( "user_id_first_party", "null" );
            System.TimeZone tz = System.TimeZone.CurrentTimeZone;
            var tzOffset = tz.GetUtcOffset(DateTime.Now);
            amplitute.setUserProperty( "timezone_client", (int)tzOffset.TotalMinutes );
            this._headersDic[GetHeaderName(Headers.unity_sdk_version)] = "3.0.0";
        }

        public void SetDlcUserSetting(string dlc_string)
        {
            AmplitudeWrapper.Instance.setUserProperty("dlc_owned", dlc_string);
        }

        private void UpdateHeaderGenericFields()
        {
            this._headersDic[GetHeaderName(Headers.client_local_time)] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);

            float newTimeSession = Time.time;
            this.SetTimeSession(newTimeSession);

            float timeSpent = newTimeSession - m_ltd;
            AmplitudeWrapper.Instance.appendUserProperty("time_ltd", timeSpent);
            m_ltd = newTimeSession;

            if (m_bInGameScreen)
            {
                float time = Time.timeSinceLevelLoad;
                float gameplayDelta = time - m_sessionGameplay;
                m_ltdGameplay += gameplayDelta;
                m_sessionGameplay = time;
                this.SetTimeSessionGameplay(m_ltdGameplay);
                AmplitudeWrapper.Instance.appendUserProperty("time_ltd_gameplay", gameplayDelta);
            }
        }

        public void EnteringGameplayScreen()
        {
            m_bInGameScreen = true;
        }

        public void ExitingGameplayScreen()
        {
            if (m_bInGameScreen)
            {
                m_bInGameScreen = false;

                float time = Time.timeSinceLevelLoad;
                float gameplayDelta = time - m_sessionGameplay;
                m_ltdGameplay += gameplayDelta;
                m_sessionGameplay = time;
                this.SetTimeSessionGameplay(m_ltdGameplay);
                AmplitudeWrapper.Instance.appendUserProperty("time_ltd_gameplay", gameplayDelta);

                m_sessionGameplay = 0.0f;
            }
        }

        public static string GenerateOfflineMatchID(int slotIndex)
        {
            string deviceId = PlayerPrefs.GetString("Amplitude_DeviceID", string.Empty);
            return deviceId + "_" + slotIndex + "_" + DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture);
        }

        public void StartGameEvent(string matchID, int humanCount, string launchMethod, bool bIsOnline, string mode, string matchType, string playerFaction, int handicap)
        {
            this.UpdateHeaderGenericFields();

            var startGameEvent = new AnalyticsObject_StartGame(this._headersDic);
            startGameEvent.MatchId = matchID;
            startGameEvent.HumanCount = humanCount;
            startGameEvent.AICount = 2 - humanCount;
            startGameEvent.LaunchMethod = launchMethod;
            startGameEvent.bIsOnline = bIsOnline;
            startGameEvent.GameType = mode;
            startGameEvent.MatchType = matchType;
            startGameEvent.PlayerFaction = playerFaction;

            if (handicap == 0)
            {
                startGameEvent.Handicap = "None";
            }
            else if (handicap < 0)
            {
                startGameEvent.Handicap = "USSR: " + (handicap * -1);
            }
            else
            {
                startGameEvent.Handicap = "USA: " + handicap;
            }

            GalterixLogger.Debug(_debugModuleName, startGameEvent.MetricName + " Event", new Hashtable(startGameEvent.ToDictionary()));

            QueueEvent(startGameEvent);
        }

        public void StopGameEvent(string matchID, float gameTime, int humanCount, string endReason, string result, bool bIsOnline, string gameType, int turnCount, string playerFaction, int score)
        {
            this.UpdateHeaderGenericFields();

            var endGamEvent = new AnalyticsObject_StopGame(this._headersDic);
            endGamEvent.MatchId = matchID;
            endGamEvent.ActiveTime = gameTime;
            endGamEvent.HumanCount = humanCount;
            endGamEvent.AICount = 2 - humanCount;
            endGamEvent.EndMethod = endReason;
            endGamEvent.PlayerResult = result;
            endGamEvent.bIsOnline = bIsOnline;
            endGamEvent.GameType = gameType;
            endGamEvent.Turn = turnCount;
            endGamEvent.PlayerFaction = playerFaction;
            if (score == 0)
            {
                endGamEvent.Score = "Even";
            }
            else if (score < 0)
            {
                endGamEvent.Score = "USSR: " + (score * -1);
            }
            else
            {
                endGamEvent.Score = "USA: " + score;
            }

            GalterixLogger.Debug(_debugModuleName, endGamEvent.MetricName + " Event", new Hashtable(endGamEvent.ToDictionary()));

            QueueEvent(endGamEvent);
        }

        public void StartShopEvent(string sessionID, string entryPoint)
        {
            this.UpdateHeaderGenericFields();
            var shopEvent = new AnalyticsObject_ShopStart(this._headersDic);
            shopEvent.SessionID = sessionID;
            shopEvent.EntryPoint = entryPoint;

            GalterixLogger.Debug(_debugModuleName, shopEvent.MetricName + " Event", new Hashtable(shopEvent.ToDictionary()));

            QueueEvent(shopEvent);
        }

        public void StopShopEvent(string sessionID, bool didPurchase, float activeTime)
        {
            this.UpdateHeaderGenericFields();

            var shopEvent = new AnalyticsObject_ShopStop(this._headersDic);
            shopEvent.SessionID = sessionID;
            shopEvent.DidPurchase = didPurchase;
            shopEvent.ActiveTime = activeTime;

            GalterixLogger.Debug(_debugModuleName, shopEvent.MetricName + " Event", new Hashtable(shopEvent.ToDictionary()));

            QueueEvent(shopEvent);
        }

        public void SettingChangeEvent(string setting, string oldValue, string newValue)
        {
            this.UpdateHeaderGenericFields();

            var settingEvent = new AnalyticsObject_SettingChange(this._headersDic);
            settingEvent.Setting = setting;
            settingEvent.OldValue = oldValue;
            settingEvent.NewValue = newValue;

            GalterixLogger.Debug(_debugModuleName, settingEvent.MetricName + " Event", new Hashtable(settingEvent.ToDictionary()));

            QueueEvent(settingEvent);
        }

        public void NavigateOnScreen(string navigationAction, ShowcaseProduct product)
        {
            SetCurrentScreen(_screen, navigationAction, product);
        }

        public void SetCurrentScreen(string currentScreen, string navigationAction, ShowcaseProduct product = null)
        {
            UpdateHeaderGenericFields();

            AnalyticsScreenDisplayItem screenEvent = new AnalyticsScreenDisplayItem(this._headersDic);
            screenEvent.ScreenPrevious = _screen;
            _screen = currentScreen;
            screenEvent.ScreenCurrent = currentScreen;
            screenEvent.ScreenPreviousNavAction = navigationAction;
            screenEvent.ScreenCount = _screenCount++;
            screenEvent.Product = product;

            if (Context != null)
            {
                screenEvent.Context = Context;
                screenEvent.ScreenCountContext = _screenCountContext++;
            }

            screenEvent.TimeScreenPreviousSec = (float)Math.Round(Time.unscaledTime - this._elapsedTime, 3);
            this._elapsedTime = Time.unscaledTime;

            GalterixLogger.Debug(_debugModuleName, screenEvent.MetricName + " Event", new Hashtable(screenEvent.ToDictionary()));

            QueueEvent(screenEvent);
        }

        public void TrackAdDisplay(AnalyticsAdDisplayItem.AdTypes adType,
                                    bool isSkippable,
                                    bool isSkipped,
                                    float duration)
        {
            UpdateHeaderGenericFields();

            var adEvent = new AnalyticsAdDisplayItem(this._headersDic);
            adEvent.AdType = adType;
            adEvent.IsSkippable = isSkippable;
            adEvent.IsSkipped = isSkipped;
            adEvent.Time = duration;

            GalterixLogger.Debug(_debugModuleName, adEvent.MetricName + " Event", new Hashtable(adEvent.ToDictionary()));

            QueueEvent(adEvent);
        }

        private void QueueEvent(AnalyticsItem item)
        {
            if (this.AnalyticsEvent != null)
                CoreApplication.Instance.EventManager.QueueEvent(this.AnalyticsEvent, item);
        }
    }
}
