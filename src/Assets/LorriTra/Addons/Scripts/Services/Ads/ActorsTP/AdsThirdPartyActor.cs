/*
 * Base for ad-network actors. Subclasses report how a rewarded video ends by invoking the public
 * delegate fields, and the ads service subscribes to those fields while a video is shown.
 */
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using System;

namespace Assets.LorriTra.Addons.Scripts.Services.Ads.ActorsTP
{
    public abstract class AdsThirdPartyActor : ThirdPartyActor
    {
        public Action OnAdsOpened;
        public Action OnAdsClosed;
        public Action OnAdsSuccess;
        public Action<string> OnAdsFailed;
        public Action OnAdsCancel;
        public Action<bool> OnAdsAvailabilityChanged;
        
        /// <summary>
        /// Default initialization finishes the report at once with OK; actors that need setup
        /// override it.
        /// </summary>
        public override void Initialize(AsyncProcessReport report)
        {
            report.CompleteProcess(ErrorTypes.OK);
        }

        public abstract bool IsAvailable();
        public abstract void ShowRewardedVideo(string key);
        public abstract void OnApplicationPause(bool isPaused);

        protected AdsThirdPartyActor(ThirdPartyContext context) : base(context) {}
    }
}
