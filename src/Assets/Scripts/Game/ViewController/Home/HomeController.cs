/*
 * Drives the home screen. It loads the active club's player cards into a list, places them on the
 * selected formation, and reacts to formation changes, player replacement, AFK returns, sharing
 * and settings. PreOpenProcess has to run before OnViewReady, because it opens the header and
 * footer, picks the club and fills the formation dropdown that OnViewReady and AssignPosition
 * read. While the screen has focus, one coroutine polls each second for a collection event and
 * spawns a launcher whose callbacks move the view and every card into frenzy mode and back, and
 * another loops over FTUE triggers to show tutorial hints. Losing focus stops both coroutines, and
 * Destroy removes the six subscriptions made in OnViewReady.
 */
using Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.ViewController.FrenzyMode;
using Assets.Scripts.Game.ViewController.Home.sub;
using Assets.Scripts.ViewController.Home;
using Assets.Scripts.ViewController.Home.sub;
using Assets.Scripts.ViewController.Popups.ClubDetails.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.ViewController.Player.Card;
using Assets.Scripts.Game.ViewController.ShareView;
using Assets.Scripts.ViewController.Popups;
using Assets.Scripts.Game.ViewController.Popups.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.Sounds;
using Assets.LorriTra.Core.Scripts.Sounds;

namespace Assets.Scripts.Game.ViewController.Home
{
    [OpenOnce]
    public class HomeController : BasicBehaviourController<HomeView>
    {
        #region variables
        /// <summary>
        /// Club whose players are shown; assigned in PreOpenProcess from the club index selected in
        /// ClubManagementMC, so it is null until that coroutine has passed its header/footer wait.
        /// </summary>
        ClubSubGSH m_CurrentClub;

        ServicesSubGSH m_ServiceSubGsh;
        GlobalGSH m_GlobalGSH;
        UserManagementMC m_UserManagement;
        FtueManagementMC m_FtueManagement;
        ClubManagementMC m_ClubManagement;
        
        PlayerEconomicCH m_ConfigPlayer;

        /// <summary>
        /// Guards OpenAfkPopup so a second AFK popup is not routed while one is open; cleared by
        /// OnAFKPopupClosed.
        /// </summary>
        bool m_IsAFKPopupOpened;
        /// <summary>
        /// Handle of the collection-event polling routine; null means no poll is running, and
        /// StartCheckCollectionEventsElligibility, the routine itself and OnLostFocus all rely on
        /// that meaning.
        /// </summary>
        Coroutine m_CheckCollectionEventCoroutine;
        ListController<PlayerSubGSH, PlayerCardSubController> m_PlayersListController;
        /// <summary>
        /// Handle of the TriggerTest FTUE loop, started on each focus gain and stopped on focus
        /// loss or Destroy.
        /// </summary>
        Coroutine m_CheckHelperCoroutine;
        #endregion
        #region Actions
        /// <summary>
        /// Registers the view on the main route layer and main scene with the "Home" view id and
        /// its transition.
        /// </summary>
        public HomeController() : base()
        {
            RouteLayerType = Route.Main;
            ViewID = "Home";
            SceneSwitch = RouteScene.MainScene;
            AssociateTransition("Transition_1", true);

        }

