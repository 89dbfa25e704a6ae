/*
 * Runs the transfer market screen, where a player is replaced by buying one from a rank batch.
 * PreOpenProcess caches ad availability. OnViewReady builds rank tabs, loads the first batch into
 * a list of replacement sub-controllers, and subscribes to view buttons and the club's market
 * timer; Destroy removes those same subscriptions. Tab changes, ad results and timer expiry all
 * reload a batch through LoadPlayerBatch. A successful purchase fires FTUE, popup and analytics
 * events, updates the highest recruited rank stat, and closes the screen.
 */
namespace Assets.Scripts.Game.ViewController.Player
{
  using Assets.LorriTra.Addons.Scripts.Services.Ads;
  using Assets.LorriTra.Addons.Scripts.Services.Analytics;
  using Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer;
  using Assets.LorriTra.Core.Scripts.Router.Controller;
  using Assets.LorriTra.Core.Scripts.Router.RouterBase;
  using Assets.LorriTra.Core.Scripts.Router;
  using Assets.LorriTra.Core.Scripts.Utils;
  using Assets.LorriTra.Core.Scripts.Utils.Errors;
  using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
  using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
  using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
  using Assets.Scripts.Game.Data.GameConfigurations.Players;
  using Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration;
  using Assets.Scripts.Game.Data.GameSaves;
  using Assets.Scripts.Game.Data.GameSaves.sub;
  using Assets.Scripts.Game.Data.GameSaves.sub.Club;
  using Assets.Scripts.Game.MediatorControllers;
  using Assets.Scripts.ViewController.Player;
  using Assets.Scripts.ViewController.Popups;

  using System.Collections.Generic;

  using UnityEngine;
  using UnityEngine.UI;

  [OpenOnce]
  public class TransferController : DelayViewController<TransferView>
  {
    private readonly PlayerSubGSH m_PlayerToReplace;
    private readonly ClubSubGSH m_ClubHandler;
    /// <summary>
    /// Builds one sub-controller per player in m_AvailablePlayersGSH through
    /// CreateReplacementSubController.
    /// </summary>
    private ListController<PlayerSubGSH, PlayerReplacementSubController> m_AvailablePlayersListController;
    /// <summary>
    /// Rank of the batch on screen; ad cancel, ad error and the timer refresh all reload this rank.
    /// </summary>
    private int m_CurrentDisplayedBatchRank;
    private List<PlayerSubGSH> m_AvailablePlayersGSH;
    private System.Action m_OnPlayerReplaced;
    private System.Action m_OnExitButtonClicked;
    private AdsTP m_Services;
    private AdContextSubCH m_AdContext;
    private bool m_IsContextAvailable;
    private bool m_IsAdWatchingAvailable;
    /// <summary>
    /// Set once a purchase succeeds, so further buy clicks do nothing before the screen closes.
    /// </summary>
    private bool m_IsBuying;
    public TransferController(ClubSubGSH clubHandler, PlayerSubGSH playerData, System.Action onPlayerReplaced = null, System.Action onExitButtonClicked = null)
    {
      this.RouteLayerType = Route.OverHidden;
      this.ViewID = "Transfer";

      m_ClubHandler = clubHandler;
      m_PlayerToReplace = playerData;
      m_OnPlayerReplaced = onPlayerReplaced;
      m_OnExitButtonClicked = onExitButtonClicked;
    }

    public override System.Collections.IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
    {
      m_Services = Services.Get<AdsTP>();
      m_AdContext = Config.GetCH<AdsServiceCH>().GetContext(AdsServiceCH.AdPlacement.RV_TransferBatch);
      // The ad context is usable only if its config allows it and the FTUE has unlocked transfer
      // batch ads.
      m_IsContextAvailable = m_AdContext.ContextAvailability && Mediators.GetMC<FtueManagementMC>().IsContentAvailable(Data.GameConfigurations.FTUE.sub.ContentAvailabilityTypes.RVAds_TransferMarketBatch);
      // Both flags are read once here and decide the ad button state when the view is ready;
      // nothing refreshes them later.
      m_IsAdWatchingAvailable = m_Services.IsAvailable;
      return base.PreOpenProcess(preLoadReport);
    }

