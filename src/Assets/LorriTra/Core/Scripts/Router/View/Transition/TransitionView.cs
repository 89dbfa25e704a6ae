/*
 * Animated transition view drawn on a single UI canvas. Awake and OnPoolExit set IsPlaying, and
 * OnEndTransition clears it. OnEndTransition, OnTransitionHappen and OnTransitionHideComplete each
 * invoke their UnityEvent.
 */
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using UnityEngine;
using UnityEngine.Events;
using Assets.LorriTra.Addons.Scripts;

namespace Assets.LorriTra.Core.Scripts.Router.View.Transition
{
    public abstract class TransitionView : MainView
    {
        public Animator m_Animator;
        public Canvas m_CanvasUi;
        public bool m_WaitForEnd;

        public UnityEvent OnEndTransitionAnim;
        public UnityEvent OnTransitionHappenAnim;
        public UnityEvent OnTransitionHideCompleteAnim;

        public bool IsPlaying { get; private set; }

        public override void OnPoolExit()
        {
            IsPlaying = true;
            base.OnPoolExit();
        }

        protected override void Awake()
        {
            IsPlaying = true;
            base.Awake();
        }

        /// <summary>
        /// Replaces the base sorting: only m_CanvasUi is set, using the plane distance from
        /// GenericGlobals, and neither m_SortedListElements nor the local mediator's sort fields
        /// are touched.
        /// </summary>
        public override void ApplySortingIndex(int indexStart, string layerIndex)
        {
            m_CanvasUi.worldCamera = UICamera;
            m_CanvasUi.planeDistance = GenericGlobals.UIPlaneDistance;
            m_CanvasUi.sortingOrder = indexStart;
            m_CanvasUi.sortingLayerName = layerIndex;
        }

        public virtual void CallEnd()
        {
        }

        public virtual void OnTransitionProgress(float progress)
        {
        }

        /// <summary>
        /// Only place that clears IsPlaying, which Awake and OnPoolExit set.
        /// </summary>
        public void OnEndTransition()
        {
            IsPlaying = false;
            OnEndTransitionAnim.Invoke();
        }

        public void OnTransitionHappen()
        {
            OnTransitionHappenAnim.Invoke();
        }

        public void OnTransitionHideComplete()
        {
            OnTransitionHideCompleteAnim.Invoke();
        }
    }
}
