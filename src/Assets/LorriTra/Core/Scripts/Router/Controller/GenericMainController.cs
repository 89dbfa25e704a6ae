/*
 * Binds a main controller to a view of type TView and forwards focus changes to the view's
 * interactivity. Dispose raises OnFullyDismiss and then destroys. Destroy tears down sub
 * controllers, disposes the view and clears the reference, so subclasses must use m_View before
 * they call base.Destroy.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.Controller
{
    /// <summary>
    /// Main Controller with linking view generic process
    /// </summary>
    public abstract class GenericMainController<TView> : MainController
        where TView : MainView 
    {
        protected TView m_View;
        public override void OnViewReady()
        {
            base.OnViewReady();
        }

        public override void AssociateView(MainView pMainView)
        {
            // On a type mismatch the error is logged and a TView component is added to the same
            // game object, while m_ViewBehaviour still holds the given view.
            if (pMainView is TView _CastView)
            {
                m_ViewBehaviour = pMainView;                
                m_View = _CastView;
            } else
            {
                Debug.LogError($"Cast controller link to view error : {pMainView.GetType().Name} is not {typeof(TView).Name}");
                m_View = pMainView.gameObject.AddComponent<TView>();
                m_ViewBehaviour = pMainView;
            }
        }

        public override void OnLostFocus()
        {
            m_View.SwitchInteractivity(false);

            base.OnLostFocus();
        }

        public override void OnGetFocus()
        {
            m_View.SwitchInteractivity(true);

            base.OnGetFocus();
        }

        public override void Dispose(bool immediate)
        {
            OnFullyDismiss?.Invoke();

            Destroy();
        }

        public override void Destroy()
        {
            base.Destroy();

            m_View.Dispose(false);

            m_View = null;
        }
    }
}
