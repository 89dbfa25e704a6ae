/*
 * Debug screen controller on the Main route layer; once its view is ready, it routes the view's
 * clear-prefs click to the user management mediator's ClearSave.
 */
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.Scripts.Game.MediatorControllers;
using UnityEngine;

namespace Assets.Scripts.ViewController.Home
{
    public class DebugController : InstantViewController<DebugView>
    {
        public DebugController()
        {
            RouteLayerType = Route.Main;
            ViewID = "Debug";
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
            m_View.OnClearPrefsGetClicked = () => Mediators.GetMC<UserManagementMC>().ClearSave();
        }
    }
}
