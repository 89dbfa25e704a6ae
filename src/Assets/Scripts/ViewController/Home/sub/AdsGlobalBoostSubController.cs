/*
 * Drives the home screen's global-boost panel from the RV_GlobalBoost ad placement. OnViewReady
 * gathers the ad context, its variables and the saved global data, and pushes the duration and
 * factor to the view. It also subscribes to timer, progress, FTUE content, ad availability and
 * view-enable events, each of which recomputes the timer or the state; Destroy removes the same
 * subscriptions. Either watch button starts an ad through the user-management mediator. The
 * success callback updates the boost, cancel and error open the ad error screen, and each reports
 * its outcome to analytics.
 */
using Assets.LorriTra.Addons.Scripts;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.ViewController.Popups;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;

namespace Assets.Scripts.ViewController.Home.sub
{
    public class AdsGlobalBoostSubController : SubController<AdsGlobalBoostSubView>
    {
        private AdContextSubCH m_AdContext;
        private AdContextVariablesSubCH m_AdContextVariables;
        private GlobalGSH m_GlobalData;

        public override void OnViewReady()
        {
            base.OnViewReady();
            m_AdContext = Config.GetCH<AdsServiceCH>().GetContext(AdsServiceCH.AdPlacement.RV_GlobalBoost);
            m_AdContextVariables = Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler;
            m_GlobalData = GameSave.GetGSH<GlobalGSH>();
            m_GlobalData.GlobalBoost.OnTimeRemainingChange += RefreshTimer;
            m_GlobalData.OnGlobalBoostProgressChange += GlobalBoostIndexChanged;
            
            m_View.OnWatchClicked.AddListener(OnWantPlayAds);
            m_View.OnWatchMoreClicked.AddListener(OnWantPlayAds);
            m_View.GlobalBoostDuration = m_GlobalData.GlobalBoost.Duration;
            // The factor is read once here; only the duration and remaining time are refreshed
            // later.
            m_View.BoostFactor = m_AdContextVariables.GlobalBoostFactor;
            
            Mediators.GetMC<FtueManagementMC>().OnContentAvailable += OnContentAvailable;
            Services.Get<AdsTP>().OnAdsAvailabilityChanged += AdsAvailabilityChanged;
            
            RefreshTimer();
            // Initial state; SetState runs again each time the view is enabled.
            SetState();
            m_View.OnViewEnable += SetState;
        }

        private void OnContentAvailable(ContentAvailabilityTypes type)
        {
            // Only the global-boost content type matters, and only while the panel is in NoWatch;
            // other states are left to the other triggers.
            if (type == ContentAvailabilityTypes.RVAds_GlobalBoost &&
                m_View.m_State == AdsGlobalBoostSubView.AdsGlobalBoostState.NoWatch)
            {
                SetState();
            }
        }
        
        private void OnWantPlayAds()
        {
            Mediators.GetMC<UserManagementMC>().LaunchAdGDPR(m_AdContext, new AdsCallbacks(OnAdsWatched, OnAdsCanceled, OnAdsError));
        }

        private void GlobalBoostIndexChanged(int index)
        {
            SetState();
        }
        
        private void SetState()
        {
            // The cases, with a GlobalBoostCount of 3: when the placement, the ads service or the
            // FTUE content is unavailable, the result is NoWatchButBoost if the index is above 0,
            // else NoWatch. Otherwise, index 0 gives Watch, 1 or 2 give IncrementWatch, and 3 or
            // more give NoWatchButBoost.
            AdsGlobalBoostSubView.AdsGlobalBoostState state = AdsGlobalBoostSubView.AdsGlobalBoostState.Watch;
            
            if (!m_AdContext.ContextAvailability ||
                !Services.Get<AdsTP>().IsAvailable ||
                !Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.RVAds_GlobalBoost))
            {
                if (m_GlobalData.GlobalBoostIndex > 0)
                {
                    state = AdsGlobalBoostSubView.AdsGlobalBoostState.NoWatchButBoost;
                }
                else
                {
                    state = AdsGlobalBoostSubView.AdsGlobalBoostState.NoWatch;
                }
            }
            else if (m_GlobalData.GlobalBoostIndex > 0 && 
                m_GlobalData.GlobalBoostIndex >= Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler.GlobalBoostCount)
            {
                state = AdsGlobalBoostSubView.AdsGlobalBoostState.NoWatchButBoost;
            }
            else if (m_GlobalData.GlobalBoostIndex > 0)
            {
                state = AdsGlobalBoostSubView.AdsGlobalBoostState.IncrementWatch;
            }
            
            // The next boost's added duration is looked up only while the index is below the
            // count, so at the cap the view keeps the last value; it is set before ApplyState,
            // which writes it into the button texts.
            if (m_GlobalData.GlobalBoostIndex < m_AdContextVariables.GlobalBoostCount)
            {
                m_View.m_BoostAddDuration =
                    m_AdContextVariables.GetBoostDurationByIndex(m_GlobalData.GlobalBoostIndex);
            }
            m_View.ApplyState(state);
        }

        private void RefreshTimer()
        {
            m_View.BoostTimeRemaining = m_GlobalData.GlobalBoost.RemainingTime;
        }
        
        private void OnAdsWatched(AdsTPSuccessInfos adsInfo)
        {
            Mediators.GetMC<RevenueGenerationMC>().AddGlobalBoostCap();
            SetState();

            // The duration is sent again because the view's progress bar divides the remaining
            // time by it.
            m_View.GlobalBoostDuration = m_GlobalData.GlobalBoost.Duration;

            Mediators.GetMC<UserManagementMC>().AdWatchedWithSuccess();
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "success");
        }

        private void OnAdsCanceled(AdsTPCancelInfos adsInfo)
        {
            // Cancel and error both open AdErrorController with the service's info object and
            // report their own outcome string.
            GoTo(new AdErrorController(adsInfo));
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "cancel");
        }

        private void OnAdsError(AdsTPErrorInfos adsInfo)
        {
            GoTo(new AdErrorController(adsInfo));
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "error");
        }
        
        private void AdsAvailabilityChanged(bool available)
        {
            SetState();
        }

        /// <summary>
        /// Removes every subscription made in OnViewReady before the base teardown.
        /// </summary>
        public override void Destroy()
        {
            Mediators.GetMC<FtueManagementMC>().OnContentAvailable -= OnContentAvailable;
            m_GlobalData.OnGlobalBoostProgressChange -= GlobalBoostIndexChanged;
            m_GlobalData.GlobalBoost.OnTimeRemainingChange -= RefreshTimer;
            m_View.OnWatchClicked.RemoveListener(OnWantPlayAds);
            m_View.OnWatchMoreClicked.RemoveListener(OnWantPlayAds);
            Services.Get<AdsTP>().OnAdsAvailabilityChanged -= AdsAvailabilityChanged;
            m_View.OnViewEnable -= SetState;
            
            base.Destroy();
        }
    }
}
