/*
 * Controller without a display animation: once the view is ready it raises OnFullyDisplayed right
 * away, after the base chain has subscribed the close action and set the ready state.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.Transition;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Core.Scripts.Router.Controller
{

    /// <summary>
    /// Controller with not animation
    /// </summary>
    public class InstantViewController<TView> : BasicBehaviourController<TView>
        where TView : MainView
    {
        public override void OnViewReady()
        {
            base.OnViewReady();
            OnFullyDisplayed?.Invoke();
        }
    }
}
