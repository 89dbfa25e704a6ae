/*
 * Fake ad actor that always reports itself available. After a one-second pause it randomly ends
 * each rewarded video as a success, a failure or a cancel, so the whole ads flow can be exercised
 * without an ad network.
 */
using System.Threading.Tasks;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Ads.ActorsTP
{
    public class DebugAdsTPA : AdsThirdPartyActor
    {
        public DebugAdsTPA(ThirdPartyContext context) : base(context) {}

        public override bool IsAvailable()
        {
            return true;
        }

        public override async void ShowRewardedVideo(string key)
        {
            Debug.Log($"[Ads] (debug) Showing Rewarded video for {key} ...");
            await Task.Delay(1000);
            // Unity's integer Random.Range excludes the upper bound, so this yields 0 to 5. A 1
            // fails, a 2 cancels, and the four other values succeed, so about two videos in three
            // succeed.
            switch (Random.Range(0, 6))
            {
                case 1:
                    Debug.Log("<color=yellow>[Ads]</color> (debug) ... Fail.");
                    OnAdsFailed?.Invoke("Debug Ads: Random Error.");
                    break;
                case 2:
                    Debug.Log("<color=yellow>[Ads]</color> (debug) ... Cancel.");
                    OnAdsCancel?.Invoke();
                    break;
                default:
                    Debug.Log("<color=yellow>[Ads]</color> (debug) ... Success.");
                    OnAdsSuccess?.Invoke();
                    break;
            }
        }

        public override void OnApplicationPause(bool isPaused) { }

        public override void Destroy() { }
    }
}
