// Stand-in for the Unity engine's services: analytics events and remote settings (kept in
// memory; the host sets the remote values), social sign-in, achievements and scores (a local
// player, kept), the audio mixer's snapshots, and the namespaces the scripts import without
// calling anything in them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        /// <summary>The values the remote service holds; the host sets them.</summary>
        public static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static bool GetBool(string key, bool defaultValue = false) { return values.TryGetValue(key, out object v) ? Convert.ToBoolean(v) : defaultValue; }
        /// <summary>
        /// Fires Updated at once with the values already set, unlike Unity, which fetches from the
        /// server and raises the event later.
        /// </summary>
        public static void ForceUpdate() { Updated?.Invoke(); }
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; signIns++; callback(true); }
        }

        public static ILocalUser localUser = new LocalUser();
        public static int signIns;
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        public static Dictionary<string, double> progress = new Dictionary<string, double>();

        public static void ReportScore(long score, string board, Action<bool> callback) { scores[board] = score; callback(true); }
        public static void ReportProgress(string achievementID, double progressValue, Action<bool> callback) { progress[achievementID] = progressValue; callback(true); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface IAchievement { string id { get; } }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult FirstInteraction(string actionId = null, IDictionary<string, object> eventData = null)
        {
            return Analytics.CustomEvent("first_interaction", eventData);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot active;
        /// <summary>
        /// Switches at once and ignores timeToReach, unlike Unity, which blends over that many
        /// seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { active = this; }
    }
}

namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Purchasing.Security { }
namespace Facebook.Unity { }
