/*
 * Tracks a view through four display states and raises UnityEvents when showing or dismissing
 * finishes. Display and Dismiss only enter the in-progress states, so subclasses must call
 * OnDisplayEnd and OnDismissEnd themselves.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.LorriTra.Core.Scripts.Router.View
{
    public abstract class AsyncInOutView : MainView
    {
        /// <summary>
        /// Starts as HIDDEN, the enum's default value, until Display runs.
        /// </summary>
        public GlobalViewState ViewState { get; private set; }

        [HideInInspector] public UnityEvent OnDismissComplete = new UnityEvent();
        [HideInInspector] public UnityEvent OnDisplayComplete = new UnityEvent();
        
        public override void Display(bool instant = false)
        {
            ViewState = GlobalViewState.DISPLAYING_PROCEDURE;
            base.Display(instant);
        }
        
        public virtual void Dismiss()
        {
            ViewState = GlobalViewState.DISMISS_PROCEDURE;
        }
        
        protected virtual void OnDisplayEnd()
        {
            ViewState = GlobalViewState.DISPLAYED;
            OnDisplayComplete.Invoke();
        }
        
        protected virtual void OnDismissEnd()
        {
            ViewState = GlobalViewState.HIDDEN;
            OnDismissComplete.Invoke();
        }
        
        public enum GlobalViewState
        {
            HIDDEN, DISMISS_PROCEDURE, DISPLAYING_PROCEDURE, DISPLAYED
        }
    }
}
