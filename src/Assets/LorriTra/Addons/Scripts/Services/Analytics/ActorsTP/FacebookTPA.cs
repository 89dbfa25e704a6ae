/*
 * Analytics actor that forwards events to the Facebook SDK wrapper. Each event is sent under its
 * enum name, with parameters keyed by their parameter enum names.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using SA.Facebook;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP
{
    public class FacebookTPA : AnalyticsThirdPartActor
    {
        public FacebookTPA(ThirdPartyContext context) : base(context) { }

        public override void Initialize(AsyncProcessReport report)
        {
            // An SDK that is already initialized finishes the report at once; otherwise the report
            // stays open until the init callback runs.
            if (SA_FB.IsInitialized)
            {
                Debug.LogWarning("FB is already initialized.");
                report.CompleteProcess(ErrorTypes.OK);
                return;
            }
            SA_FB.Init(() =>
            {
                report.CompleteProcess(ErrorTypes.OK);   
            });
        }

        public override void Destroy() { }

        public override void SendEvent(AnalyticsTP.EventType eventType,
            Dictionary<AnalyticsTP.ParamName, object> eventParams = null)
        {
            base.SendEvent(eventType, eventParams);
            try
            {
                // Keys become their enum names and values pass through unchanged; null parameters
                // send an empty dictionary.
                var convertedParams = new Dictionary<string, object>();
                if (eventParams != null)
                {
                    foreach (var dicoEntry in eventParams)
                    {
                        convertedParams.Add(dicoEntry.Key.ToString(), dicoEntry.Value);
                    }
                }
                SA_FB_Analytics.LogAppEvent(eventType.ToString(), null, convertedParams);
            }
            catch (Exception ex)
            {
                // A failed send is logged and not retried.
                Debug.LogException(ex);
            }
        }
    }
}
