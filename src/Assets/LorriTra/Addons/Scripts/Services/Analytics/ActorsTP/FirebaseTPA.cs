/*
 * Analytics actor for Firebase. Initialize enables collection and sets session timings, and it
 * always reports OK. SendEvent turns each parameter into a Firebase parameter and logs the event
 * under its enum name. Keys in a fixed list are sent as numbers and all other keys as strings.
 * User properties are sent as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP
{
    /// <summary>
    /// Firebase implementation for the analytics service
    /// https://firebase.google.com/docs/analytics/events
    /// </summary>
    public class FirebaseTPA : AnalyticsThirdPartActor
    {
        /// <summary>
        /// Keys whose values are sent as doubles; every other key is sent as text.
        /// </summary>
        private List<AnalyticsTP.ParamName> m_NumericParameters;
        
        public FirebaseTPA(ThirdPartyContext context) : base(context)
        {
            m_NumericParameters = new List<AnalyticsTP.ParamName>
            {
                AnalyticsTP.ParamName.calendarTimePlayed,
                AnalyticsTP.ParamName.totalTimePlayed,
                AnalyticsTP.ParamName.totalTimePlayedHours,
                AnalyticsTP.ParamName.cumulativeAmountSpent,
                AnalyticsTP.ParamName.userXP,
                AnalyticsTP.ParamName.userXPLevel,
                AnalyticsTP.ParamName.clubNumberMax,
                AnalyticsTP.ParamName.playerCardRankMax,
                AnalyticsTP.ParamName.playerCardRankMin,
                AnalyticsTP.ParamName.playerCardRankAvg,
                AnalyticsTP.ParamName.clubRating,
                AnalyticsTP.ParamName.nbClubRestart,
                AnalyticsTP.ParamName.totalAdsWatched,
                AnalyticsTP.ParamName.timeSpentOnScreen,
                AnalyticsTP.ParamName.initialLoadingTime,
                AnalyticsTP.ParamName.playerCardRank,
                AnalyticsTP.ParamName.oldPlayerRank,
                AnalyticsTP.ParamName.newPlayerRank,
                AnalyticsTP.ParamName.playerXP,
                AnalyticsTP.ParamName.playerXPLevel,
                AnalyticsTP.ParamName.playerRating
            };
        }

        public override void Initialize(AsyncProcessReport report)
        {
            try
            {
                Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
                // Sets a 10-second minimum session length and a 30-minute inactivity timeout.
                Firebase.Analytics.FirebaseAnalytics.SetMinimumSessionDuration(new TimeSpan(0, 0, 10));
                Firebase.Analytics.FirebaseAnalytics.SetSessionTimeoutDuration(new TimeSpan(0, 30, 0));
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            // Reached even if the settings above threw, so initialization never reports an error.
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void Destroy() { }

        public override void SendEvent(AnalyticsTP.EventType eventType,
            Dictionary<AnalyticsTP.ParamName, object> eventParams = null)
        {
            base.SendEvent(eventType, eventParams);
            try
            {
                if (eventParams != null && eventParams.Count > 0)
                {
                    // The array is sized to the parameter count and filled in enumeration order
                    // through index i.
                    var parametersList = new Firebase.Analytics.Parameter[eventParams.Count];
                    var i = 0;
                    foreach (var entry in eventParams)
                    {
                        // A null value becomes an empty string.
                        var val = "";
                        if (null != entry.Value)
                        {
                            val = entry.Value.ToString();
                        }
                        if (m_NumericParameters.Contains(entry.Key))
                        {
                            parametersList[i] = new Firebase.Analytics.Parameter(entry.Key.ToString(),
                                Convert.ToDouble(val));
                        }
                        else
                        {
                            parametersList[i] = new Firebase.Analytics.Parameter(entry.Key.ToString(), val);
                        }
                        ++i;
                    }
                    Firebase.Analytics.FirebaseAnalytics.LogEvent(eventType.ToString(), parametersList);    
                }
                else
                {
                    // Null or empty parameters log the event by name only.
                    Firebase.Analytics.FirebaseAnalytics.LogEvent(eventType.ToString());    
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public override void UpdateUserProperty(AnalyticsTP.ParamName paramName, object value)
        {
            // Both the property name and its value are sent as strings.
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(paramName.ToString(), value.ToString());
        }
    }
}
