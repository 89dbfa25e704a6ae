/*
 * Popup controller for a return after time away. It shows the offline duration and the revenue
 * earned meanwhile, and offers chained rewarded ads that each multiply the reward. PreOpenProcess
 * gathers the save, ads service and ad context, and OnViewReady fills the view and subscribes to
 * button, ad and internet events. Collecting applies the accumulated multiplier to every club's
 * players, clears the AFK values, saves and closes. Destroy removes the subscriptions and runs the
 * caller's close callback.
 */
using System;
using System.Collections;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using UnityEngine;


namespace Assets.Scripts.ViewController.Popups
{
    public class AFKReturnController : DelayViewController<AFKReturnView>
    {
        GlobalGSH m_GlobalGSH;
        AdsTP m_AdsService;
        AdContextSubCH m_AdContext;
        /// <summary>
        /// Ads are offered only when the placement context is available and the FTUE has unlocked
        /// AFK income ads.
        /// </summary>
        bool m_IsContextAvailable;
        int m_WatchedAdsCount;
        /// <summary>
        /// Product of the factors from every watched ad. It starts at 1, so collecting with no ads
        /// leaves amounts unchanged.
        /// </summary>
        int m_TotalRewardMultiplier = 1;
        Action m_OnAFKPopupClosed;

        public AFKReturnController( Action OnAFKPopupClosed )
        {
            ViewID              = "PopupAfk";
            RouteLayerType      = LorriTra.Core.Scripts.Router.Route.Over;
            m_OnAFKPopupClosed  = OnAFKPopupClosed;
        }

        public override IEnumerator PreOpenProcess( AsyncProcessReport preLoadReport )
        {
            m_GlobalGSH             = GameSave.GetGSH<GlobalGSH>();
            m_AdsService            = Services.Get<AdsTP>();
            m_AdContext             = Config.GetCH<AdsServiceCH>().GetContext(AdsServiceCH.AdPlacement.RV_AFKPopup);
            m_IsContextAvailable    = m_AdContext.ContextAvailability && Mediators.GetMC<FtueManagementMC>().IsContentAvailable(Game.Data.GameConfigurations.FTUE.sub.ContentAvailabilityTypes.RVAds_AFKIncome);

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.AFKPopup);
            
            return base.PreOpenProcess(preLoadReport);
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            if (m_IsContextAvailable) {
                // The bool argument is ignored; see UpdateAdsAvailabilityState.
                UpdateAdsAvailabilityState(m_AdsService.IsAvailable);
            }
            else {
                // With no context, NoAds stays in place, because UpdateAdsAvailabilityState
                // returns early in that case.
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.NoAds);
            }

            // AfkTime is taken as seconds and truncated. For example, 3725.9 shows as 1 h 2 min 5
            // s.
            m_View.TimeOffline = new TimeSpan(0,0, (int)m_GlobalGSH.AfkTime);
            m_View.IncomeGenerated = Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(m_GlobalGSH.AfkRevenueAmount);

            // Index 0 gives the factor the first ad will apply.
            m_View.AdsStatesButtons.NextMultiplyFactor = Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler.GetAfkIncomeRewardMultiplierByIndex(m_WatchedAdsCount);

            m_View.AdsStatesButtons.OnCollectClicked.AddListener(LetsCollect);
            m_View.AdsStatesButtons.OnMultiplyClicked.AddListener(LaunchAd);

