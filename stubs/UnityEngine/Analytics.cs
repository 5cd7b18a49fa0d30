// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent; each custom event is printed with its values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var values = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Console.WriteLine("Analytics event " + customEventName + ": " + values);
            return AnalyticsResult.Ok;
        }
    }
}
