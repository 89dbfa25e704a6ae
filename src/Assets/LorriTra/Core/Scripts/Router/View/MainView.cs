/*
 * Top-level view that a RouterLayer stacks. It claims a block of sorting orders sized by
 * m_SortedListElements and gets its shared context from AssignContext. It displays its subviews
 * along with itself and exposes the focus and quality flags the layer reads.
 */
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

namespace Assets.LorriTra.Core.Scripts.Router.View
{
    public abstract class MainView : ViewBehaviour
    {
        /// <summary>
        /// Cap that RouterLayer.ComputeViewQualities applies to views below when
        /// ChangeQualityBehind is set.
        /// </summary>
        [HideInInspector]
        public ViewQualityTypes m_QualityBehind = ViewQualityTypes.MINIMAL;

        [HideInInspector]
        public bool ChangeInteractivityBehind;

        [HideInInspector]
        public bool ChangeQualityBehind;

        /// <summary>
        /// Components that receive consecutive sorting orders; their count is the sorting span this
        /// view claims in its layer.
        /// </summary>
        [HideInInspector]
        public List<Component> m_SortedListElements = new List<Component>();

        [HideInInspector]
        public UnityEvent OnActionClose = new UnityEvent();

        public int SortingOrderStart { get; private set; }

        public string SortingLayer { get; private set; }

        public bool LinkedToARouter => !string.IsNullOrEmpty(AssetID);

        public virtual int GetSortingDeltaNeeded()
        {
            return m_SortedListElements.Count;
        }

        /// <summary>
        /// Needs AssignContext first, since the sort start and layer are written into the local
        /// mediator created there.
        /// </summary>
        public virtual void ApplySortingIndex(int indexStart, string layerIndex)
        {
            SortingOrderStart = indexStart;
            SortingLayer = layerIndex;

            ViewHelper.SortListByLayer(indexStart, layerIndex, m_SortedListElements, m_Context);
            m_Context.m_MediatorLocal.m_SortingOrderStart = SortingOrderStart;
            m_Context.m_MediatorLocal.m_SortingLayer = SortingLayer;
        }

        /// <summary>
        /// Subviews flagged IsInstantiated are skipped here.
        /// </summary>
        public override void Display(bool instant = false)
        {
            base.Display(instant);
            foreach (var item in m_SubViews)
            {
                if (item.IsInstantiated) continue;
                item.Display();
            }
        }

        /// <summary>
        /// Drops listeners added to OnActionClose so they do not fire when this instance is used
        /// again.
        /// </summary>
        public override void OnPoolEnter()
        {
            OnActionClose.RemoveAllListeners();
            base.OnPoolEnter();
        }

        public virtual void InputClose()
        {
            OnActionClose.Invoke();
        }

        /// <summary>
        /// Each call replaces the local mediator group but keeps the same Context object, which
        /// subviews share, so they see the new values. Subviews found in children, including
        /// inactive ones, are registered, and ones already listed are skipped.
        /// </summary>
        public virtual void AssignContext(AssetManager assetManagment, GlobalMediatorView globalMediator)
        {
            m_Context.m_MediatorLocal = new MediatorLocalGroupView();
            m_Context.m_AssetManager = assetManagment;
            m_Context.m_GlobalMediator = globalMediator;
            m_Context.m_Linked = true;

            var subViews = GetComponentsInChildren<SubView>(true);
            for (var i = 0; i < subViews.Length; i++)
            {
                AddSubView(subViews[i]);
            }
        }

        protected class ViewHelper
        {
            /// <summary>
            /// Walks the list from the end, so the last element gets layerOrderStart and earlier
            /// ones get higher orders. Example: three sortable elements starting at 10 get 10, 11
            /// and 12, from last to first. Each element uses only its first match among Canvas,
            /// SortingGroup, SpriteRenderer and Renderer; null entries and entries with none of
            /// these take no number.
            /// </summary>
            public static void SortListByLayer(int layerOrderStart, string LayerName, List<Component> toSort, Context context)
            {
                if (toSort == null)
                {
                    return;
                }

                for (var i = toSort.Count - 1; i >= 0; i--)
                {
                    if (toSort[i] == null) continue;
                    var child = toSort[i].gameObject;
                    if (child == null) continue;
                    var c = child.GetComponent<Canvas>();

                    if (c)
                    {
                        // Canvases also get overrideSorting plus the global mediator's camera and
                        // plane distance, so context.m_GlobalMediator must be set.
                        c.overrideSorting = true;
                        c.worldCamera = context.m_GlobalMediator.UICamera;
                        c.planeDistance = context.m_GlobalMediator.PlaneDistance;
                        c.sortingOrder = layerOrderStart++;
                        c.sortingLayerName = LayerName;
                        continue;
                    }

                    var s = child.GetComponent<SortingGroup>();
                    if (s)
                    {
                        s.sortingOrder = layerOrderStart++;
                        s.sortingLayerName = LayerName;
                        continue;
                    }

                    var sr = child.GetComponent<SpriteRenderer>();
                    if (sr)
                    {
                        sr.sortingOrder = layerOrderStart++;
                        sr.sortingLayerName = LayerName;
                        continue;
                    }

                    var gr = child.GetComponent<Renderer>();
                    if (gr)
                    {
                        gr.sortingOrder = layerOrderStart++;
                        gr.sortingLayerName = LayerName;
                    }
                }
            }
        }
    }
}
