// Stand-in for the Google Analytics tracker: records and logs the events it is given, sends nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GoogleAnalyticsV4 : MonoBehaviour
    {
        /// <summary>Every event logged, as "category/action/label/value".</summary>
        public static readonly List<string> Events = new List<string>();

        static GoogleAnalyticsV4() { Engine.Cleared += () => Events.Clear(); }

        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
        {
            Events.Add(eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
            Debug.Log("GoogleAnalytics: " + Events[Events.Count - 1]);
        }

        public void StopSession() { Events.Add("StopSession"); Debug.Log("GoogleAnalytics: StopSession"); }
    }
}
