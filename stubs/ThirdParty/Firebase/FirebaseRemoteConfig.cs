// Stand-in for the Firebase Unity SDK's Remote Config part, in its old static shape (SDK 7.0 and before). Not Firebase's code.
// There is no server: a fetch succeeds with nothing new, so the values are the defaults the code set.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Throttled,
        Error
    }

    public sealed class ConfigInfo
    {
        internal ConfigInfo() { }

        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        internal ConfigValue(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> s_Defaults = new Dictionary<string, string>();
        private static Dictionary<string, string> s_Fetched;
        private static readonly Dictionary<string, string> s_Active = new Dictionary<string, string>();
        private static DateTime s_LastFetchTime = DateTime.MinValue;

        public static ConfigInfo Info { get; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            s_Defaults.Clear();
            if (defaults != null)
            {
                foreach (KeyValuePair<string, object> entry in defaults)
                    s_Defaults[entry.Key] = entry.Value?.ToString() ?? "";
            }
            Debug.Log("[Firebase Remote Config] defaults set: " + string.Join(", ", s_Defaults.Keys));
        }

        /// <summary>A fetch younger than the cache expiration is reused; otherwise the (absent) server answers with no values.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            DateTime now = DateTime.UtcNow;
            if (s_LastFetchTime != DateTime.MinValue && now - s_LastFetchTime < cacheExpiration)
            {
                Debug.Log("[Firebase Remote Config] fetch: cached values are still fresh (expiration " + cacheExpiration + ")");
            }
            else
            {
                s_Fetched = new Dictionary<string, string>();
                s_LastFetchTime = now;
                Debug.Log("[Firebase Remote Config] fetch: no server here, no values beyond the defaults");
            }
            Info.LastFetchStatus = LastFetchStatus.Success;
            return Task.CompletedTask;
        }

        /// <summary>Makes the last fetched values active; false when there was nothing new to activate.</summary>
        public static bool ActivateFetched()
        {
            if (s_Fetched == null)
            {
                Debug.Log("[Firebase Remote Config] activate: nothing fetched to activate");
                return false;
            }
            s_Active.Clear();
            foreach (KeyValuePair<string, string> entry in s_Fetched)
                s_Active[entry.Key] = entry.Value;
            s_Fetched = null;
            Debug.Log("[Firebase Remote Config] activate: " + s_Active.Count + " fetched values active");
            return true;
        }

        /// <summary>The active fetched value, else the default, else an empty string.</summary>
        public static ConfigValue GetValue(string key)
        {
            if (key != null && s_Active.TryGetValue(key, out string active)) return new ConfigValue(active);
            if (key != null && s_Defaults.TryGetValue(key, out string fallback)) return new ConfigValue(fallback);
            return new ConfigValue("");
        }
    }
}
