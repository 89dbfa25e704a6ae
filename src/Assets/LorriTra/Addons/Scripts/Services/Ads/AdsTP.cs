/*
 * Service that runs one rewarded video at a time through a single ad actor and passes its outcome
 * to callbacks the caller supplies. Initialize starts the actor's own initialization as a
 * sub-process of the given report and follows the actor's availability changes. ShowRewardedVideo
 * checks its preconditions, stores the callbacks and subscribes to the actor. The first success,
 * cancel or failure the actor raises is forwarded, then the listeners and callbacks are cleared
 * and AdsInProcess drops back to false.
 */
using Assets.LorriTra.Addons.Scripts.Services.Ads.ActorsTP;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.Ads
{
    public class AdsTP :  ThirdPartyService<AdsThirdPartyActor>
    {
        /// <summary>
        /// Chosen once in the constructor through the base service's Get; every method below uses
        /// it.
        /// </summary>
        private AdsThirdPartyActor m_UsedActor;
        /// <summary>
        /// Callbacks of the video in progress; null when none is playing.
        /// </summary>
        private AdsCallbacks m_Callbacks;

        public bool AdsInProcess { get; private set; }
        public event Action OnAdsOpened;
        public event Action OnAdsClosed;
        public event Action<bool> OnAdIsPlayed;

        private bool m_IsAvailable;
        /// <summary>
        /// Is ads available on the current context (depend on level, ...)
        /// </summary>
        public bool IsAvailable
        {
            get => m_IsAvailable;
            set
            {
                // Listeners are told only on a real change: true followed by true raises nothing,
                // while false followed by true raises true.
                if (m_IsAvailable != value)
                {
                    m_IsAvailable = value;
                    OnAdsAvailabilityChanged?.Invoke(value);
                }
            }
        }

        public event Action<bool> OnAdsAvailabilityChanged;

        public AdsTP(ThirdPartyContext context) : base(context)
        {
            // by default we use the iron source actor
            m_UsedActor = Get<IronSourceTPA>();
        }

        public async void Initialize(AsyncProcessReport report)
        {
            // Initialize actors
            m_UsedActor.Initialize(report.AddProcess("ActorProcess", null, true));
            m_UsedActor.OnAdsAvailabilityChanged += ChangeAvailability;
            // Seeds the field directly, so no availability event fires for the starting value.
            m_IsAvailable = m_UsedActor?.IsAvailable() ?? false;
            // The actor's report is a sub-process of this one, and the parent is flagged with
            // SetAsWaitForNeededSubOperationToComplete instead of being completed here.
            report.SetAsWaitForNeededSubOperationToComplete();
        }

        public void ChangeAvailability(bool available)
        {
            IsAvailable = available;
        }

        public async void ShowRewardedVideo(AdContextSubCH adsHandler, AdsCallbacks callbacks)
        {
            // Each rejected request reports through the caller's error callback, logs, and leaves
            // the service state untouched.
            if (m_UsedActor == null)
            {
                callbacks.OnAdsError(new AdsTPErrorInfos("There is no actor plugged to the ads service"));
                Debug.LogError("There is no actor plugged to the ads service");
                return;
            }
            if (AdsInProcess)
            {
                callbacks.OnAdsError(new AdsTPErrorInfos("There is already an ads played"));
                Debug.LogError("There is already an ads played");
                return;
            }
            if (!adsHandler.ContextAvailability)
            {
                callbacks.OnAdsError(new AdsTPErrorInfos("The current context is not available for playing ads"));
                Debug.LogError("The current context is not available for playing ads");
                return;
            }
            m_Callbacks = callbacks;
            // Set before the await, so a second request during the 500 ms delay is rejected as
            // already playing.
            AdsInProcess = true;
            m_UsedActor.OnAdsCancel += OnAdsCancel;
            m_UsedActor.OnAdsFailed += OnAdsFailed;
            m_UsedActor.OnAdsSuccess += OnAdsSuccess;
            m_UsedActor.OnAdsOpened += OnAdsOpened;
            m_UsedActor.OnAdsClosed += OnAdsClosed;
            OnAdIsPlayed?.Invoke(true);
            await Task.Delay(500);
            m_UsedActor.ShowRewardedVideo(adsHandler.PlacementKey);
        }

        private void OnAdsSuccess()
        {
            // The callback runs before RemoveListeners clears m_Callbacks. AdsInProcess is still
            // true while it runs, so starting another ad from inside the callback is rejected.
            m_Callbacks.OnSuccess?.Invoke(new AdsTPSuccessInfos());
            // Unsubscribing here means only the first outcome the actor raises for a video reaches
            // the callbacks.
            RemoveListeners();
            OnAdIsPlayed?.Invoke(false);
        }

        private void OnAdsCancel()
        {
            m_Callbacks.OnUserCancel?.Invoke(new AdsTPCancelInfos("You canceled the ad before the end !"));
            RemoveListeners();
            OnAdIsPlayed?.Invoke(false);
        }

        private void OnAdsFailed(string error)
        {
            m_Callbacks.OnAdsError?.Invoke(new AdsTPErrorInfos("An error occured while playing Rewarded Video: " + error));
            RemoveListeners();
            OnAdIsPlayed?.Invoke(false);
        }

        /// <summary>
        /// Undoes every subscription made in ShowRewardedVideo and ends the in-process state, which
        /// allows the next request.
        /// </summary>
        private void RemoveListeners()
        {
            m_UsedActor.OnAdsCancel -= OnAdsCancel;
            m_UsedActor.OnAdsFailed -= OnAdsFailed;
            m_UsedActor.OnAdsSuccess -= OnAdsSuccess;
            m_UsedActor.OnAdsOpened -= OnAdsOpened;
            m_UsedActor.OnAdsClosed -= OnAdsClosed;
            m_Callbacks = null;
            AdsInProcess = false;
        }

        /// <summary>
        /// Passes the pause state to the actor; with no actor it only logs an error.
        /// </summary>
        public void OnApplicationPause(bool isPaused)
        {
            if (m_UsedActor == null)
            {
                Debug.LogError("AdsTP> OnApplicationPause> There is no actor defined.");
                return;
            }
            m_UsedActor.OnApplicationPause(isPaused);
        }
    }

    /// <summary>
    /// Holds the three outcome handlers for one rewarded-video request; AdsTP invokes at most one
    /// of them per accepted request.
    /// </summary>
    public class AdsCallbacks
    {
        public Action<AdsTPSuccessInfos> OnSuccess;
        public Action<AdsTPCancelInfos> OnUserCancel;
        public Action<AdsTPErrorInfos> OnAdsError;
        
        public AdsCallbacks(Action<AdsTPSuccessInfos> onSuccess, Action<AdsTPCancelInfos> onUserCancel, Action<AdsTPErrorInfos> onAdsError)
        {
            OnSuccess = onSuccess;
            OnUserCancel = onUserCancel;
            OnAdsError = onAdsError;
        }
    }

    /// <summary>
    /// Base for outcome payloads, carrying a read-only message that is empty when none is given.
    /// </summary>
    public abstract class AdsTPInfos
    {
        protected AdsTPInfos(string message = "")
        {
            Message = message;
        }
        
        public string Message { get; }
    }

    public class AdsTPSuccessInfos : AdsTPInfos
    {
        public AdsTPSuccessInfos() : base("OK") { }
    }

    public class AdsTPCancelInfos : AdsTPInfos
    {
        public AdsTPCancelInfos(string message) : base(message) { }
    }

    public class AdsTPErrorInfos : AdsTPInfos
    {
        public AdsTPErrorInfos(string message) : base(message) { }
    }
}