        /// <summary>
        /// Caches config handlers, mediators and save handlers after the base context is assigned,
        /// since the base call is what makes Config, Mediators and GameSave usable here.
        /// </summary>
        public override void AssignContext(RouterController.Context context = null)
        {
            base.AssignContext(context);
            FtueConfig = Config.GetCH<FtueCH>();
            FtueMC = Mediators.GetMC<FtueManagementMC>();
            
            m_ServiceSubGsh = GameSave.GetGSH<LocalUserGSH>().Services;
            m_GlobalGSH = GameSave.GetGSH<GlobalGSH>();
            m_UserManagement = Mediators.GetMC<UserManagementMC>();
            m_FtueManagement = Mediators.GetMC<FtueManagementMC>();
            m_ClubManagement = Mediators.GetMC<ClubManagementMC>();
            m_ConfigPlayer = Config.GetCH<PlayerEconomicCH>();
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
            // One card controller is created per available player, each bound to the current club;
            // this relies on m_CurrentClub having been set in PreOpenProcess.
            m_PlayersListController = new ListController<PlayerSubGSH, PlayerCardSubController>(m_CurrentClub.m_AvailablePlayers,
                (listIndex) =>
                {
                    return new PlayerCardSubController(m_CurrentClub);
                });

            // AssignPosition is handed over here as the callback that places the loaded cards on
            // formation coordinates.
            LoadDataSubController<ListView>(m_PlayersListController, m_View.PlayerList, null, AssignPosition);

            LoadDataSubController<AdsGlobalBoostSubView>(new AdsGlobalBoostSubController(), m_View.m_GlobalBoost);

            // A positive AfkTime only asks for the popup; OpenAfkPopup also requires a positive
            // AFK revenue.
            if (m_GlobalGSH.AfkTime > 0)
            {
                OpenAfkPopup();
            }

            // The formation selector stays hidden until the FTUE unlocks formation selection;
            // OnGetFocus re-evaluates this each time the screen returns.
            m_View.SetTeamFormationState(m_FtueManagement.IsContentAvailable(ContentAvailabilityTypes.FormationSelection) ? ClubDetailsState.Normal : ClubDetailsState.Hidden);

            m_CurrentClub.OnReplacePlayer += ReplacePlayer;
            // Any change of AFK time restarts routing through UserManagementMC rather than
            // refreshing this screen.
            m_GlobalGSH.OnAfkTimeChanged += RestartGame;
            m_View.OnSettingsClicked.AddListener(OpenSettingsPopUp);
            m_View.OnShare.AddListener(GotoSharePreview);
            m_View.m_TeamFormationModifier.OnDropdownValueChanged += OnFormationChange;
            Mediators.GetMC<FtueManagementMC>().OnFtueCheckComplete += OnFtueStepComplete;
            m_View.ShareEnabled = Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.SocialShare);


        }

        /// <summary>
        /// Clears the on-screen hand hint once the FTUE mediator reports a completed check.
        /// </summary>
        void OnFtueStepComplete()
        {
            m_View.FtueHelper.StopCurrentHelper();
        }

        /// <summary>
        /// Starts the polling routine only when no poll is running and the event slot either has no
        /// launcher or its first launcher is being destroyed.
        /// </summary>
        void StartCheckCollectionEventsElligibility()
        {
            bool isThereFrenzyLaunchers = m_View.m_CollectionEventSlot.GetComponentsInChildren<FrenzyModeLauncher>().Length == 0 ||
                                          m_View.m_CollectionEventSlot.GetComponentInChildren<FrenzyModeLauncher>().m_IsDestroying; //We should let a chance to read Result from last occurence before proposing a new one

            if (m_CheckCollectionEventCoroutine == null &&
                isThereFrenzyLaunchers)  //Never start again if already running
            {
                m_CheckCollectionEventCoroutine = Corouter.StartCoroutine(RoutineCollectionEvent());
            }
        }

