/*
 * Footer bar controller on the Header layer with two actions: going home and toggling the debug
 * screen. m_DebugController also serves as the open flag, with null meaning closed. Each toggle
 * either creates and routes to a fresh DebugController, or closes the current one and drops it.
 * Going home first closes an open debug screen so it does not stay routed behind the home screen.
 */
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.Scripts.Game.ViewController.Home;
using UnityEngine;

namespace Assets.Scripts.ViewController.Home
{
    public class FooterController : InstantViewController<FooterView>
    {
        private DebugController m_DebugController;
        private HomeController m_HomeController;

        /// <summary>
        /// The home controller is passed in rather than created here, so every home click returns
        /// to that same instance.
        /// </summary>
        public FooterController(HomeController homeController)
        {
            RouteLayerType = Route.Header;
            ViewID = "Footer";

            m_HomeController = homeController;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
            
            m_View.OnHomeGetClicked = () =>
            {
                if (m_DebugController != null)
                {
                    Close(m_DebugController, false);
                    m_DebugController = null;
                }
                GoTo(m_HomeController);
            };
            m_View.OnDebugGetClicked = () => { ChangeDebug(); };
        }

        private void ChangeDebug()
        {            
            if (m_DebugController == null)
            {
                m_DebugController = new DebugController();
                GoTo(m_DebugController);
            }
            else
            {
                Close(m_DebugController, false);
                m_DebugController = null;
            }
        }
    }
}
