// Stand-in for the AppsFlyer SDK (AppsFlyerSDK.AppsFlyer): events go to AnalyticsLog.
using System.Collections.Generic;
using System.Linq;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        /// <summary>
        /// Both setup calls are empty in this stub, unlike the real SDK, where initSDK takes the
        /// dev key and app ID and startSDK begins sending events.
        /// </summary>
        public static void initSDK(string devKey, string appID)
        {
        }

        public static void startSDK()
        {
        }

        public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            AnalyticsLog.Add("AppsFlyer", eventName, eventValues?.ToDictionary(p => p.Key, p => (object)p.Value));
        }
    }
}
