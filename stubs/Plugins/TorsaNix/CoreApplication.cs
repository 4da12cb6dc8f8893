/*
 * Stands in for the TorsaNix framework's application singleton (TorsaNix.Foundation.CoreApplication),
 * through which the cross-promotion code reaches the analytics manager and the event queue. The
 * event manager is the project's InstantEventManager, which runs each queued event at once; the
 * analytics manager is the project's AnalyticsManager singleton. IsQuitting follows the engine's
 * quit request (Application.Quit).
 */
using RentaBex.Common.Plugin.Manager.Event;
using RentaBex.Common.Plugin.Tests.Mocks;
using RentaBex.CrossPromo.Plugin.Manager;
using UnityEngine;

namespace TorsaNix.Foundation
{
    public class CoreApplication
    {
        private static CoreApplication s_instance;

        public static CoreApplication Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new CoreApplication();
                return s_instance;
            }
        }

        public static bool IsQuitting
        {
            get { return EngineHost.QuitRequested; }
        }

        public IEventManager EventManager = new InstantEventManager();

        public AnalyticsManager AnalyticsManager
        {
            get { return AnalyticsManager.instance; }
        }
    }
}

namespace TorsaNix.Foundation.Extensions
{
    // Imported by AnalyticsManager; nothing in it is used.
}
