/*
 * Lets the view animate out before the controller is torn down. Dispose(false) only starts the
 * view's Dismiss; the view's dismiss-complete event then runs the base Dispose, which raises
 * OnFullyDismiss and destroys the controller. Dispose(true) skips the animation. The view's
 * display-complete event raises OnFullyDisplayed.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.Controller
{
    /// <summary>
    /// Controller controlling a delayed dismiss with view animation
    /// </summary>
    public class DelayViewController<TView> : BasicBehaviourController<TView>
            where TView : AsyncInOutView
    {

        public override void OnViewReady()
        {
            m_View.OnDismissComplete.AddListener(OnViewDismissComplete);
            m_View.OnDisplayComplete.AddListener(OnViewDisplayComplete);

            base.OnViewReady();
        }

        protected virtual void OnViewDismissComplete()
        {
            base.Dispose(false);
        }

        protected virtual void OnViewDisplayComplete()
        {
            OnFullyDisplayed ?.Invoke();
        }

        public override void Dispose(bool immediate)
        {
            if (!immediate)
            {
                m_View.Dismiss();
            } else
            {
                base.Dispose(true);
            }
        }

        public override void Destroy()
        {
            // Listeners are removed before base.Destroy because the base clears m_View.
            m_View.OnDismissComplete.RemoveListener(OnViewDismissComplete);
            m_View.OnDisplayComplete.RemoveListener(OnViewDisplayComplete);

            base.Destroy();
        }
    }
}