        /// <summary>
        /// Polls once a second while the view stays in its Initial state, until ClubManagementMC
        /// returns an eligible distribution index other than -1, then spawns a launcher for it. For
        /// example, a return of 2 picks the frenzy parameters at index 2 of
        /// m_FrenzyModeParamsPerDistribHandlers.
        /// </summary>
        IEnumerator RoutineCollectionEvent()
        {

            int indexOfElligibleDistrib = -1;
            while (indexOfElligibleDistrib == -1)
            {
                yield return new WaitForSeconds(1);

                // The implicit Unity bool is false once the view object is destroyed, and a null
                // handle means OnLostFocus or CollectionEventMissed has cancelled this poll.
                if (!m_View || m_CheckCollectionEventCoroutine == null)
                {
                    yield break;
                }

                if (m_View.GraphicalState == HomeView.HomeViewState.Initial)
                {
                    // Only the Initial graphical state may propose an event, so no launcher
                    // appears during frenzy.
                    indexOfElligibleDistrib = m_ClubManagement.CheckCollectionEventElligibility();
                }
                else
                {
                    m_CheckCollectionEventCoroutine = null;
                    yield break; //Stop the routine, new call to StartCheck will be done on appropriate event
                }
            }

            // The launcher prefab is instantiated under the collection event slot, which is where
            // StartCheckCollectionEventsElligibility looks for it.
            var frenzyLaucherButtonGO = AssetBank.GetAsset<GameObject>("LauncherButton");
            var newFrenzy = UnityEngine.Object.Instantiate(frenzyLaucherButtonGO, m_View.m_CollectionEventSlot.transform);
        
            var frenzyModeLauncher = newFrenzy.GetComponent<FrenzyModeLauncher>();
            frenzyModeLauncher.Initialize(Config.GetCH<FrenzyModeCH>().m_FrenzyModeParamsPerDistribHandlers[indexOfElligibleDistrib], GameSave.GetGSH<LocalUserGSH>(),
                m_UserManagement , Services.Get<AnalyticsTP>(), Config.GetCH<AdsServiceCH>());
            // The launcher reports back through these four events, for a missed cooldown, a click,
            // a failed ad and launch readiness.
            frenzyModeLauncher.OnCollectionEventCooldownEnd += CollectionEventMissed;
            frenzyModeLauncher.OnCollectionEventClicked += CollectionEventClicked;
            frenzyModeLauncher.OnFrenzyAdsWatchFailed += FailOnWatchingAd;
            frenzyModeLauncher.OnCollectionEventReadyToLaunch += LaunchFrenzyMode;
            
            // Clearing the handle lets a later check start a new poll, although
            // StartCheckCollectionEventsElligibility still refuses while this launcher is alive
            // and not being destroyed.
            m_CheckCollectionEventCoroutine = null;
            Services.Get<AnalyticsTP>().EventSpecialCollectionEventProposed(indexOfElligibleDistrib);
        }

        void CollectionEventClicked()
        {

        }
        /// <summary>
        /// On a failed ad, routes to the ad error popup and undoes the frenzy flags on every card
        /// and the view state, without calling FrenzyModeEnd on the view.
        /// </summary>
        void FailOnWatchingAd(Assets.LorriTra.Addons.Scripts.Services.Ads.AdsTPInfos infos)
        {
            GoTo(new AdErrorController(infos));
        
            m_PlayersListController.m_ControllerList.ForEach(playerController =>
            {
                playerController.FrenzyMode = false;
            });
        
            m_View.GraphicalState = HomeView.HomeViewState.Initial;
        }

        /// <summary>
        /// Stops any poll still running, lets ClubManagementMC apply the missed-event cooldown to
        /// the club, then starts checking again.
        /// </summary>
        void CollectionEventMissed()
        {
            if (m_CheckCollectionEventCoroutine != null)
            {
                Corouter.StopCoroutine(m_CheckCollectionEventCoroutine);
            }
            m_CheckCollectionEventCoroutine = null;
            m_ClubManagement.UpdateCooldownAfterCollectionEventMissed(m_CurrentClub);
            StartCheckCollectionEventsElligibility();
        }
        /// <summary>
        /// Inverse of LaunchFrenzyMode: returns the view and all cards to normal mode, ends the
        /// view's frenzy effect and resumes polling for the next event.
        /// </summary>
        void ResetHomeViewBackToFrenzy()
        {
            m_View.GraphicalState = HomeView.HomeViewState.Initial;
            m_PlayersListController.m_ControllerList.ForEach(playerController =>
            {
                playerController.FrenzyMode = false;
            });
            m_View.FrenzyModeEnd();
            StartCheckCollectionEventsElligibility();
        }
        /// <summary>
        /// Puts the view and every card into frenzy mode before routing to FrenzyModeController,
        /// which receives the card controllers, the list object and the playground container, plus
        /// OnFrenzyModeClose to undo all of this.
        /// </summary>
        private void LaunchFrenzyMode(FrenzyModeParamsPerDistribSubCH configFrenzyModeParams)
        {
            m_View.FrenzyModeStart();
            m_PlayersListController.m_ControllerList.ForEach(controller =>
            {
                controller.FrenzyMode = true;
            });
            m_View.GraphicalState = HomeView.HomeViewState.Frenzy;

            GoTo(new FrenzyModeController(m_CurrentClub, configFrenzyModeParams, m_PlayersListController.m_ControllerList, m_View.PlayerList.gameObject, m_View.m_PlayGroundContainer,
            OnFrenzyModeClose));
        }

