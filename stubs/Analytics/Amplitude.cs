// Stand-in for the Amplitude analytics SDK (namespace Amplitude) and its .NET wrapper (AmplitudeSDKWrapper): events go to AnalyticsLog.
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

namespace AmplitudeSDKWrapper
{
    /// <summary>The wrapper's entry point over the client.</summary>
    public static class AmplitudeService
    {
        public static void Initialize(string apiKey) => Amplitude.AmplitudeClient.Instance.init(apiKey);

        public static void Track(string eventType, IDictionary<string, object> properties = null) => Amplitude.AmplitudeClient.Instance.logEvent(eventType, properties);
    }
}
