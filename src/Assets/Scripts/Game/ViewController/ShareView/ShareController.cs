/*
 * Shows a shareable summary of a club in its own scene. It fills the view with the club's logo,
 * name, formation, rating, user level and XP progress toward the next level. It then lays out one
 * player card per available player on the formation's positions. The share button switches the
 * view to screenshot mode and hands off to the share service. Both the share completion callback
 * and the back button return to the home screen and log a share-completed event.
 */
using Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.ViewController.Home;
using Assets.Scripts.Game.ViewController.Player.Card;
using System.Collections;
using UnityEngine.Events;
using ExtensionsMethods = Assets.LorriTra.Core.Scripts.Utils.ExtensionsMethods;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Addons.Scripts.Services.Misc;

namespace Assets.Scripts.Game.ViewController.ShareView
{
    public class ShareController : DelayViewController<ShareView>
    {
        private ClubSubGSH Club { get; }

        public ShareController(ClubSubGSH targetClub)
        {
            Club = targetClub;
            // This opens on the main route layer, switches to the share scene and plays the scene
            // transition.
            RouteLayerType = Route.Main;
            SceneSwitch = RouteScene.ShareScene;
            ViewID = "ShareView";
            AssociateTransition("Scene_Transition", true);
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
            m_View.ClubLogoAssetID = Club.Appearance;
            m_View.ClubName = Club.ClubName;
            m_View.FormationName = Config.GetCH<TeamEconomicCH>().GetFormationSpecsByID(Club.FormationID).FormationName;
            m_View.TeamRating = Club.Rating;
            m_View.ClubLvl = GameSave.GetGSH<GlobalGSH>().User.Level;
            // Progress is measured against the specs of the level after the current one.
            var nextLevelSpecs = Config.GetCH<EconomicGlobalCH>().GetLevellingSpecsByLevel(GameSave.GetGSH<GlobalGSH>().User.Level + 1);
            // The float cast avoids integer division. For example, 150 XP with 600 needed gives
            // 0.25, not 0.
            m_View.LevelProgress = (float)GameSave.GetGSH<GlobalGSH>().User.Currency.GetAmount(CurrencyType.XP) / nextLevelSpecs.XpNeededToLevelUp;

            m_View.OnBack.AddListener(BackToOrigin);
            // Screenshot mode is set before TestShare is called, so the view changes state before
            // the share starts. BackToOrigin is passed as the callback.
            m_View.OnShare.AddListener(() => 
            { 
                m_View.ScreenShotMode = true; 
                Services.Get<MiscTP>().TestShare(BackToOrigin, ""); 
            });

            // One PlayerCardSubController is created per entry in the club's available players.
            // Each receives the club, and the list index is ignored.
            var controller = new ListController<PlayerSubGSH, PlayerCardSubController>(Club.m_AvailablePlayers, (listIndex) => new PlayerCardSubController(Club));

            // AssignPosition is passed to LoadDataSubController so the cards can be placed on the
            // formation.
            LoadDataSubController<ListView>(controller, m_View.PlayerList,null,AssignPosition );

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.Share);
        }

        /// <summary>
        /// Both the back button and the share completion route here, so the share-completed event
        /// is logged on either path.
        /// </summary>
        private void BackToOrigin()
        {
            GoTo(new HomeController());
            Services.Get<AnalyticsTP>().SimpleEvent(AnalyticsTP.EventType.socialShareCompleted);
        }

        private void AssignPosition(ListView listView, SubController listController)
        {
            // The cast relies on this being the ListController built in OnViewReady with the same
            // type arguments.
            var data = (ListController<PlayerSubGSH, PlayerCardSubController>)listController;
            var formationLocations = Club.FormationInfosHandler.FormationPrefab.GetAllLocations();
            foreach (var playerCard in data.m_ControllerList)
            {
                // The jersey number is used directly as an index into the formation locations. For
                // example, jersey 3 takes formationLocations[3].
                var number = playerCard.Data.JerseyNumber;
                playerCard.AssignLocation(formationLocations[number], true);
                playerCard.ShareMode = true;
            }
        }


        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            return base.PreOpenProcess(preLoadReport);
        }

        public override void Destroy()
        {
            // This clears every listener on both button events, not only the ones this controller
            // added.
            m_View.OnShare.RemoveAllListeners();
            m_View.OnBack.RemoveAllListeners();
            base.Destroy();
        }
    }
}
