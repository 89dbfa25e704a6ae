/*
 * Controls the recap popup shown after a frenzy event, where the player collects the chest amount
 * or watches rewarded ads to multiply it. The constructor takes the club save handler, the event
 * type and the callback that receives the final multiplier. PreOpenProcess resolves services and
 * decides whether the ad context is usable, OnViewReady fills the view and subscribes to ads and
 * internet availability changes, and Destroy removes those subscriptions. Each successful ad
 * multiplies a running total and updates the displayed amount until the chained ad limit is
 * reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.FrenzyMode.sub;
using Assets.Scripts.ViewController;
using Assets.Scripts.ViewController.Popups;
using UnityEngine.Events;

namespace Assets.Scripts.Game.ViewController.FrenzyMode
{
    /// <summary>
    ///     Permet de gérer la fenêtre qui apparaîtra à la fin du FrenzyMode
    /// </summary>
    public class FrenzyRecapController : DelayViewController<FrenzyRecapView>
    {
        private GlobalGSH m_GlobalGSH;
        private AdsTP m_AdsService;
        private AdContextSubCH m_AdContext;
        private bool m_IsContextAvailable;
        /// <summary>
        /// Number of successful ads so far; it is also the index of the next multiplier read from
        /// the config.
        /// </summary>
        private int m_WatchedAdsCount = 0;

        private ClubSubGSH m_ClubGSH;
        private SpecialCollectionEvent m_EventType;
        private AdsServiceCH m_AdsServiceConfig;
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            m_GlobalGSH = GameSave.GetGSH<GlobalGSH>();
            m_AdsService = Services.Get<AdsTP>();
            m_AdsServiceConfig = Config.GetCH<AdsServiceCH>();
            // Daily events use their own ad placement; every other event type uses the special
            // collection placement.
            m_AdContext = m_AdsServiceConfig.GetContext(m_EventType == SpecialCollectionEvent.Daily ? AdsServiceCH.AdPlacement.RV_DailyEventRecap : AdsServiceCH.AdPlacement.RV_SpecialCollectionEventRecap);
            // Ads are offered only when the placement's context is available and the FTUE content
            // for frenzy recap ads is unlocked; this flag gates every ad state change below.
            m_IsContextAvailable = m_AdContext.ContextAvailability && Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.RVAds_FrenzyRecap);
            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.FrenzyRecap);
            return base.PreOpenProcess(preLoadReport);
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            // Shows the ad button state from current availability, or the no-ads state when the
            // context is unavailable.
            if (m_IsContextAvailable)
                UpdateAdsAvailabilityState(m_AdsService.IsAvailable);
            else
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.NoAds);

            m_View.AmountIncomeFrenzy = Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(m_ClubGSH.FrenzyChestAmount);
            // Shows the multiplier the first ad would give, read at index 0.
            m_View.AdsStatesButtons.NextMultiplyFactor = m_AdsServiceConfig.m_ContextVariablesHandler.GetFrenzyIncomeRewardMultiplierByIndex(m_WatchedAdsCount);
            m_View.AdsStatesButtons.OnCollectClicked.AddListener(LetsCollect);
            m_View.AdsStatesButtons.OnMultiplyClicked.AddListener(LaunchAd);
            m_AdsService.OnAdsAvailabilityChanged += UpdateAdsAvailabilityState;
            // Both events feed the same handler, which ignores its argument and rereads both
            // availability flags.
            Mediators.GetMC<ServicesMC>().OnInternetAvailabilityChanged += UpdateAdsAvailabilityState;
            m_View.SetTextByEvent(m_EventType);
        }

        public FrenzyRecapController(ClubSubGSH clubHandler, Action<int> onRecapPopupCollected, SpecialCollectionEvent eventType)
        {
            ViewID = "FrenzyRecap";
            RouteLayerType = Route.Over;
            m_ClubGSH = clubHandler;
            m_EventType = eventType;
            OnRecapPopupCollected = onRecapPopupCollected;
        }

        private int m_TotalRewardMultiplier = 1;
        private event Action<int> OnRecapPopupCollected;

        /// <summary>
        /// Passes the multiplier held by the buttons component, not m_TotalRewardMultiplier, then
        /// saves and closes the popup.
        /// </summary>
        void LetsCollect()
        {
            OnRecapPopupCollected?.Invoke(m_View.AdsStatesButtons.TotalMultiplyFactor);
            Mediators.GetMC<UserManagementMC>().Save(true);
            Close(this, false);
        }

        void LaunchAd()
        {
            Mediators.GetMC<UserManagementMC>().LaunchAdGDPR(m_AdContext, new AdsCallbacks(infos => OnAdsWatched(), OnAdsCanceled, OnAdsError));
        }

        /// <summary>
        /// Each ad multiplies the running total by the config multiplier at index
        /// m_WatchedAdsCount. With multipliers 2 then 3 and a chest of 100, the first ad shows 200
        /// and offers 3 next; the second shows 600. Another ad stays possible while the count is
        /// below FrenzyIncomeChainedAdsCount and the context is available.
        /// </summary>
        void OnAdsWatched()
        {
            int nextAdIndex = m_AdsServiceConfig.m_ContextVariablesHandler.GetFrenzyIncomeRewardMultiplierByIndex(m_WatchedAdsCount);
            m_TotalRewardMultiplier *= nextAdIndex;
            var newAmount = m_ClubGSH.FrenzyChestAmount * m_TotalRewardMultiplier;
            m_View.AmountIncomeFrenzy = Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(newAmount);
            m_WatchedAdsCount += 1;
            nextAdIndex = m_AdsServiceConfig.m_ContextVariablesHandler.GetFrenzyIncomeRewardMultiplierByIndex(m_WatchedAdsCount);
            m_View.TotalMultiplyFactor = m_TotalRewardMultiplier;
            m_View.AdsStatesButtons.NextMultiplyFactor = nextAdIndex;
            var canWatchAgain = m_WatchedAdsCount < m_AdsServiceConfig.m_ContextVariablesHandler.FrenzyIncomeChainedAdsCount && m_IsContextAvailable;
            m_View.AdsStatesButtons.CanWatchAd = canWatchAgain;
            Mediators.GetMC<UserManagementMC>().AdWatchedWithSuccess();
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "success");
        }

        /// <summary>
        /// Cancel and error both route to the ad error screen and differ only in the analytics
        /// result string.
        /// </summary>
        void OnAdsCanceled(AdsTPCancelInfos infos)
        {
            GoTo(new AdErrorController(infos));
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "cancel");
        }

        void OnAdsError(AdsTPErrorInfos infos)
        {
            GoTo(new AdErrorController(infos));
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "error");
        }

        /// <summary>
        /// Removes the service and mediator subscriptions and button listeners added in OnViewReady
        /// before the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            m_AdsService.OnAdsAvailabilityChanged -= UpdateAdsAvailabilityState;
            Mediators.GetMC<ServicesMC>().OnInternetAvailabilityChanged -= UpdateAdsAvailabilityState;
            m_View.AdsStatesButtons.OnCollectClicked.RemoveListener(LetsCollect);
            m_View.AdsStatesButtons.OnMultiplyClicked.RemoveListener(LaunchAd);
            base.Destroy();
        }

        /// <summary>
        /// The order of checks sets priority: ads ready shows the ad button, otherwise a working
        /// internet connection shows loading, otherwise the button is shown disabled. Nothing
        /// changes when the context is unavailable, leaving the no-ads state set in OnViewReady.
        /// </summary>
        private void UpdateAdsAvailabilityState(bool _)
        {
            if (!m_IsContextAvailable)
                return;
            UnityEngine.Debug.Log($"UpdateAdsAvailabilityState => AdsService: {m_AdsService.IsAvailable}, Internet:{Mediators.GetMC<ServicesMC>().InternetAvailability}");
            if (m_AdsService.IsAvailable)
            {
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.Ads);
                return;
            }

            if (Mediators.GetMC<ServicesMC>().InternetAvailability)
            {
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.LoadingAds);
                return;
            }

            m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.AdsButDisabled);
        }
    }
}