    public override void OnViewReady()
    {
      base.OnViewReady();


      Mediators.GetMC<ClubManagementMC>().CheckRefreshDelayMinDuration(m_ClubHandler);

      m_View.IntroText = m_PlayerToReplace.IsFtuePlayer ? "Transfer_TopText_FTUE".Translate() : "Transfer_TopText".Translate(m_PlayerToReplace.Name);

      // Rank floor for the batch. For example, a rank 3 player with StartRank 1 gives max(3, 0) =
      // 3.
      int ftueBatchRank = Mathf.Max(m_PlayerToReplace.Rank, Config.GetCH<FtueCH>().StartRank - 1);
      int tabNumber = m_View.m_NumberOfTabsDisplayed;

      int buyableRankMax = Mediators.GetMC<ClubManagementMC>().GetBuyableRankMax();

      int maxRank = Config.GetCH<PlayerEconomicCH>().RankMax;
      // With that floor of 3, 4 tabs and buyableRankMax 6, the first tab is max(4, 6 - 4 + 1) = 4,
      // so the tabs cover ranks 4 to 7.
      int rankDisplayMin = Mathf.Max(ftueBatchRank + 1, buyableRankMax - tabNumber + 1);
      m_View.ClearTabs();
      for (int rank = rankDisplayMin; rank < rankDisplayMin + tabNumber; rank++)
      {
        // In that example the tab for rank 6 is the selected one. The third argument is false for
        // ranks above RankMax.
        m_View.CreateRankTab(rank, rank == Mathf.Max(ftueBatchRank + 1, buyableRankMax), rank <= maxRank);
      }

      // Matches the selected tab, with the floor also clamped into 1..RankMax; for the example
      // this is max(4, 6) = 6.
      m_CurrentDisplayedBatchRank = Mathf.Max(Mathf.Clamp(ftueBatchRank + 1, 1, maxRank), buyableRankMax);
      // The third argument is true unless the transfer cheat is on.
      m_AvailablePlayersGSH = m_ClubHandler.GetAvailablePlayerInTheMarket(m_CurrentDisplayedBatchRank, m_PlayerToReplace.JerseyNumber, !Mediators.GetMC<CheatMC>().TransferCheated);

      m_AvailablePlayersListController = new ListController<PlayerSubGSH, PlayerReplacementSubController>(m_AvailablePlayersGSH, CreateReplacementSubController);
      LoadDataSubController<ListView>(m_AvailablePlayersListController, m_View.PlayerList);

      // Each subscription made below is removed in Destroy.
      m_View.ReturnButton.onClick.AddListener(CloseTransferMarket);
      m_View.BackToHomeScreenButton.onClick.AddListener(BackToHomeScreen);
      m_View.OnTabSelected += LoadPlayerBatch;
      if (m_PlayerToReplace.IsFtuePlayer)
      {
        m_View.SetModeFtue();
      }


      m_ClubHandler.TimerMarket.OnTimeRemainingChange += RefreshViewTimer;
      m_ClubHandler.TimerMarket.OnTimerOver += RefreshBatch;

      Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.TransfertMarket);

      // The new batch button launches a rewarded ad. Its state shows ads only when both cached
      // flags are true.
      m_View.OnNewBatchPlayerClicked.AddListener(LaunchAd);
      m_View.StateAdsView = m_IsContextAvailable && m_IsAdWatchingAvailable ? Assets.Scripts.Game.Components.AdsStatesButtons.AdsButtonStates.Ads : Assets.Scripts.Game.Components.AdsStatesButtons.AdsButtonStates.NoAds;

    }

    private void RefreshBatchClicked()
    {
      // Called only after an ad is watched: it forces a new batch, then the scouting sequence
      // reloads the current rank.
      Mediators.GetMC<ClubManagementMC>().ForceNewBatchPlayer();
      RefreshBatch();
    }

    private void LaunchAd()
    {
      Mediators.GetMC<UserManagementMC>().LaunchAdGDPR(m_AdContext, new AdsCallbacks(_ => OnAdsWatched(),
      OnAdsCanceled,
      OnAdsError));
    }

