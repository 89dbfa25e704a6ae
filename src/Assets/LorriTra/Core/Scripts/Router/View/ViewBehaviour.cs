/*
 * Base for views and subviews. It holds a Context shared with every registered subview and
 * forwards interactivity and quality changes down the subview tree. On Dispose it either returns
 * the instance to the AssetManager pool or destroys it. AddSubView, AddSubViewAt and
 * GetSubViewInstance subscribe RemoveSubView to a new subview's OnDispose, so disposed children
 * drop out of the list. Context accessors log an error when no context has been linked.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.AssetManagement.Pooling;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Sounds;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.View
{
    public abstract class ViewBehaviour : MonoBehaviour, IPoolable
    {
        /// <summary>
        /// One instance is shared by a view and all subviews it registers, so filling its fields
        /// once reaches them all.
        /// </summary>
        public class Context
        {
            public AssetManager m_AssetManager;
            public bool m_Linked;
            public MediatorLocalGroupView m_MediatorLocal;
            public GlobalMediatorView m_GlobalMediator;
        }

        protected Context m_Context = new Context();

        [HideInInspector] public bool m_DestroyOnDismiss = true;

        protected List<SubView> m_SubViews = new List<SubView>();

        public string AssetID { get; set; }

        protected bool IsLinkedToViewSystem => m_Context.m_Linked;

        protected MediatorLocalGroupView LocalMediator => CheckContextExist(m_Context.m_MediatorLocal);

        protected Camera UICamera => CheckContextExist(m_Context.m_GlobalMediator?.UICamera);

        protected GlobalMediatorView GlobalMediator => CheckContextExist(m_Context.m_GlobalMediator);

        protected AssetManager AssetBank => CheckContextExist(m_Context.m_AssetManager);

        protected SoundManagerView Sounds => CheckContextExist(m_Context.m_GlobalMediator?.SoundManagerView);

        /// <summary>
        /// Cached in Awake; null before Awake runs.
        /// </summary>
        public Transform T { get; private set; }

        /// <summary>
        /// Only instances with an AssetID and with m_DestroyOnDismiss off go back to the pool on
        /// Dispose.
        /// </summary>
        public bool IsPoolable => !string.IsNullOrEmpty(AssetID) && !m_DestroyOnDismiss;
        public bool Interactive { get; private set; }
        public bool IsRendering { get; private set; }
        public bool IsDisplayed { get; private set; }
        public bool IsInstantiated { get; set; }
        public ViewQualityTypes ViewQuality { get; private set; }

        /// <summary>
        /// Logs an error when the context is not linked but still returns obj, which may then be
        /// null.
        /// </summary>
        private T CheckContextExist<T>(T obj)
        {
            if (!IsLinkedToViewSystem)
            {
                Debug.LogError("Context is not available for this view:" + GetType().Name);
            }

            return obj;
        }

        protected virtual void Awake()
        {
            T = transform;
            IsDisplayed = false;
        }

        public virtual void Display(bool instant = false)
        {
            IsDisplayed = true;
        }

        public virtual void SwitchInteractivity(bool state)
        {
            Interactive = state;
            for (var i = 0; i < m_SubViews.Count; i++)
            {
                m_SubViews[i].SwitchInteractivity(state);
            }
        }

        /// <summary>
        /// Subviews get the quality first; the GameObject is then deactivated only for NOTVISIBLE
        /// and reactivated for any other value.
        /// </summary>
        public virtual void ChangeViewQuality(ViewQualityTypes quality)
        {
            ViewQuality = quality;
            for (var i = 0; i < m_SubViews.Count; i++)
            {
                m_SubViews[i].ChangeViewQuality(quality);
            }

            gameObject.SetActive(quality != ViewQualityTypes.NOTVISIBLE);
        }

        /// <summary>
        /// Clears IsDisplayed in every case, but pools or destroys only instances flagged
        /// IsInstantiated; others stay in the scene.
        /// </summary>
        public virtual void Dispose(bool propagation = false)
        {
            IsDisplayed = false;
            if (IsInstantiated == false) return;

            if (IsPoolable)
            {
                AssetBank.AddToPool(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void Render(bool state)
        {
            IsRendering = state;
            gameObject.SetActive(state);
        }

        /// <summary>
        /// Loads an instance under parent, activates it, then registers it so it gets this view's
        /// context and removal on dispose.
        /// </summary>
        protected SubView GetSubViewInstance(string idAsset, Transform parent)
        {
            var sub = AssetBank.GetAssetAsInstance<SubView>(idAsset, parent, false);
            sub.Render(true);
            AddSubView(sub);
            return sub;
        }

        /// <summary>
        /// Activates the object and empties the subview list.
        /// </summary>
        public virtual void OnPoolEnter()
        {
            m_SubViews.Clear();
            Render(true);
        }

        public virtual void OnPoolExit()
        {
            Render(false);
        }

        /// <summary>
        /// Duplicates are ignored, so neither add path subscribes a subview twice.
        /// </summary>
        public virtual void AddSubView(SubView subView)
        {
            if (m_SubViews.Contains(subView))
            {
                return;
            }

            m_SubViews.Add(subView);
            AddSubViewDependencies(subView);
        }

        /// <summary>
        /// Also the OnDispose handler, so a disposed subview unsubscribes itself and leaves the
        /// list.
        /// </summary>
        public virtual void RemoveSubView(SubView subView)
        {
            subView.OnDispose -= RemoveSubView;
            m_SubViews.Remove(subView);
        }

        private void AddSubViewDependencies(SubView subView)
        {
            subView.OnDispose += RemoveSubView;
            subView.AssignContext(m_Context);
        }

        public virtual void AddSubViewAt(SubView subView, int index)
        {
            if (m_SubViews.Contains(subView))
            {
                return;
            }

            // Example: with two subviews, index 5 becomes 2 (append) and -1 becomes 0.
            index = Mathf.Clamp(index, 0, m_SubViews.Count);
            m_SubViews.Insert(index, subView);
            AddSubViewDependencies(subView);
        }

        protected TMediator GetMediator<TMediator>() where TMediator : LocalMediatorView
        {
            return LocalMediator.GetMediator<TMediator>();
        }

        public virtual void DeclareAssetDependencies(AssetDependencyClaim claim)
        {
        }
    }
}
