/*
 * Runs the user level-up popup. It shows the current and next level with the club logo, works out
 * a reward from the current level, and lets the user multiply that reward by watching rewarded ads
 * before collecting. PreOpenProcess must run before OnViewReady because it fetches the ads
 * service, the config and the ad context used everywhere else. Each successful ad multiplies the
 * reward by the next configured factor, up to a chained-ad limit. Collecting confirms the level-up
 * with the final reward, saves and closes. Ads and internet availability events keep the ads
 * button state up to date until Destroy.
 */
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameSaves.sub.User;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.MediatorControllers;
using System.Collections;
using UnityEngine;
using static Assets.Scripts.Game.Data.GameConfigurations.AdsService.AdsServiceCH;

namespace Assets.Scripts.ViewController.Popups.UserLevelling
{
    public class UserLevellingPopUpController : DelayViewController<UserLevellingPopUpView>
    {
        /// <summary>
        /// The product of every ad factor applied so far; it starts at 1, which shows no bonus.
        /// </summary>
        private int m_TotalRewardMultiplier = 1;

        /// <summary>
        /// Holds the reward after all multipliers so far, and is the amount passed to
        /// ConfirmLevelUp.
        /// </summary>
        private double m_Reward;
        private readonly int m_CurrentClubIndex;
        private AdsTP m_AdsService { get; set; }
        private AdsServiceCH AdsServiceConfig { get; set; }
        private int m_WatchedAdsCount;
        private AdContextSubCH m_AdContext;
        /// <summary>
        /// True only when the ad context is enabled in config and the content check for level-up
        /// ads also passes.
        /// </summary>
        private bool m_IsContextAvailable;

        private UserSubGSH User { get; }
        private ClubSubGSH Club { get; }

        public UserLevellingPopUpController(UserSubGSH user, ClubSubGSH club)
        {
            ViewID = "UserLevelUp";
            RouteLayerType = Route.OverHidden;
            User = user;
            Club = club;
        }

        #region Inherited Methods
        public override void OnViewReady()
        {
            //Setting club logo
            m_View.m_ClubLogo.CopyContent(Club.Appearance.ClubLogoPrefab);
            m_View.m_ClubLogo.ApplyColor(Club.Appearance.ClubColors);

            base.OnViewReady();
            // User.Level is read before the level-up is confirmed; for example, level 4 shows "4"
            // as the previous level and "5" as the new one.
            m_View.PreviousLevel = User.Level;
            m_View.Level = User.Level + 1;

            // The reward is based on the level before the level-up.
            double reward = Mediators.GetMC<ClubManagementMC>().CalculateUserXpLevelUpReward(User.Level);
            m_Reward = reward;

            // When the context is unavailable, the buttons stay in NoAds, because
            // UpdateAdsAvailabilityState returns early for every later event.
            if (m_IsContextAvailable)
                UpdateAdsAvailabilityState(m_AdsService.IsAvailable);
            else
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.NoAds);


            m_View.AdsStatesButtons.OnCollectClicked.AddListener(ConfirmLevelUp);
            m_View.AdsStatesButtons.OnMultiplyClicked.AddListener(WatchAd);

            RefreshView();

