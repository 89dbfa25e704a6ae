/*
 * Registers the "Overlay" view on the CoverAll route layer through a delayed view controller.
 * ForceClose lets callers shut it by passing itself to Close with a false flag.
 */
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.View;

namespace Assets.Scripts.Game.ViewController.OverLay
{
    public class OverlayController : DelayViewController<OverlayView>
    {
        public OverlayController()
        {
            ViewID = "Overlay";
            this.RouteLayerType = Route.CoverAll;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
        }

        public void ForceClose()
        {
            this.Close(this, false);
        }
    }
}
