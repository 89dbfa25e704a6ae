/*
 * Analytics actor for GameAnalytics that acts only on its own event types. Business events need
 * all seven purchase parameters and go to the Google Play business call. Design events join up to
 * five parts with colons and may carry a numeric value. Resource and error events only log, other
 * event types are ignored, and any exception, including one from null parameters, is caught and
 * logged.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP
{
    /// <summary>
    /// GameAnalytics implementation for the analytics service
    /// https://gameanalytics.com/docs/item/unity-sdk-user-guide
    /// </summary>
    public class GameAnalyticsTPA : AnalyticsThirdPartActor
    {
        public GameAnalyticsTPA(ThirdPartyContext context) : base(context) {}

        public override void Initialize(AsyncProcessReport report)
        {
            try
            {
                // The SDK components are added to a new GameObject before Initialize is called; a
                // failure is logged, and the report still completes with OK.
                new GameObject("GameAnalytics", new[]{typeof(GameAnalyticsSDK.GameAnalytics), typeof(GA_SpecialEvents)});
                GameAnalytics.Initialize();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void Destroy() { }

        public override void SendEvent(AnalyticsTP.EventType eventType,
            Dictionary<AnalyticsTP.ParamName, object> eventParams = null)
        {
            base.SendEvent(eventType, eventParams);
            try
            {
                switch (eventType)
                {
                    case AnalyticsTP.EventType.GA_BusinessEvent:
                        // All seven keys must be present, or the event is dropped with an error
                        // log.
                        if (!eventParams.ContainsKey(AnalyticsTP.ParamName.purchaseCurrency)
                            || !eventParams.ContainsKey(AnalyticsTP.ParamName.purchaseAmount)
                            || !eventParams.ContainsKey(AnalyticsTP.ParamName.purchaseItemType)
                            || !eventParams.ContainsKey(AnalyticsTP.ParamName.purchaseItemId)
                            || !eventParams.ContainsKey(AnalyticsTP.ParamName.purchaseCartType)
                            || !eventParams.ContainsKey(AnalyticsTP.ParamName.purchaseReceipt)
                            || !eventParams.ContainsKey(AnalyticsTP.ParamName.purchaseSignature))
                        {
                            Debug.LogError("Invalid Business event paramters for GameAnalytics.");
                            return;
                        }
                        // The amount is unboxed with a cast, so it must be stored as an int; any
                        // other boxed type throws, and the catch below logs it.
                        GameAnalytics.NewBusinessEventGooglePlay(
                            eventParams[AnalyticsTP.ParamName.purchaseCurrency].ToString(),
                            (int)eventParams[AnalyticsTP.ParamName.purchaseAmount],
                            eventParams[AnalyticsTP.ParamName.purchaseItemType].ToString(),
                            eventParams[AnalyticsTP.ParamName.purchaseItemId].ToString(),
                            eventParams[AnalyticsTP.ParamName.purchaseCartType].ToString(),
                            eventParams[AnalyticsTP.ParamName.purchaseReceipt].ToString(),
                            eventParams[AnalyticsTP.ParamName.purchaseSignature].ToString()
                            );
                        break;
                    case AnalyticsTP.EventType.GA_DesignEvent:
                        // Part 1 is required and must not be null.
                        if (!eventParams.ContainsKey(AnalyticsTP.ParamName.GA_designPart1)
                            || eventParams[AnalyticsTP.ParamName.GA_designPart1] == null)
                        {
                            Debug.LogError("Invalid Design event parameters for GameAnalytics: missing designPart1");
                            return;
                        }
                        var valueToSend = eventParams[AnalyticsTP.ParamName.GA_designPart1].ToString();
                        foreach (var otherPart in new List<AnalyticsTP.ParamName>
                        {
                            AnalyticsTP.ParamName.GA_designPart2,
                            AnalyticsTP.ParamName.GA_designPart3,
                            AnalyticsTP.ParamName.GA_designPart4,
                            AnalyticsTP.ParamName.GA_designPart5
                        })
                        {
                            // Missing or null parts are skipped without leaving gaps: part1
                            // "level", part3 "start" and part5 3 give "level:start:3".
                            if (eventParams.ContainsKey(otherPart) && eventParams[otherPart] != null)
                            {
                                valueToSend += ":" + eventParams[otherPart];   
                            }
                        }
                        // When present, the value is converted to float; otherwise the design
                        // event is sent without a value.
                        if (eventParams.ContainsKey(AnalyticsTP.ParamName.GA_eventValue))
                        {
                            GameAnalytics.NewDesignEvent(valueToSend,
                                Convert.ToSingle(eventParams[AnalyticsTP.ParamName.GA_eventValue]));   
                        }
                        else
                        {
                            GameAnalytics.NewDesignEvent(valueToSend);
                        }
                        break;
                    case AnalyticsTP.EventType.GA_ResourceEvent:
                        Debug.LogError("GA ResourceEvent: not implemented");
                        break;
                    case AnalyticsTP.EventType.GA_ErrorEvent:
                        Debug.LogError("GA ErrorEvent: not implemented");
                        break;
                }
            } 
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
}
