/*
 * Plays Animator states for a view's show and dismiss transitions and reports completion through
 * the AsyncInOutView end hooks. Display and Dismiss pick the callback, subscribe to every
 * EndStateEvent behaviour on the animator, and play the state chosen by the index. When an
 * EndStateEvent fires, the callback runs and the subscriptions are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.Router.View.Transition;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.View
{
    public abstract class AnimatedInOutView : AsyncInOutView
    {
        [HideInInspector] public Animator m_ViewAnimator;
        [HideInInspector] public int m_TransitionLayerIndex;
        /// <summary>
        /// Index into m_ShowAnim or m_DismissAnim. For example, if m_ShowAnim holds two names,
        /// index 1 plays the second name and index 2 skips the animation.
        /// </summary>
        [HideInInspector] public int m_ShowStateIndex;
        [HideInInspector] public int m_DismissStateIndex;
        [HideInInspector] public List<string> m_ShowAnim = new List<string>();
        [HideInInspector] public List<string> m_DismissAnim = new List<string>();
        
        private List<EndStateEvent> m_EndStates = new List<EndStateEvent>();

        protected override void Awake()
        {
            base.Awake();
        }

        private System.Action m_CurrentCallback = null;

        public override void Dismiss()
        {
            base.Dismiss();

            m_CurrentCallback = OnDismissEnd;
             
            // Unsubscribing first stops OnStateReachEnd from being attached twice if Display's
            // subscriptions are still in place.
            ListenStates(false);
            ListenStates(true);
            
            // With no name at that index, or no animator, the transition ends at once inside this
            // call.
            if (m_DismissAnim.Count > m_DismissStateIndex && m_ViewAnimator)
                m_ViewAnimator.Play(m_DismissAnim[m_DismissStateIndex]);
            else 
                OnStateReachEnd();
        }
        
        public override void Display(bool instant = false)
        {
            base.Display(instant);
            
            m_CurrentCallback = OnDisplayEnd;
            
            ListenStates(true);
            
            if (m_ShowAnim.Count > m_ShowStateIndex && m_ViewAnimator)
                m_ViewAnimator.Play(m_ShowAnim[m_ShowStateIndex]);
            else 
                OnStateReachEnd();
        }
        
        private void ListenStates(bool listen)
        {
            // Fetched fresh on every call. With no animator the list is null and nothing is
            // attached.
            m_EndStates = m_ViewAnimator?.GetBehaviours<EndStateEvent>().ToList();
            if (m_EndStates == null) return;
            foreach (EndStateEvent state in m_EndStates)
            {
                if (listen)
                    state.OnEndState += OnStateReachEnd;
                else state.OnEndState -= OnStateReachEnd;
            }
        }

        private void OnStateReachEnd()
        {
            // Listeners are removed right after the callback, so only the first end event in a
            // transition reaches it.
            m_CurrentCallback?.Invoke();
            ListenStates(false);
        }
    }
}