    private void OnAdsWatched()
    {
      RefreshBatchClicked();

      Mediators.GetMC<UserManagementMC>().AdWatchedWithSuccess();


      Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "success");
    }

    private void OnAdsCanceled(AdsTPCancelInfos infos)
    {
      // Cancel and error both reload the current rank, open the ad error screen with the given
      // info, and report the outcome to analytics.
      LoadPlayerBatch(m_CurrentDisplayedBatchRank);
      this.GoTo(new AdErrorController(infos));

      Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "cancel");
    }
    private void OnAdsError(AdsTPErrorInfos infos)
    {
      LoadPlayerBatch(m_CurrentDisplayedBatchRank);
      this.GoTo(new AdErrorController(infos));

      Services.Get<AnalyticsTP>().EventAdRewardedVideoFinished(m_AdContext.PlacementKey, "error");
    }

    private void RefreshBatch()
    {
      // ScoutingTime is integer-divided by 1000, so 2500 gives 2. The batch loads only once the
      // view's scouting state calls back.
      m_View.EnterScoutingState(Config.GetCH<PlayerGenerationCH>().ScoutingTime / 1000L,
        delegate
        {
          LoadPlayerBatch(m_CurrentDisplayedBatchRank);
        });
    }

    private void RefreshViewTimer()
    {
      m_View.RefreshNewBatchTimer(m_ClubHandler.TimerMarket.RemainingTimeDelta, m_ClubHandler.TimerMarket.RemainingTimeInS);
    }

    private void LoadPlayerBatch(int rank)
    {
      m_CurrentDisplayedBatchRank = rank;
      // The field is replaced before ChangeData so that CreateReplacementSubController indexes
      // into the new list.
      m_AvailablePlayersGSH = m_ClubHandler.GetAvailablePlayerInTheMarket(rank, m_PlayerToReplace.JerseyNumber, !Mediators.GetMC<CheatMC>().TransferCheated);

      m_AvailablePlayersListController.ChangeData(m_AvailablePlayersGSH, true);
      // Every sub-controller then redraws with the new data.
      m_AvailablePlayersListController.m_ControllerList.ForEach((PlayerReplacementSubController controller) => controller.UpdateView());
    }

    /// <summary>
    /// Each sub-controller gets the club, its own player, the purchase callback and the player
    /// being replaced.
    /// </summary>
    private PlayerReplacementSubController CreateReplacementSubController(int index) => new PlayerReplacementSubController(m_ClubHandler, m_AvailablePlayersGSH[index], BuyPlayer, m_PlayerToReplace);

    private void BuyPlayer(PlayerSubGSH newPlayer)
    {
      if (m_IsBuying)
      {
        return;
      }

      // If the purchase fails nothing changes, and the player can try again.
      if (Mediators.GetMC<ClubManagementMC>().TryBuyAndReplacePlayer(m_PlayerToReplace, newPlayer, m_ClubHandler))
      {
        m_IsBuying = true;
        Mediators.GetMC<FtueManagementMC>().ValidTrigger(FtueCheckTypes.BuyPlayer);
        Mediators.GetMC<ServicesMC>().SendEvent(ServicesMC.PopupEvent.NewPlayerRecruited);
        m_View.PlayPlayerRecruited();
        Services.Get<AnalyticsTP>().EventPlayerRecruited(m_PlayerToReplace.ConfigPosition.ID, newPlayer.Rank, m_PlayerToReplace.Rank);

        // Tracks the highest rank ever recruited, and reports each time that record rises.
        if (newPlayer.Rank > GameSave.GetGSH<LocalUserGSH>().Stats_PlayerCardRankMax)
        {
          GameSave.GetGSH<LocalUserGSH>().Stats_PlayerCardRankMax = newPlayer.Rank;
          Services.Get<AnalyticsTP>().EventNewPlayerCardRankThresholdReached(newPlayer.Rank);
        }
        // The caller's callback runs before the screen closes.
        m_OnPlayerReplaced?.Invoke();
        CloseTransferMarket();
      }
    }

    private void CloseTransferMarket()
    {
      // The two exits differ in dismiss state index, 1 here and 0 for the home button. Only the
      // home button calls the exit callback.
      m_View.m_DismissStateIndex = 1;
      Close(this);
    }

    private void BackToHomeScreen()
    {
      m_View.m_DismissStateIndex = 0;
      m_OnExitButtonClicked?.Invoke();
      Close(this);
    }

    public override void Destroy()
    {
      m_View.ReturnButton.onClick.RemoveListener(CloseTransferMarket);
      m_View.BackToHomeScreenButton.onClick.RemoveListener(BackToHomeScreen);
      m_View.OnTabSelected -= LoadPlayerBatch;
      m_View.OnNewBatchPlayerClicked.RemoveListener(LaunchAd);

      m_ClubHandler.TimerMarket.OnTimeRemainingChange -= RefreshViewTimer;
      m_ClubHandler.TimerMarket.OnTimerOver -= RefreshBatch;

      base.Destroy();
    }
  }
}
