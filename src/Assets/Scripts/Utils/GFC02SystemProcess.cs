/*
 * Startup process that runs once the router has initialized. It builds an ExecutionProcessHandler
 * chain that initializes Firebase (first start only), game data, the shared asset dictionaries,
 * config, game save, the test-device check, analytics, ads and the controller mediators. It then
 * hands the chain to a PreLoadController. Once preloading reports back, OnPreloadDataComplete
 * stamps session and club times, sends the player to country choice or home, and sends the
 * app-opened analytics event.
 */
using Assets.LorriTra.Addons.Scripts.ViewControllers.PreLoad;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Loadings;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.FireBase;
using Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.ViewController.FTUE.CountryChoice;
using Assets.Scripts.Game.ViewController.Home;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    [CreateAssetMenu(fileName = "GeneralProcess", menuName = "General System Process")]
    public class GFC02SystemProcess : SpecificSystemProcess
    {
        public override void Initialize(Router router, RouterState state)
        {
            base.Initialize(router, state);
        }

        public override void OnRouterInitializeComplete()
        {
            base.OnRouterInitializeComplete();


            ExecutionProcessHandler preLoadChain = new ExecutionProcessHandler();

            switch (State) {
                // Firebase is scheduled only on a first start; a Restart skips it and goes
                // straight to the shared steps below.
                case RouterState.First:
                    preLoadChain.ScheduleExecution(new ExecutionProcess(Router.Services.Get<FirebaseTP>().Initialize, 0));
                    break;
                case RouterState.Restart:
                    break;
            }

            preLoadChain.ScheduleExecution(new ExecutionProcess(Router.Services.Get<GameDataUpdateTP>().Initialize, 0));

            // The numeric argument is 1 here. Analytics and Ads both use 5 further down, and the
            // mediators use 100.
            preLoadChain.ScheduleExecution(new ExecutionProcess(GenericAssetDependency, 1));

            preLoadChain.ScheduleExecution(new ExecutionProcess(Router.Services.Get<GameDataUpdateTP>().InitializeConfig, 2));
            preLoadChain.ScheduleExecution(new ExecutionProcess(Router.Services.Get<GameDataUpdateTP>().InitializeGameSave, 3));
            preLoadChain.ScheduleExecution(new ExecutionProcess(Router.Services.Get<GameDataUpdateTP>().TestIfTestDevice, 4, false));

            preLoadChain.ScheduleExecution(new ExecutionProcess(Router.Services.Get<AnalyticsTP>().Initialize, 5));
            preLoadChain.ScheduleExecution(new ExecutionProcess(Router.Services.Get<AdsTP>().Initialize, 5));

            preLoadChain.ScheduleExecution(new ExecutionProcess(Router.m_ControllerMediators.Initialize, 100));


            // Both delegates given to the report call the same handler, so either outcome of the
            // preload continues to OnPreloadDataComplete.
            Router.GoTo(new PreLoadController(preLoadChain,  new AsyncProcessReport(report => OnPreloadDataComplete(Router), report => OnPreloadDataComplete(Router))));
        }

        private static void OnPreloadDataComplete(Router router) {
            // Read before any save fields are changed, to choose the next screen at the end.
            bool isContryChoiceComplete = 
                router.GlobalData.GameSave.GetGSH<GlobalGSH>().Ftue.GetFtueCheck(Game.Data.GameConfigurations.FTUE.FtueCheckTypes.CountrySelection).IsCompleted;

			// Both session timers start now. The AFK popup later resets only the second one.
			router.GlobalData.GameSave.GetGSH<GlobalGSH>().UserInfos.SessionStartingTime  = DorrobexDate.NowLong;
			router.GlobalData.GameSave.GetGSH<GlobalGSH>().UserInfos.SessionStartingTime_SinceLaunchOrAFKPopup = DorrobexDate.NowLong;
			
			// Every active club gets its collection and upgrade times set to now. This includes
			// clubs with no prior time.
			router.GlobalData.GameSave.GetGSH<GlobalGSH>().m_ActiveClubsHandlers.ForEach(club=>
			{
				club.LastCollectionEventTime = DorrobexDate.NowLong;
				club.LastUpgradeTime = DorrobexDate.NowLong;
			});
			
			// An unfinished country-selection FTUE step takes priority over Home. For example, a
			// fresh save goes to CountryChoiceController.
			if ( !isContryChoiceComplete ) {
                router.GoTo(new CountryChoiceController());
            }
            else {
                router.GoTo(new HomeController());
            }

            // Sent after navigation is requested, whichever screen was chosen.
            router.Services.Get<AnalyticsTP>().EventAppOpened();
        }

        /// <summary>
        /// Preload step that claims all shared asset dictionaries as one group and passes the
        /// chain's report on to the asset manager.
        /// </summary>
        public void GenericAssetDependency(AsyncProcessReport report)
        {
            AssetDependencyClaim claim = new AssetDependencyClaim(this);
            // Declarations must sit between BeginDependencyGroup and EndDependencyGroup, so they
            // are claimed as a single group.
            claim.BeginDependencyGroup();

            claim.DeclareDependency(new DependencyClaim.Dictionary("Flag"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Portrait"));

            claim.DeclareDependency(new DependencyClaim.Dictionary("Fx"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Sfx"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Cards"));
            
            claim.DeclareDependency(new DependencyClaim.Dictionary("Club_Logo"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Club_Jersey"));

            
            claim.DeclareDependency(new DependencyClaim.Dictionary("Tooltip_Prefabs"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Formation_Prefabs"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Frenzy_Mode_Content"));
            
            claim.EndDependencyGroup();

            Router.AssetManager.ProcessDependency(claim, report);
        }
    }
}
