// Stand-in for the Amplitude analytics SDK (namespace Amplitude): events go to AnalyticsLog.
using System.Collections.Generic;

namespace Amplitude
{
    public class AmplitudeClient
    {
        public static AmplitudeClient Instance { get; } = new AmplitudeClient();

        public void init(string apiKey)
        {
        }

        public void logEvent(string eventType, IDictionary<string, object> eventProperties = null) => AnalyticsLog.Add("Amplitude", eventType, eventProperties);
    }
}
