// Stand-in for the GameAnalytics Unity SDK (the component, Initialize, design and Google Play business events the game calls).
// Not GameAnalytics' code. Events are logged as "[GameAnalytics] ..." lines; before Initialize they are dropped, as the SDK does.
// The SDK's enums GAGender, GAProgressionStatus, GAResourceFlowType and GAErrorSeverity are in the game project itself.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public sealed class GameAnalytics : MonoBehaviour
    {
        private static bool s_Initialized;

        public static void Initialize()
        {
            if (FindObjectOfType<GameAnalytics>(true) == null)
                Debug.LogWarning("[GameAnalytics] no GameAnalytics object in the scene");
            s_Initialized = true;
            Debug.Log("[GameAnalytics] initialized");
        }

        public static void NewDesignEvent(string eventName)
        {
            if (!CanSend("design event " + eventName)) return;
            Debug.Log("[GameAnalytics] design event " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            if (!CanSend("design event " + eventName)) return;
            Debug.Log("[GameAnalytics] design event " + eventName + " value " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            if (!CanSend("business event " + itemType + ":" + itemId)) return;
            // The receipt and signature are only logged here and never sent to GameAnalytics for
            // validation.
            Debug.Log("[GameAnalytics] business event (Google Play) " + itemType + ":" + itemId + " " + amount + " " + currency
                + " cart " + cartType + " receipt " + receipt + " signature " + signature);
        }

        private static bool CanSend(string what)
        {
            if (s_Initialized) return true;
            Debug.LogWarning("[GameAnalytics] not initialized, " + what + " dropped");
            return false;
        }
    }
}

namespace GameAnalyticsSDK.Events
{
    /// <summary>The SDK's helper component for automatic events; here it only sits on the GameAnalytics object.</summary>
    public sealed class GA_SpecialEvents : MonoBehaviour
    {
    }
}
