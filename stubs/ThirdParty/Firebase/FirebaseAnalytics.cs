// Stand-in for the Firebase Unity SDK's Analytics part (events, parameters, user properties, session settings).
// Not Firebase's code. Every call is logged as a "[Firebase Analytics] ..." line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        private static bool s_CollectionEnabled = true;

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            s_CollectionEnabled = enabled;
            Debug.Log("[Firebase Analytics] collection " + (enabled ? "enabled" : "disabled"));
        }

        public static void SetMinimumSessionDuration(TimeSpan duration)
        {
            Debug.Log("[Firebase Analytics] minimum session duration " + duration);
        }

        public static void SetSessionTimeoutDuration(TimeSpan duration)
        {
            Debug.Log("[Firebase Analytics] session timeout " + duration);
        }

        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        /// <summary>
        /// Nothing leaves the device in this stub: an event only becomes a console line, unlike
        /// Firebase, which queues it with its parameters for upload.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!s_CollectionEnabled)
            {
                Debug.Log("[Firebase Analytics] event " + name + " not sent: collection is disabled");
                return;
            }
            string list = parameters == null ? "" : string.Join(", ", parameters.Where(p => p != null).Select(p => p.ToString()));
            Debug.Log("[Firebase Analytics] event " + name + " {" + list + "}");
        }

        public static void SetUserProperty(string name, string value)
        {
            if (!s_CollectionEnabled)
            {
                Debug.Log("[Firebase Analytics] user property " + name + " not set: collection is disabled");
                return;
            }
            Debug.Log("[Firebase Analytics] user property " + name + " = " + value);
        }
    }

    public sealed class Parameter
    {
        private readonly string m_Name;
        private readonly object m_Value;

        public Parameter(string parameterName, double parameterValue)
        {
            m_Name = parameterName;
            m_Value = parameterValue;
        }

        public Parameter(string parameterName, string parameterValue)
        {
            m_Name = parameterName;
            m_Value = parameterValue;
        }

        public override string ToString()
        {
            if (m_Value is double d) return m_Name + "=" + d.ToString(CultureInfo.InvariantCulture);
            return m_Name + "=\"" + m_Value + "\"";
        }
    }
}
