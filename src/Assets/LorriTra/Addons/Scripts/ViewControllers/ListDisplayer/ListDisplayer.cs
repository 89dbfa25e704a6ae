/*
 * Keeps a list of sub-views, one ViewSlot per element, each made from the ViewModel name and
 * inserted at the front or back of the list. The ViewModel is first declared as an asset
 * dependency. IsSubViewLoaded becomes true when that asset loads, or at once if no ViewModel is
 * set. Removal disposes sub-views or destroys plain objects and drops their slots. Dispose flags
 * elements and disposes the child sub-views, and OnPoolEnter empties the slot list for reuse.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer
{
    [RequireComponent(typeof(RectTransform))]
    public class ListView : SubView
    {
        //Properties
        public List<ViewSlot>           m_Elements = new List<ViewSlot>();
        public bool                     IsSubViewLoaded { get; protected set; }
        public string                   ViewModel { get; set; }

        //Protected variables
        protected RectTransform         m_Content;
        protected LayoutGroup           m_Layout;

        [SerializeField]    protected int m_TotalElements;

        //Init
        protected override void 			Awake()
        {
            base.Awake();
            // Children tagged EditorOnly are removed first; the layout group and content rect both
            // come from this same object.
            CleanEditorObjs();

            m_Layout            = GetComponent<LayoutGroup>();
            m_Content           = GetComponent<RectTransform>();
        }

        public override void 			DeclareAssetDependencies(AssetDependencyClaim claim)
        {
            base.DeclareAssetDependencies(claim);

            // Reset on every declaration, so a reused view reports unloaded until its new
            // ViewModel has loaded.
            IsSubViewLoaded = false;
            if (!string.IsNullOrEmpty(ViewModel))
            {
                claim.BeginDependencyGroup(OnSubListViewLoaded, true);
                claim.DeclareDependency(new DependencyClaim.Standalone(ViewModel));
                claim.EndDependencyGroup();
            }
            else
            {
                IsSubViewLoaded = true;
            }
        }

        public virtual void 			OnSubListViewLoaded()
        {
            IsSubViewLoaded = true;
        }

        protected void 					CleanEditorObjs()
        {
            // Object.Destroy is deferred until the end of the frame, so childCount and child
            // indices stay stable while this loop runs.
            for (int i = 0; i < transform.childCount; i++)
            {
                if(transform.GetChild(i).tag == "EditorOnly")
                    Destroy(transform.GetChild(i).gameObject);
            }
        }

        //Others
        public void 					Clear()
        {
            // Disposes each direct child that has a SubView, with propagation. m_Elements is left
            // as it is, and children without a SubView remain.
            foreach (var obj in gameObject.transform)
            {
                if (((Transform)obj).GetComponent<SubView>() is SubView subView)
                {
                    subView.Dispose(true);
                }
            }
        }
        protected virtual void 			Add(bool start, int numb)
        {
            for (int i = 0; i < numb; i++)
            {
                // Front inserts use index 0 on every pass, so the last one created ends up first:
                // Add(true, 2) on [A] gives [X, A], then [Y, X, A]. Back inserts append at Count,
                // and only front inserts move the transform to first sibling.
                int index = start ? 0 : m_Elements.Count;

                SubView script = null;
                script = GetSubViewInstance(ViewModel, m_Content);
                
                RectTransform element = null;
                element = script.GetComponent<RectTransform>();

                // Each slot gets a fresh GUID key, and its isEmpty flag is true whenever ViewModel
                // is non-empty.
                ViewSlot slot = new ViewSlot(element, Guid.NewGuid().ToString(), !string.IsNullOrEmpty(ViewModel), script);
                m_Elements.Insert(index, slot);

                if (start)
                    element.SetAsFirstSibling();
            }
        }
        protected virtual void 			RemoveFrom(bool start, int numb)
        {
            for (int i = 0; i < numb; i++)
            {
                // Stops as soon as the list is empty, so asking for more removals than there are
                // elements ends early without error.
                if (m_Elements.Count == 0)
                    return;

                int index = start ? 0 : m_Elements.Count - 1;
                Remove(m_Elements[index]);
            }
        }
        protected virtual void 			Remove(ViewSlot slot)
        {
            // Only slots flagged isEmpty are destroyed; any other slot stays in m_Elements
            // untouched.
            if (slot.isEmpty)
                DestroyElement(slot);
        }
        protected void 					DestroyElement(ViewSlot slot)
        {
            // Unity's bool conversion is false for a null or destroyed SubView; in that case the
            // element's GameObject is destroyed instead.
            if (slot.subView)
            {
                slot.subView.Dispose(false);
            }
            else
            {
                Destroy(slot.element.gameObject);
            }

            // In both cases the slot leaves the list after its view is handled.
            m_Elements.Remove(slot);
        }

        //Events
        public override void 			Dispose(bool propagation = false)
        {
            IsSubViewLoaded = false;

            // Flags are set before Clear so that each sub-view's Dispose runs with
            // m_DestroyOnDismiss already true.
            for (int i = 0; i < m_Elements.Count; i++)
            {
                if(m_Elements[i].subView)
                    m_Elements[i].subView.m_DestroyOnDismiss = true;
            }

            Clear();
            base.Dispose(propagation);
        }
        public override void			OnPoolEnter()
        {
            // Only the slot list is emptied here; the element objects themselves are left alone.
            m_Elements.Clear();

            base.OnPoolEnter();
        }
    }

    /// <summary>
    /// Pairs an element's RectTransform with its key, the isEmpty flag that Remove checks, and the
    /// SubView that DestroyElement uses to choose disposing over destroying.
    /// </summary>
    public class ViewSlot
    {
        public RectTransform element;
        public bool isEmpty;
        public string key;
        public SubView subView;

        public ViewSlot(RectTransform element, string key, bool isEmpty = false, SubView subView = null)
        {
            this.element = element;
            this.key = key;
            this.subView = subView;
            this.isEmpty = isEmpty;
        }
    }
}