        private void OnFrenzyModeClose(FrenzyModeParamsPerDistribSubCH configFrenzyModeParams)
        {
            ResetHomeViewBackToFrenzy();
        }

        /// <summary>
        /// Applies the formation named by the dropdown's selected value; the club only takes the
        /// new prefab when ClubManagementMC accepts the change.
        /// </summary>
        private void OnFormationChange(int arg)
        {
            m_View.SetTeamFormationState(ClubDetailsState.Normal);

            var newFormation = Config.GetCH<TeamEconomicCH>().GetFormationIdByName(m_View.m_TeamFormationModifier.SelectedValue);

            var changeFormationSuccessfull = m_ClubManagement.ChangeFormation(newFormation.ID, m_CurrentClub);

            if (changeFormationSuccessfull)
            {
                m_CurrentClub.FormationInfosHandler.FormationPrefab = AssetBank.GetAsset<FormationPrefabUtil>(newFormation.PrefabID);

                // Cards and coordinates are paired by index, so card 0 takes location 0, card 1
                // takes location 1, and the prefab must offer at least as many locations as there
                // are cards.
                var allPlayersCoordinates = m_CurrentClub.FormationInfosHandler.FormationPrefab.GetAllLocations();
                int iterator = 0;

                foreach (PlayerCardSubController playerCardCtrler in m_PlayersListController.m_ControllerList)
                {
                    playerCardCtrler.AssignLocation(allPlayersCoordinates[iterator], false);
                    iterator++;
                }

                Services.Get<AnalyticsTP>().EventFormationChanged(newFormation.ID);
            }

            // Re-sorting waits the MaxTime configured for a changing distance of 1, and runs
            // whether or not the change was accepted.
            Corouter.StartCoroutine(Delay(Config.GetCH<TeamEconomicCH>().GetChangingTimeByDistance(1).MaxTime));
        }

        IEnumerator Delay(float amount)
        {
            yield return new WaitForSeconds(amount);
            m_View.SortPlayerOrder();
        }

        /// <summary>
        /// While unfocused the trail stays on only in frenzy, the collection poll and FTUE loop are
        /// stopped, FTUE triggers are invalidated and the current hint is stopped.
        /// </summary>
        public override void OnLostFocus()
        {
            base.OnLostFocus();
            m_View.TrailActive = m_View.GraphicalState == HomeView.HomeViewState.Frenzy;

            if (m_CheckCollectionEventCoroutine != null)
            {
                Corouter.StopCoroutine(m_CheckCollectionEventCoroutine);
                // Nulling the handle also tells a routine already past its wait to exit at its
                // next check.
                m_CheckCollectionEventCoroutine = null;
            }

            Mediators.GetMC<FtueManagementMC>().UnValidTriggers();
            if (m_CheckHelperCoroutine != null)
            {
                Corouter.StopCoroutine(m_CheckHelperCoroutine);
            }
            m_View.FtueHelper.StopCurrentHelper(true);
            m_View.HomeViewLostFocus();
        }

        /// <summary>
        /// Refreshes what the FTUE may have unlocked since the last visit, then restarts collection
        /// polling and a fresh TriggerTest loop before asking ServicesMC to show its popup.
        /// </summary>
        public override void OnGetFocus()
        {
            base.OnGetFocus();

            m_View.ShareEnabled = Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.SocialShare);
            StartCheckCollectionEventsElligibility();
            m_View.TrailActive = true;
            m_View.IsFocus(true);

            if (m_FtueManagement.IsContentAvailable(ContentAvailabilityTypes.ClubDetails))
            {
                m_View.ClubDetailsFtueAvailable();
            }
            m_View.SetTeamFormationState(m_FtueManagement.IsContentAvailable(ContentAvailabilityTypes.FormationSelection) ? ClubDetailsState.Normal : ClubDetailsState.Hidden);
            m_CheckHelperCoroutine = Corouter.StartCoroutine(TriggerTest());

