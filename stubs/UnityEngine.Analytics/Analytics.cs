// Stand-in for Unity's analytics (UnityEngine.Analytics): CustomEvent logs the event and its data in one line.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        InvalidData
    }

    public static class Analytics
    {
        /// <summary>
        /// Nothing reaches Unity's analytics service, and any non-empty name returns Ok.
        /// </summary>
        public static AnalyticsResult CustomEvent(string _eventName, IDictionary<string, object> _eventData = null)
        {
            if (string.IsNullOrEmpty(_eventName))
            {
                return AnalyticsResult.InvalidData;
            }
            string data = _eventData == null ? "" : string.Join(", ", _eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Analytics] CustomEvent " + _eventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}
