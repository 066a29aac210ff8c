// Stand-in for Unity Analytics: events are logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Logs "[analytics] name {key=value, ...}".</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}";
            Debug.Log("[analytics] " + customEventName + data);
            // Always Ok here, unlike Unity, which sends the event and can return other
            // AnalyticsResult values.
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelComplete(int levelIndex, IDictionary<string, object> eventData = null)
        {
            var data = new Dictionary<string, object> { ["level_index"] = levelIndex };
            if (eventData != null)
                foreach (var kv in eventData)
                    data[kv.Key] = kv.Value;
            return Analytics.CustomEvent("level_complete", data);
        }
    }
}
