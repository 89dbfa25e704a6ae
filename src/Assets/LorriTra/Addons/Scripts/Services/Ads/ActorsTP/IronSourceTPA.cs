/*
 * Rewarded-video actor backed by the IronSource SDK. The constructor hooks the SDK's static
 * rewarded-video events, and Destroy unhooks them and removes the events GameObject.
 * ShowRewardedVideo marks the video as playing; the rewarded callback then marks success, and the
 * show-failed callback marks an error and reports failure. The close callback turns that shared
 * status into the success or cancel outcome raised to listeners.
 */
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameSaves;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Ads.ActorsTP
{
    public class IronSourceTPA : AdsThirdPartyActor
    {
        public enum IronSourceVideoStatus
        {
            None,
            Playing,
            Success,
            Error,
        }
        
        /// <summary>
        /// Shared between the show call and the SDK callbacks; the close handler reads it to choose
        /// the outcome.
        /// </summary>
        private IronSourceVideoStatus m_CurrentVideoStatus;
        /// <summary>
        /// Milliseconds the close handler waits before deciding whether the video was cancelled.
        /// </summary>
        private int m_DelayForCancel = 2000;
        
        public IronSourceTPA(ThirdPartyContext context) : base(context)
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        }

        public override bool IsAvailable()
        {
            return IronSource.Agent.isRewardedVideoAvailable();
        }

        public override void Initialize(AsyncProcessReport report)
        {
            try
            {
                // Any existing events GameObject is removed before a fresh one with the
                // IronSourceEvents component is created, so only one remains afterwards. A failure
                // here is only logged, and initialization continues.
                var go = GameObject.Find("IronSourceEvents");
                if (go)
                {
                    GameObject.Destroy(go);
                }
                new GameObject("IronSourceEvents", new[]{typeof(IronSourceEvents)});
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.shouldTrackNetworkState(true);
            // Integration validation runs only when a local user save exists and marks the device
            // as a test device.
            if (GameSave != null
                && GameSave.GetGSH<LocalUserGSH>() != null
                && GameSave.GetGSH<LocalUserGSH>().IsTestDevice)
            {
                IronSource.Agent.validateIntegration();
            }
            // The report completes with OK right after init is requested, without waiting for the
            // SDK.
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void Destroy()
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
            var go = GameObject.Find("IronSourceEvents");
            if (go)
            {
                GameObject.Destroy(go);
            }
        }

        public override void ShowRewardedVideo(string placementName)
        {
            // Set before the SDK call so that a later rewarded or failed callback can overwrite
            // it.
            m_CurrentVideoStatus = IronSourceVideoStatus.Playing;
            IronSource.Agent.showRewardedVideo(placementName);
        }
        
        private void RewardedVideoAdOpenedEvent()
        {
            OnAdsOpened?.Invoke();
        }
        
        private void RewardedVideoAvailabilityChangedEvent(bool available)
        {
            OnAdsAvailabilityChanged?.Invoke(available);
        }
        
        private async void RewardedVideoAdClosedEvent()
        {
            // A reward already received means the video ended successfully, so no wait is needed.
            if (m_CurrentVideoStatus == IronSourceVideoStatus.Success)
            {
                OnAdsSuccess?.Invoke();
                return;
            }
            Debug.Log("RewardedVideoAdClosedEvent before");
            // The reward callback may arrive after the close callback, and waiting lets it switch
            // the status to Success first. Example: close at t=0, reward at t=300 ms, and the
            // check at t=2000 ms sees Success.
            await Task.Delay(m_DelayForCancel);
            Debug.Log("RewardedVideoAdClosedEvent after");
            // Still Playing after the wait means no reward came, which is treated as a user
            // cancel.
            if (m_CurrentVideoStatus == IronSourceVideoStatus.Playing)
            {
                OnAdsCancel?.Invoke();
            }
            if (m_CurrentVideoStatus == IronSourceVideoStatus.Success)
            {
                OnAdsSuccess?.Invoke();
            }
            m_CurrentVideoStatus = IronSourceVideoStatus.None;
            OnAdsFailed?.Invoke("ad_error_inconsistent_cancel_close_status");
        }

        private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            Debug.Log("RewardedVideoAdRewardedEvent");
            m_CurrentVideoStatus = IronSourceVideoStatus.Success;
        }

        private void RewardedVideoAdShowFailedEvent(IronSourceError error)
        {
            Debug.Log("RewardedVideoAdShowFailedEvent");
            m_CurrentVideoStatus = IronSourceVideoStatus.Error;
            OnAdsFailed?.Invoke($"({error.getCode()})({error.getErrorCode()}) {error.getDescription()}");
        }

        public override void OnApplicationPause(bool isPaused)
        {
            IronSource.Agent.onApplicationPause(isPaused);
        }
    }
}