            Mediators.GetMC<ServicesMC>().ShowPopup();
        }

        private void RestartGame()
        {
            Mediators.GetMC<UserManagementMC>().RestartRouting();
        }

        /// <summary>
        /// Opens the AFK return popup only when none is open and there is revenue to show, and
        /// resumes collection polling when it closes.
        /// </summary>
        void OpenAfkPopup()
        {
            if (m_IsAFKPopupOpened == false && m_GlobalGSH.AfkRevenueAmount > 0d)
            {
                m_IsAFKPopupOpened = true;
                GoTo(new AFKReturnController(OnAFKPopupClosed));
            }
        }

        void OnAFKPopupClosed()
        {
            m_IsAFKPopupOpened = false;
            StartCheckCollectionEventsElligibility();
        }

        /// <summary>
        /// Swaps the card whose jersey number matches the old player for one showing the new
        /// player. The replacement is placed at the coordinate indexed by the old jersey number,
        /// for example location 3 for jersey 3, then plays the recruit animation and sound.
        /// </summary>
        public void ReplacePlayer (PlayerSubGSH oldPlayerData, PlayerSubGSH newPlayerData)
        {
            var coordinates = m_CurrentClub.FormationInfosHandler.FormationPrefab.GetAllLocations();
            var playerToReplace = m_PlayersListController.m_ControllerList.Find(c => c.Data.JerseyNumber == oldPlayerData.JerseyNumber);

            m_PlayersListController.ReplaceController(playerToReplace, (view, controller) =>
            {
                (controller as PlayerCardSubController).AssignLocation(coordinates[oldPlayerData.JerseyNumber], true);
                TriggerNewPlayerAnimation(controller as PlayerCardSubController, IsBestPlayer(newPlayerData));
            });

            m_View.SortPlayerOrder();
        }
        /// <summary>
        /// Chooses the rank-up sound for a player who outranks the whole squad, and the plain
        /// recruit sound otherwise.
        /// </summary>
        public void PlayPlayerRecruitedSFX(bool isBestPlayer)
        {
            if (isBestPlayer)
            {
                SoundManagerView.m_Instance.PlaySfx(KeySounds.NewPlayerRank);
            }
            else
            {
                SoundManagerView.m_Instance.PlaySfx(KeySounds.NewPlayerRecruited);
            }
        }

        void TriggerNewPlayerAnimation(PlayerCardSubController controller, bool isBest = false)
        {
            PlayPlayerRecruitedSFX(isBest);
            controller.TriggerNewPlayerAnimation(isBest);
        }

        /// <summary>
        /// True only when every other player in the list has a strictly lower rank. For example, a
        /// new rank 5 against ranks 3 and 5 returns false, because ties count against it; the
        /// jersey check skips the player's own entry.
        /// </summary>
        bool IsBestPlayer(PlayerSubGSH playerToCompare)
        {
            bool isBest = true;

            m_PlayersListController.m_DataList.ForEach(data =>
            {
                if (data.Rank >= playerToCompare.Rank && data.JerseyNumber != playerToCompare.JerseyNumber)
                {
                    isBest = false;
                }
            });

            return isBest;
        }


        /// <summary>
        /// Opens the header and footer, waits until both report ready, then selects the active club
        /// and fills the formation dropdown before reporting the preload as complete.
        /// </summary>
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            HeaderController flowHeader = new HeaderController();
            GoTo(flowHeader);

            FooterController flowFooter = new FooterController(this);
            GoTo(flowFooter);

            yield return new WaitUntil(() =>
            {
                return flowHeader.IsReady && flowFooter.IsReady;
            });

            // m_SelectedClubIndex picks which entry of m_ActiveClubsHandlers this screen shows.
            m_CurrentClub = m_GlobalGSH.m_ActiveClubsHandlers[Mediators.GetMC<ClubManagementMC>().m_SelectedClubIndex];

            List<string> formationList = new List<string>();
            Config.GetCH<TeamEconomicCH>().m_PositionsFormationsHandlers.ForEach(formation =>
            {
                formationList.Add(formation.FormationFullName);
            });

            m_View.m_TeamFormationModifier.NameOptions = formationList;

            // The selected index is set one frame after the options are assigned. IndexOf returns
            // -1 when the club's formation name is not among the options.
            yield return null;

            m_View.m_TeamFormationModifier.SelectedIndex = m_View.m_TeamFormationModifier.NameOptions.IndexOf(m_CurrentClub.FormationInfosHandler.FormationFullName);

            // Completion is reported before the screen-shown analytics event is sent.
            preLoadReport.CompleteProcess();

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.Home);
        }

        /// <summary>
        /// Loads the prefab for the dropdown's current formation into the club, then places each
        /// card, in list order, at the location of the same index with the flag set to true, and
        /// re-sorts.
        /// </summary>
        void AssignPosition(ListView listView, SubController listController)
        {
            m_CurrentClub.FormationInfosHandler.FormationPrefab = AssetBank.GetAsset<FormationPrefabUtil>(Config.GetCH<TeamEconomicCH>().GetFormationIdByName(m_View.m_TeamFormationModifier.SelectedValue).PrefabID);

            var allPlayersCoordinates = m_CurrentClub.FormationInfosHandler.FormationPrefab.GetAllLocations();
            int iterator = 0;

            ListController<PlayerSubGSH, PlayerCardSubController> ctrl = (ListController<PlayerSubGSH, PlayerCardSubController>)listController;
            foreach (PlayerCardSubController playerCardCtrler in ctrl.m_ControllerList)
            {
                playerCardCtrler.AssignLocation(allPlayersCoordinates[iterator], true);
                iterator++;
            }

            m_View.SortPlayerOrder();
        }

        void GotoSharePreview()
        {
            GoTo(new ShareController(m_CurrentClub));
        }
        void OpenSettingsPopUp()
        {
            GoTo(new SettingsPopUpController(GameSave.GetGSH<LocalUserGSH>(), Config.GetCH<LocalizationCH>()));
        }

        /// <summary>
        /// Removes every subscription made in OnViewReady and stops the FTUE loop before base
        /// teardown.
        /// </summary>
        public override void Destroy()
        {
            m_View.m_TeamFormationModifier.OnDropdownValueChanged -= OnFormationChange;
            Mediators.GetMC<FtueManagementMC>().OnFtueCheckComplete -= OnFtueStepComplete;
            m_View.OnShare.RemoveListener(GotoSharePreview);
            
            if (m_CheckHelperCoroutine != null)
            {
                Corouter.StopCoroutine(m_CheckHelperCoroutine);
            }
            
            m_GlobalGSH.OnAfkTimeChanged -= RestartGame;
            m_CurrentClub.OnReplacePlayer -= ReplacePlayer;
            m_View.OnSettingsClicked.RemoveListener(OpenSettingsPopUp);
            base.Destroy();
        }

        #endregion


        
        #region FTUE
        private FtueCH FtueConfig { get; set; }
        private FtueManagementMC FtueMC { get; set; }
        /// <summary>
        /// Waits one second, then every half second checks the FTUE triggers in a fixed priority
        /// order: swipe collect, buy, player details, club appearance, second buy. The first
        /// trigger that is valid and whose guide finds targets becomes the current helper. The loop
        /// never ends by itself; OnLostFocus and Destroy stop it.
        /// </summary>
        IEnumerator TriggerTest()
        {
            yield return new WaitForSeconds(1f);
            while (true)
            {
                yield return new WaitForSeconds(0.5f);
                if (FtueMC.IsTriggerValid(FtueCheckTypes.SwipeCollect) && GuideUserToCollectPlayer())
                {
                    FtueMC.DefineCurrentHelper(FtueConfig.GetCheckByType(FtueCheckTypes.SwipeCollect));
                }
                else if (FtueMC.IsTriggerValid(FtueCheckTypes.BuyPlayer) && GuideUserToBuyPlayer())
                {
                    FtueMC.DefineCurrentHelper(FtueConfig.GetCheckByType(FtueCheckTypes.BuyPlayer));
                }
                else if (FtueMC.IsTriggerValid(FtueCheckTypes.PlayerDetails) && GuideUserToPlayerDetails())
                {
                    FtueMC.DefineCurrentHelper(FtueConfig.GetCheckByType(FtueCheckTypes.PlayerDetails));
                }
                else if (FtueMC.IsTriggerValid(FtueCheckTypes.ClubAppearance) && GuideUserToClubDetails())
                {
                    FtueMC.DefineCurrentHelper(FtueConfig.GetCheckByType(FtueCheckTypes.ClubAppearance));
                }
                else if (FtueMC.IsTriggerValid(FtueCheckTypes.BuyPlayerSecond) && GuideUserToBuyPlayerSecond())
                {
                    FtueMC.DefineCurrentHelper(FtueConfig.GetCheckByType(FtueCheckTypes.BuyPlayerSecond));
                }
                
            }
        }
        /// <summary>
        /// Returns false when no FTUE player card exists. Otherwise it passes the target getter
        /// itself, rather than a list, so the helper computes targets when it calls it.
        /// </summary>
        private bool GuideUserToBuyPlayer()
        {
            if (GetBuyPlayerTargets().Count <= 0)
            {
                return false;
            }
            m_View.FtueHelper?.PlayHelperPhase(FtueConfig.I_TBetweenPlayers, FtueHelpersSubView.FtueHandState.TapMe, GetBuyPlayerTargets);
            return true;
        }
        /// <summary>
        /// Same as GuideUserToBuyPlayer, but also highlights the money display first.
        /// </summary>
        private bool GuideUserToBuyPlayerSecond()
        {
            if (GetBuyPlayerTargets().Count <= 0)
            {
                return false;
            }
            m_View.FtueHelper?.PlayMoneyHighLight();
            m_View.FtueHelper?.PlayHelperPhase(FtueConfig.I_TBetweenPlayers, FtueHelpersSubView.FtueHandState.TapMe, GetBuyPlayerTargets);
            return true;
        }
        /// <summary>
        /// Points at cards that can be collected, and returns false when none has an available
        /// amount.
        /// </summary>
        private bool GuideUserToCollectPlayer()
        {
            if (GetCollectPlayerTargets().Count <= 0)
            {
                return false;
            }
            m_View.FtueHelper?.PlayHelperPhase(FtueConfig.II_TBetweenPlayers, FtueHelpersSubView.FtueHandState.CollectMe, GetCollectPlayerTargets);
            return true;
        }
        private bool GuideUserToPlayerDetails()
        {
            if (GetPlayerDetailsTargets().Count <= 0)
            {
                return false;
            }
            m_View.FtueHelper?.PlayHelperPhase(FtueConfig.III_TBetweenPlayers, FtueHelpersSubView.FtueHandState.TapMe, GetPlayerDetailsTargets);
            return true;
        }
        /// <summary>
        /// Needs no card targets; it only requires the club details content to be unlocked before
        /// guiding the view to it.
        /// </summary>
        private bool GuideUserToClubDetails()
        {
            if (!m_FtueManagement.IsContentAvailable(ContentAvailabilityTypes.ClubDetails))
            {
                return false;
            }
            m_View.ClubDetailsFtueGuided();
            return true;
        }
        List<RectTransform> GetBuyPlayerTargets()
        {
            return m_PlayersListController.m_ControllerList.Where(controller => controller.Data.IsFtuePlayer).Select(controller => controller.T).ToList();
        }
        List<RectTransform> GetCollectPlayerTargets()
        {
            return m_PlayersListController.m_ControllerList.Where(controller => !controller.Data.IsFtuePlayer && controller.Data.AvailableAmount > 0).Select(controller => controller.T).ToList();
        }
        /// <summary>
        /// Non-FTUE cards whose total of upgradable skills is strictly above
        /// III_MinSkillUpgradable; with a minimum of 2, a card needs 3 or more.
        /// </summary>
        List<RectTransform> GetPlayerDetailsTargets()
        {
            return m_PlayersListController.m_ControllerList.Where(controller => !controller.Data.IsFtuePlayer && Mediators.GetMC<PlayerManagementMC>().GetNumberOfUpgradableSkillsTotal(controller.Data) > FtueConfig.III_MinSkillUpgradable).Select(controller => controller.T).ToList();
        }
        #endregion
    }
}
