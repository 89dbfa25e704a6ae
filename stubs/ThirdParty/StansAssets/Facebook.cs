// Stand-in for Stan's Assets Facebook wrapper (SA_FB init and SA_FB_Analytics app events the game calls).
// Not Stan's Assets' or Facebook's code. Events are logged as "[Facebook] ..." lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace SA.Facebook
{
    public static class SA_FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Initializes on the next frame, then calls back, as the SDK's asynchronous init does.</summary>
        public static void Init(Action onInitComplete)
        {
            Debug.Log("[Facebook] init requested");
            SA.Foundation.StandInMainThread.Post(() =>
            {
                IsInitialized = true;
                Debug.Log("[Facebook] initialized");
                onInitComplete?.Invoke();
            });
        }
    }

    public static class SA_FB_Analytics
    {
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            if (!SA_FB.IsInitialized)
            {
                Debug.LogWarning("[Facebook] not initialized, app event " + logEvent + " dropped");
                return;
            }
            string value = valueToSum.HasValue ? " value " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "";
            string list = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Facebook] app event " + logEvent + value + " {" + list + "}");
        }
    }
}
