/*
 * Shows an AsyncProcessReport on an overlay route layer. When the view is ready, the title gets
 * the report's error and the description gets its details, or an empty string when the details are
 * null; the description is also logged as an error.
 */
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers.ErrorDisplayer
{
    public class ErrorDisplayerController : InstantViewController<ErrorDisplayerView>
    {
        private readonly AsyncProcessReport m_Report;

        public ErrorDisplayerController(AsyncProcessReport report)
        {
            ViewID = "ErrorDisplay";
            RouteLayerType = Route.Over;

            m_Report = report;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();


            m_View.Title = $"{m_Report.m_Error}";
            m_View.Description = m_Report.GetDetails() ?? "";
            
            Debug.LogError(m_View.Description);
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
