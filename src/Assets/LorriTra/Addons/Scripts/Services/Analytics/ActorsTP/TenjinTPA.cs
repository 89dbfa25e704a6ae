/*
 * Analytics and attribution actor for Tenjin. Initialize gets the Tenjin instance, applies the
 * saved GDPR state and follows its changes, connects, and asks for deferred deeplink data. Events
 * are sent by name only. The deeplink callback copies attribution fields into the local user save
 * and asks the analytics service to report an attribution change when any stored field differs.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations;
using Assets.Scripts.Game.Data.GameSaves;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Analytics.ActorsTP
{
    /// <summary>
    /// Tenjin implementation for the analytics service
    /// https://developers.tenjin.io/hc/en-us/articles/360012040453-Send-In-App-Event
    /// </summary>
    public class TenjinTPA : AnalyticsThirdPartActor
    {
        /// <summary>
        /// Set in Initialize; SendEvent and UpdateOptInStatus only log an error while it is unset.
        /// </summary>
        private BaseTenjin m_TenjinInstance;
        
        public TenjinTPA(ThirdPartyContext context) : base(context) { }

        public override void Initialize(AsyncProcessReport report)
        {
            m_TenjinInstance = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
            var localSave = GameSave.GetGSH<LocalUserGSH>();
            if (localSave != null)
            {
                // Consent is applied before Connect is called, and later GDPR changes reach Tenjin
                // through the subscription.
                UpdateOptInStatus(localSave.GDPRState);
                localSave.OnGDPRStateChanged += UpdateOptInStatus;
            }
            
            m_TenjinInstance.Connect();
            // DeferredDeeplinkCallback receives the deeplink data.
            m_TenjinInstance.GetDeeplink(DeferredDeeplinkCallback);
            
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void Destroy() { }

        public override void SendEvent(AnalyticsTP.EventType eventType,
            Dictionary<AnalyticsTP.ParamName, object> eventParams = null)
        {
            // No event is sent before Initialize has set the instance.
            if (!m_TenjinInstance)
            {
                Debug.LogError("Tejnin instance is not set. Cannot send event.");
                return;
            }
            base.SendEvent(eventType, eventParams);
            try
            {
                // Only the event name is sent; eventParams are not passed on.
                m_TenjinInstance.SendEvent(eventType.ToString());
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public void UpdateOptInStatus(GDPRState newState)
        {
            if (m_TenjinInstance == null)
            {
                Debug.LogError("Tenjin instance is null. Cannot update OptIn status.");
                return;
            }
            // Accepted opts in, Refused opts out of the listed device parameters, and any other
            // state changes nothing.
            if (newState == GDPRState.Accepted)
            {
                m_TenjinInstance.OptIn();
            }
            else if (newState == GDPRState.Refused)
            {
                var paramsList = new List<string>
                { "ip_address", "advertising_id", "developer_device_id", "limit_ad_tracking", "referrer", "iad", "platform", "os_version", "locale", "device_model", "build_id" };
                m_TenjinInstance.OptOutParams(paramsList);
            }
        }
        
        public void DeferredDeeplinkCallback(Dictionary<string, string> data)
        {
            var savesManager = GameSave.GetGSH<LocalUserGSH>();
            if (savesManager == null)
            {
                Debug.LogError("TenjinTPA> Unable to save attribution data - save is null");
                return;
            }
            // hasChanged becomes true if any attribution field present in the data differs from
            // the saved one; each present field is saved either way.
            bool hasChanged = false;
            bool isFromTenjin = false;
            bool isFirstSession = false;
            if (data.ContainsKey("clicked_tenjin_link"))
            {
                isFromTenjin = data["clicked_tenjin_link"] == "true";
                Debug.Log("===> DeferredDeeplinkCallback ---> clicked_tenjin_link: " + data["clicked_tenjin_link"]);
            }
            if (data.ContainsKey("is_first_session"))
            {
                isFirstSession = data["is_first_session"] == "true";
                Debug.Log("===> DeferredDeeplinkCallback ---> is_first_session: " + data["is_first_session"]);
            }
            if (data.ContainsKey("ad_network"))
            {
                Debug.Log("===> DeferredDeeplinkCallback ---> adNetwork: " + data["ad_network"]);
                if (savesManager.AttrAdNetwork != data["ad_network"])
                {
                    hasChanged = true;
                }
                savesManager.AttrAdNetwork = data["ad_network"];
            }
            if (data.ContainsKey("campaign_id"))
            {
                Debug.Log("===> DeferredDeeplinkCallback ---> campaignId: " + data["campaign_id"]);
                // Example: a saved ad network equal to the incoming one, but a new campaign id,
                // still sets hasChanged through this check.
                if (savesManager.AttrCampaignId != data["campaign_id"])
                {
                    hasChanged = true;
                }
                savesManager.AttrCampaignId = data["campaign_id"];
            }
            if (data.ContainsKey("advertising_id"))
            {
                Debug.Log("===> DeferredDeeplinkCallback ---> advertisingId: " + data["advertising_id"]);
                if (savesManager.AttrAdvertisingId != data["advertising_id"])
                {
                    hasChanged = true;
                }
                savesManager.AttrAdvertisingId = data["advertising_id"];
            }
            if (data.ContainsKey("deferred_deeplink_url"))
            {
                Debug.Log("===> DeferredDeeplinkCallback ---> deferredDeeplink: " + data["deferred_deeplink_url"]);
            }
            // The deeplink is only logged, and only when it came from a Tenjin link in the first
            // session and is non-empty.
            if (isFromTenjin && isFirstSession && data.ContainsKey("deferred_deeplink_url")
                && !string.IsNullOrEmpty(data["deferred_deeplink_url"]))
            {
                Debug.Log("Tenjin=> now we can use the deeplink:" + data["deferred_deeplink_url"]);
            }
            if (hasChanged)
            {
                // One notification per callback, however many fields changed.
                Services.Get<AnalyticsTP>().EventAttributionChanged();
            }
        }
    }
}
