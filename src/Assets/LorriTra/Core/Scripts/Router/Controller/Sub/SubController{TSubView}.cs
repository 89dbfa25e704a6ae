/*
 * Typed layer over SubController that keeps the assigned view cast to TSubView. Destroy, when
 * called before IsReady is true, moves the view under WaitingPool and starts a corouter coroutine
 * that waits for IsReady and calls Destroy again. Once ready, Destroy runs the base teardown,
 * disposes the view, clears both view references and raises OnDestroy. OnViewReady calls
 * Display(false) on the view before the base readiness handling.
 */
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using System.Collections;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.Controller.Sub
{
    public abstract class SubController<TSubView> : SubController where TSubView : SubView
    {
        protected TSubView m_View;
        public override void AssignView (SubView view)
        {
            // On a type mismatch or a null view, the error is logged and m_View keeps its previous
            // value.
            if (view is TSubView)
            {
                m_View = view as TSubView;
            }
            else if(view != null){
                Debug.LogError("Cast error : " + view.GetType().Name + " is not " + typeof(TSubView).Name);
            }else
            {
                Debug.LogError("Assigned view is null - Field empty ?");
            }
            // Set in every case, even when the cast failed.
            m_AssignedView = view;
        }



        public override void Destroy ()
        {
            if (!IsReady)
            {
                StartCorouterCoroutine(WaitForReadyBeforeDestroy());
                return;
            }
            base.Destroy();
            m_View.Dispose(false);
            // Both references are cleared only after Dispose, since Dispose needs m_View.
            m_View = default(TSubView);
            m_AssignedView = null;
            OnDestroy?.Invoke(this);

        }

        public override void OnViewReady ()
        {
            m_View.Display(false);
            base.OnViewReady();
        }


        IEnumerator WaitForReadyBeforeDestroy ()
        {
            m_View.transform.SetParent(WaitingPool);
            yield return new WaitUntil(() => IsReady);
            // This second call passes the IsReady check and runs the full teardown.
            Destroy();
        }
    }
}