            // One handler serves both the ad and the internet events.
            m_AdsService.OnAdsAvailabilityChanged += UpdateAdsAvailabilityState;
            Mediators.GetMC<ServicesMC>().OnInternetAvailabilityChanged += UpdateAdsAvailabilityState;
        }

        void LetsCollect()
        {
            // Applies the total multiplier to each available player amount in every active club.
            // For example, a factor of 6 turns 10 into 60.
            m_GlobalGSH.m_ActiveClubsHandlers.ForEach(club=> 
                club.m_AvailablePlayers.ForEach(player=>
                    player.AvailableAmount *= m_TotalRewardMultiplier));
            
            // The AFK amounts are cleared so that the same absence is not rewarded again.
            m_GlobalGSH.AfkRevenueAmount = 0f;
            m_GlobalGSH.AfkTime = 0f;
            m_GlobalGSH.LastUserPresenceDate = DorrobexDate.Now;
            Mediators.GetMC<RevenueGenerationMC>().GenerateRevenue = true;

			// Restarts only the since-launch-or-AFK timer, not SessionStartingTime.
			m_GlobalGSH.UserInfos.SessionStartingTime_SinceLaunchOrAFKPopup = DorrobexDate.NowLong;
			
            Mediators.GetMC<UserManagementMC>().Save(true);
            Close(this);
        }
        
        void LaunchAd()
        {
            Mediators.GetMC<UserManagementMC>().LaunchAdGDPR(m_AdContext, new AdsCallbacks(infos=> OnAdsWatched(), OnAdsCanceled, OnAdsError));
        }

        /// <summary>
        /// The multiplier for the current index is applied before the counter advances. For
        /// example, with factors 2 then 3, the first ad gives a total of 2 with next 3, and the
        /// second gives a total of 6. The displayed income is AfkRevenueAmount × 6.
        /// </summary>
        void OnAdsWatched()
        {
            var adsTimeFactor = Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler.GetAfkIncomeRewardMultiplierByIndex(m_WatchedAdsCount);
            
            m_TotalRewardMultiplier *= adsTimeFactor;
            var afkAmount = m_GlobalGSH.AfkRevenueAmount * m_TotalRewardMultiplier;
            m_View.IncomeGenerated = Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(afkAmount);


            m_WatchedAdsCount++;
            
            adsTimeFactor = Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler.GetAfkIncomeRewardMultiplierByIndex(m_WatchedAdsCount);

            m_View.TotalMultiplyFactor = m_TotalRewardMultiplier;
            m_View.AdsStatesButtons.NextMultiplyFactor = adsTimeFactor;

            // For example, with a chained count of 2, the button turns off after the second ad.
            bool canWatchAd = m_WatchedAdsCount < Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler.AfkIncomeChainedAdsCount && m_IsContextAvailable;
            m_View.AdsStatesButtons.CanWatchAd = canWatchAd;
            Mediators.GetMC<UserManagementMC>().AdWatchedWithSuccess();
            
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "success");
        }

        /// <summary>
        /// The multiplier and counter are unchanged, so the player can retry from the same step.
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
        /// Unsubscribes before invoking the close callback and before the base teardown, which
        /// relies on m_View still being set.
        /// </summary>
        public override void Destroy()
        {
            m_AdsService.OnAdsAvailabilityChanged -= UpdateAdsAvailabilityState;
            Mediators.GetMC<ServicesMC>().OnInternetAvailabilityChanged -= UpdateAdsAvailabilityState;

            m_View.AdsStatesButtons.OnCollectClicked.RemoveListener(LetsCollect);
            m_View.AdsStatesButtons.OnMultiplyClicked.RemoveListener(LaunchAd);

            m_OnAFKPopupClosed?.Invoke();
            
            base.Destroy();
        }
        
        /// <summary>
        /// Re-reads both states instead of trusting the argument. Ad availability wins, then
        /// internet (loading), otherwise the button is disabled.
        /// </summary>
        void UpdateAdsAvailabilityState(bool _)
        {
            if (!m_IsContextAvailable) return;
            Debug.Log($"UpdateAdsAvailabilityState => AdsService: {m_AdsService.IsAvailable}, Internet:{Mediators.GetMC<ServicesMC>().InternetAvailability}");

            if (m_AdsService.IsAvailable) {
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.Ads);
            }
            else if (Mediators.GetMC<ServicesMC>().InternetAvailability) {
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.LoadingAds);
            }
            else {
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.AdsButDisabled);
            }
        }
    }
}