            // Both events share one handler that ignores its argument and reads both availability
            // states again.
            m_AdsService.OnAdsAvailabilityChanged += UpdateAdsAvailabilityState;
            Mediators.GetMC<ServicesMC>().OnInternetAvailabilityChanged += UpdateAdsAvailabilityState;
        }
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            m_AdsService = Services.Get<AdsTP>();
            AdsServiceConfig = Config.GetCH<AdsServiceCH>();
            m_AdContext = AdsServiceConfig.GetContext(AdsServiceCH.AdPlacement.RV_UserLevelUp);
            m_IsContextAvailable =
                m_AdContext.ContextAvailability &&
                Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.RVAds_UserLevelUp);
            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.UserLevelUp);

            preLoadReport.CompleteProcess(ErrorTypes.OK);
            yield break;
        }
        #endregion
        #region Customs Methods
        /// <summary>
        /// Confirms, sends the popup event, saves and closes, then logs analytics with whatever
        /// User.Level holds after the confirmation.
        /// </summary>
        private void ConfirmLevelUp()
        {
            Mediators.GetMC<UserManagementMC>().ConfirmLevelUp(m_Reward);
            Mediators.GetMC<ServicesMC>().SendEvent(ServicesMC.PopupEvent.UserLevelUp);
            Mediators.GetMC<UserManagementMC>().Save(true);

            Close(this,false);

            Services.Get<AnalyticsTP>().EventUserLevelUp(User.Level);
        }
        #region Ads
        private void WatchAd()
        {
            // Ignores taps while an ad is already running, so a double tap cannot start two ads.
            if (m_AdsService.AdsInProcess)
                return;

            Mediators.GetMC<UserManagementMC>().LaunchAdGDPR(
                m_AdContext,
                new AdsCallbacks(OnWatchedAdSuccess, OnWatchedAdCancel, OnWatchedAdError));
        }
        private void OnWatchedAdSuccess(AdsTPSuccessInfos adsInfo)
        {
            // The factor is chosen by how many ads have been watched so far. For example, with
            // factors 2 then 3, a reward of 100 becomes 200 and then 600, for a total multiplier
            // of 6.
            int rewardMultiplier =
                AdsServiceConfig.m_ContextVariablesHandler.GetLevelUpRewardMultiplierByIndex(m_WatchedAdsCount);
            m_TotalRewardMultiplier *= rewardMultiplier;
            m_Reward *= rewardMultiplier;
            m_WatchedAdsCount++;

            RefreshView();

            Mediators.GetMC<UserManagementMC>().AdWatchedWithSuccess();
            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "success");
        }

        /// <summary>
        /// Cancel and error both open the ad error popup and leave the reward and counters
        /// unchanged.
        /// </summary>
        private void OnWatchedAdCancel(AdsTPCancelInfos adsInfo)
        {
            GoTo(new AdErrorController(adsInfo));

            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "cancel");
        }

        private void OnWatchedAdError(AdsTPErrorInfos adsInfo)
        {
            GoTo(new AdErrorController(adsInfo));

            Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "error");
        }
        #endregion
        private void RefreshView()
        {
            RevenueGenerationMC rgMC = Mediators.GetMC<RevenueGenerationMC>();
            m_View.Reward = rgMC.GetDisplayForm(m_Reward);
            m_View.TotalMultiplyFactor = m_TotalRewardMultiplier;

            // Uses the same index OnWatchedAdSuccess will use next, so the button shows the factor
            // the next ad will actually apply.
            int nextMultiplierFactor = AdsServiceConfig.m_ContextVariablesHandler.GetLevelUpRewardMultiplierByIndex(m_WatchedAdsCount);
            m_View.AdsStatesButtons.NextMultiplyFactor = nextMultiplierFactor;

            // For example, with a limit of 2, after two ads the count is 2, which is not below 2,
            // so watching is disabled.
            bool canWatchAd =
                (m_WatchedAdsCount < AdsServiceConfig.m_ContextVariablesHandler.LevelUpChainedAdsCount) &&
                m_IsContextAvailable;
            m_View.AdsStatesButtons.CanWatchAd = canWatchAd;
        }
        public override void Destroy()
        {
            m_AdsService.OnAdsAvailabilityChanged -= UpdateAdsAvailabilityState;
            Mediators.GetMC<ServicesMC>().OnInternetAvailabilityChanged -= UpdateAdsAvailabilityState;

            m_View.AdsStatesButtons.OnCollectClicked.RemoveListener(ConfirmLevelUp);
            m_View.AdsStatesButtons.OnMultiplyClicked.RemoveListener(WatchAd);

            base.Destroy();
        }
        /// <summary>
        /// Ads available gives Ads; otherwise, internet available gives LoadingAds, and no internet
        /// gives AdsButDisabled.
        /// </summary>
        private void UpdateAdsAvailabilityState(bool val)
        {
            if (!m_IsContextAvailable)
                return;
            Debug.Log($"UpdateAdsAvailabilityState => AdsService (user leveling): {m_AdsService.IsAvailable}, Internet:{Mediators.GetMC<ServicesMC>().InternetAvailability}");
            if (m_AdsService.IsAvailable)
            {
                m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.Ads);
            }
            else
            {
                if (Mediators.GetMC<ServicesMC>().InternetAvailability)
                {
                    m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.LoadingAds);
                }
                else
                {
                    m_View.AdsStatesButtons.SetGraphicalState(AdsStatesButtons.AdsButtonStates.AdsButDisabled);
                }
            }
        }
        #endregion
    }
}
