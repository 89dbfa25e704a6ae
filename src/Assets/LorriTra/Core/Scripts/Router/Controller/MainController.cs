using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Core.Scripts.Router.View;
using System;

namespace Assets.LorriTra.Core.Scripts.Router.Controller
{
    /// <summary>
    /// Main Controller abstract usefull for instance Routing Processing
    /// </summary>
    public abstract class MainController : RouterController
    {
        public Action OnFullyDismiss;          //Execute when the Controller is fully dismissed
        public Action OnFullyDisplayed;          //Execute when the Controller is fully displayed
        public Action OnSuccessfullyDisplayed;   //Execute when the Controller is open and ready
        public string TransitionID { get; private set; }
        public RouteScene SceneSwitch { get;  protected set; }
        public bool TransitionWaitingData { get; private set; }
        public bool AsFocus { get; private set; }

        public override void OnViewReady()
        {
            // Every ready call resets SceneSwitch to AllScene, overwriting any value a subclass
            // set before this point.
            SceneSwitch = RouteScene.AllScene;

            // Fired before the nest-level OnViewReady runs.
            OnSuccessfullyDisplayed?.Invoke();
            base.OnViewReady();
        }

        public virtual void OnLostFocus()
        {
            AsFocus = false;
        }

        public virtual void OnGetFocus()
        {

            AsFocus = true;
        }

        /// <summary>
        /// The only way to set TransitionID and TransitionWaitingData, since both have private
        /// setters.
        /// </summary>
        protected void AssociateTransition(string idAsset, bool needToWaitLoader)
        {
            TransitionID = idAsset;
            TransitionWaitingData = needToWaitLoader;
        }


        public abstract void Dispose(bool immediate);

        /// <summary>
        /// The default ignores the view; GenericMainController overrides this to bind a typed view.
        /// </summary>
        public virtual void AssociateView(MainView pMainView)
        {
            //no impl
        }
    }
}
