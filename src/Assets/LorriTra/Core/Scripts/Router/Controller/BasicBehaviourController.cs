/*
 * Wires the view's close action to the router: OnViewReady subscribes OnClose before the base
 * readiness chain runs, OnClose asks the router to close this controller, and Destroy unsubscribes
 * before the base teardown clears the view.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.Transition;

namespace Assets.LorriTra.Core.Scripts.Router.Controller
{
    /// <summary>
    /// Basis controller with in/out animation
    /// </summary>
	public class BasicBehaviourController<TView> : GenericMainController<TView>
        where TView : MainView
    {

        public override void OnViewReady()
        {
            m_View.OnActionClose.AddListener(OnClose);
            base.OnViewReady();
        }

        protected virtual void OnClose()
        {
            Close(this);
        }

        public override void Destroy()
        {
            if (m_View.OnActionClose != null)
                m_View.OnActionClose.RemoveListener(OnClose);

            base.Destroy();
        }
    }
}
