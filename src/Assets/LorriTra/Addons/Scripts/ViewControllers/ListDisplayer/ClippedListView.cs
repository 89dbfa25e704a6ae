/*
 * Keeps only the list elements near the viewport as live objects and fills the rest of the scroll
 * length with layout padding. Each frame, once the sub view is loaded, DisplayLayout measures how
 * far the content's screen bounds reach past the viewport, widened by m_ClippingDelta.
 * ComputeNeeds then adds or removes slots at either end, and SetLayout sizes the start and end
 * padding. m_DeltaDisplay counts the elements before the first live slot, m_Elements holds the
 * live slots and m_TotalElements is the full count, which SetDisplayAs must set before anything
 * appears. New slots are announced through OnClipElementBlank or OnClipElementView, and non-empty
 * slots leaving are announced through OnUnClipElement, so a controller can bind and release data.
 */
namespace Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer
{
    using System;
    using System.Collections.Generic;
    using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
    using Assets.LorriTra.Core.Scripts.Utils;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;

    [RequireComponent(typeof(RectTransform))]
    public class ClippedListView : ListView
    {
        /// <summary>
        /// Margin in pixels added on every side of the viewport's screen rect, so elements are
        /// created a little before they scroll into view and removed a little after they leave.
        /// </summary>
        public  int  m_ClippingDelta    = 50;
        [SerializeField] protected int       m_ElementSize     = 25;
        /// <summary>
        /// 0 for a HorizontalLayoutGroup, 1 otherwise; used to index the x or y component of the
        /// Vector2 positions and sizes below.
        /// </summary>
        protected          int       m_Axis             = 0;
        /// <summary>
        /// Start (x) and end (y) padding captured from the layout in Awake. SetLayout adds its
        /// computed offsets on top of these values, so they must be read before SetLayout first
        /// overwrites the padding.
        /// </summary>
        protected          Vector2Int m_BasePadding;
        [SerializeField] protected bool      m_ClipContent;
        /// <summary>
        /// Number of data elements before the first live slot; the start padding stands in for
        /// them, and adding m_DeltaDisplay to a slot index gives its data index.
        /// </summary>
        protected          int       m_DeltaDisplay     = 0;
        /// <summary>
        /// Along m_Axis, position holds how far the content reaches past the clipping zone at the
        /// start and size holds the same at the end. A negative value is a gap that needs elements;
        /// ComputeBoundsSimple sets every field to -1.
        /// </summary>
        protected          Rect      m_OutBounds;
        [SerializeField] protected bool      m_ShowDebug;
        protected          Rect      m_SizeClippingZone = new Rect(0, 0, 0, 0);
        protected          Rect      m_SizeContent      = new Rect(0, 0, 0, 0);

        public RectTransform m_ViewPort;

        public Action<int, string>                OnClipElementBlank;
        public Action<int, string, SubView> OnClipElementView;

        public Action<string> OnUnClipElement;


        public bool FullyGenerated => fullyGenerated;
        protected bool fullyGenerated = true;

        public bool ClipContent => m_ClipContent;

        /// <summary>
        /// Step between element origins: element size plus layout spacing, truncated by the int
        /// cast (25 + 4.5 gives 29). m_Layout must be a HorizontalOrVerticalLayoutGroup, or the
        /// cast throws.
        /// </summary>
        protected int ElementLayoutSize => (int)(m_ElementSize + ((HorizontalOrVerticalLayoutGroup)m_Layout).spacing);

        protected override void Awake()
        {
            base.Awake();

            m_Axis = (m_Layout is HorizontalLayoutGroup) ? 0 : 1;

            if (m_Axis == 1)
            {
                m_BasePadding = new Vector2Int(m_Layout.padding.top, m_Layout.padding.bottom);
            }
            else
            {
                m_BasePadding = new Vector2Int(m_Layout.padding.left, m_Layout.padding.right);
            }
        }

        /// <summary>
        /// Resets the list to elementNumb entries. After Clear, the next Update regrows the live
        /// slots through DisplayLayout.
        /// </summary>
        public void SetDisplayAs(int elementNumb)
        {
            DefineChildSize();

            m_TotalElements = elementNumb;
            Clear();
        }

        public override void OnSubListViewLoaded()
        {
            base.OnSubListViewLoaded();
            DefineChildSize();
        }

        /// <summary>
        /// Measures one element along the axis by instantiating a sub view, flooring its rect size
        /// and disposing it. Without a ViewModel or a loaded sub view it returns early, leaving the
        /// serialized m_ElementSize in place.
        /// </summary>
        protected void DefineChildSize()
        {
            if (string.IsNullOrEmpty(ViewModel) || !IsSubViewLoaded)
                return;
            
            SubView instance = GetSubViewInstance(ViewModel, null);
            RectTransform child = GetSubViewInstance(ViewModel, null).GetComponent<RectTransform>();

            m_ElementSize = Mathf.FloorToInt(m_Axis == 1 ? child.rect.height : child.rect.width);
            
            instance.Dispose();
        }

        /// <summary>
        /// Swaps the placeholder slot with key guid for a real sub view at the same sibling
        /// position and keeps the key. It returns false when no slot has that key, which is the
        /// case once the slot has been clipped away.
        /// </summary>
        public bool AddSubViewClipped(SubView sub, string guid)
        {
            for (int i = 0; i < m_Elements.Count; i++)
            {
                if (m_Elements[i].key == guid)
                {
                    ViewSlot oldSlot = m_Elements[i];

                    // Parenting and sibling index are set while the old element still occupies its
                    // position, so the new view lands exactly where the placeholder was.
                    sub.transform.SetParent(m_Content, false);
                    sub.transform.SetSiblingIndex(oldSlot.element.GetSiblingIndex());

                    DestroyElement(oldSlot);
                    AddSubViewAt(sub, i);

                    m_Elements.Insert(i, new ViewSlot(sub.GetComponent<RectTransform>(), oldSlot.key));

                    return true;
                }
            }

            return false;
        }

        private void Update()
        {
            if (IsSubViewLoaded)
                DisplayLayout();
        }

        /// <summary>
        /// fullyGenerated starts true here, and Add and RemoveFrom set it false when they change
        /// slots. FullyGenerated therefore reports a frame in which nothing was added or removed.
        /// </summary>
        protected void DisplayLayout()
        {
            fullyGenerated = true;

            // With clipping off, no live elements yet or no viewport, every bound is -1.
            // ComputeNeeds then turns each pass into Add(true, 1), which stops at m_DeltaDisplay
            // 0, and Add(false, 1). As a result one element is appended per frame until
            // m_TotalElements is reached.
            if (!ClipContent || m_Elements.Count == 0 || !m_ViewPort)
            {
                ComputeBoundsSimple();
            }
            else
            {
                ComputeOutClipBounds();
            }

            if (m_TotalElements > 0)
            {
                ComputeNeeds();
                SetLayout();
            }
        }

        /// <summary>
        /// Works in screen space. For example, a viewport at y 100 with height 400 and delta 50
        /// gives a zone from 50 to 550. Content from 0 to 1000 then gives OutBounds.y 50 and
        /// OutBounds.height 450, both positive, meaning content overflows the zone at each end.
        /// </summary>
        private void ComputeOutClipBounds()
        {
            m_SizeContent       = GetChildBounds();
            m_SizeClippingZone  = m_ViewPort.RectTransformToScreenSpace();
            m_SizeClippingZone.size     += Vector2.one * m_ClippingDelta * 2;
            m_SizeClippingZone.position -= Vector2.one * m_ClippingDelta;

            float startPosContent = m_SizeContent.y;
            float endPosContent   = m_SizeContent.y + m_SizeContent.height;

            float startPosContentX = m_SizeContent.x;
            float endPosContentX   = m_SizeContent.x + m_SizeContent.width;

            m_OutBounds.x     = -1 * (startPosContentX - m_SizeClippingZone.x);
            m_OutBounds.width =       endPosContentX - (m_SizeClippingZone.x + m_SizeClippingZone.width);

            m_OutBounds.y      = m_SizeClippingZone.y - startPosContent;
            m_OutBounds.height = -1 * (m_SizeClippingZone.y + m_SizeClippingZone.height - endPosContent);
        }

        private void ComputeBoundsSimple()
        {
            m_OutBounds.width  = m_OutBounds.height = m_OutBounds.y = m_OutBounds.x = -1;
        }

        /// <summary>
        /// Pads both ends so the content length equals what all m_TotalElements would occupy. With
        /// 100 total, step 29, delta 10, 20 live slots and base padding (5, 5), the start padding
        /// is 10*29+5 = 295 and the end padding is 100*29 - 30*29 + 5 = 2035.
        /// </summary>
        protected void SetLayout()
        {
            int endPadding = m_TotalElements * ElementLayoutSize -
                             (m_DeltaDisplay + m_Elements.Count) * ElementLayoutSize + m_BasePadding.y;
            int startPadding = m_DeltaDisplay * ElementLayoutSize + m_BasePadding.x;

            if (m_Axis == 1)
            {
                m_Layout.padding.top    = startPadding;
                m_Layout.padding.bottom = endPadding;
            }
            else
            {
                m_Layout.padding.left  = startPadding;
                m_Layout.padding.right = endPadding;
            }
        }

        /// <summary>
        /// Debug overlay enabled by m_ShowDebug: draws the content and clipping rects and prints
        /// the start and end overflow along the axis.
        /// </summary>
        private void OnGUI()
        {
            if (!m_ShowDebug) return;
                
            GUI.Box(m_SizeContent, "");
            GUI.Box(m_SizeClippingZone, "");

            GUI.Label(new Rect(0, 20, 200, 20), "start : " + m_OutBounds.position[m_Axis]);
            GUI.Label(new Rect(0, 40, 200, 20), "end : " + m_OutBounds.size[m_Axis]);
        }

        /// <summary>
        /// Adds numb slots at the start or end. An addition at the start decrements m_DeltaDisplay
        /// and stops at 0, while an addition at the end stops once m_DeltaDisplay + count reaches
        /// m_TotalElements. The callback receives the data index: with delta 10, a start add gives
        /// delta 9 and index 0, so it reports 9.
        /// </summary>
        protected override void Add(bool start, int numb)
        {
            for (int i = 0; i < numb; i++)
            {
                if (m_DeltaDisplay + m_Elements.Count >= m_TotalElements && !start || start && m_DeltaDisplay == 0)
                    return; // No need to add right now, we reach the borns

                if (start)
                    m_DeltaDisplay--;

                int index = start ? 0 : m_Elements.Count;

                SubView sub = null;
                sub = GetSubViewInstance(ViewModel, m_Content);

                // An empty ViewModel gets a coloured placeholder; otherwise the fetched sub view
                // itself becomes the element.
                RectTransform newElement = string.IsNullOrEmpty(ViewModel)
                                               ? InstantiateBlankElement()
                                               : sub.GetComponent<RectTransform>();
                
                ViewSlot viewSlot = new ViewSlot(newElement, Guid.NewGuid().ToString(), !string.IsNullOrEmpty(ViewModel), sub);
                 
                m_Elements.Insert(index, viewSlot);

                if (start)
                    newElement.SetAsFirstSibling();

                // Only one callback fires per slot, chosen by whether a ViewModel is set.
                if (OnClipElementBlank != null && string.IsNullOrEmpty(ViewModel))
                {
                    OnClipElementBlank?.Invoke(m_DeltaDisplay + index, viewSlot.key);
                }
                else if (OnClipElementView != null && !string.IsNullOrEmpty(ViewModel))
                {
                    OnClipElementView?.Invoke(m_DeltaDisplay + index, viewSlot.key, sub);
                }
            }

            fullyGenerated = false;
        }

        /// <summary>
        /// Empty slots are destroyed here. Other slots are handed by key to the OnUnClipElement
        /// listener and dropped from m_Elements.
        /// </summary>
        protected override void Remove(ViewSlot slot)
        {
            if (slot.isEmpty)
            {
                DestroyElement(slot);
            }
            else 
            if(OnUnClipElement != null)
            {
                OnUnClipElement(slot.key);
                m_Elements.Remove(slot);
            }
        }

        /// <summary>
        /// Removing at the start increments m_DeltaDisplay, so the start padding grows to cover the
        /// removed elements; it stops early when no slots remain.
        /// </summary>
        protected override void RemoveFrom(bool start, int numb)
        {
            for (int i = 0; i < numb; i++)
            {
                if (m_Elements.Count == 0)
                    return;

                if (start)
                    m_DeltaDisplay++;

                int index = start ? 0 : m_Elements.Count - 1;

                Remove(m_Elements[index]);
            }

            fullyGenerated = false;
        }

        /// <summary>
        /// Gaps are filled with whole elements rounded up: a position of -45 with step 29 floors to
        /// -2, so 2 are added. Removal happens only when the overflow exceeds one step and removes
        /// only whole steps, leaving up to one element of slack so a slot is not removed and
        /// re-added on alternate frames.
        /// </summary>
        private void ComputeNeeds()
        {
            if (m_OutBounds.position[m_Axis] < 0)
                Add(true, -1 * Mathf.FloorToInt(m_OutBounds.position[m_Axis] / ElementLayoutSize));

            if (m_OutBounds.size[m_Axis] < 0)
                Add(false, -1 * Mathf.FloorToInt(m_OutBounds.size[m_Axis] / ElementLayoutSize));

            if (m_OutBounds.position[m_Axis] > ElementLayoutSize)
                RemoveFrom(true, Mathf.FloorToInt(m_OutBounds.position[m_Axis] / ElementLayoutSize));

            if (m_OutBounds.size[m_Axis] > ElementLayoutSize)
                RemoveFrom(false, Mathf.FloorToInt(m_OutBounds.size[m_Axis] / ElementLayoutSize));
        }

        /// <summary>
        /// Union, in screen space, of every child rect that CanBeLayoutChild accepts; children that
        /// fail that check do not count toward the content bounds.
        /// </summary>
        protected Rect GetChildBounds()
        {
            var    cCount = m_Content.childCount;
            var    max    = Vector2.negativeInfinity;
            var    min    = Vector2.positiveInfinity;
            for (int i = 0; i < cCount; ++i)
            {
                RectTransform cr = m_Content.GetChild(i).GetComponent<RectTransform>();

                if (cr.CanBeLayoutChild())
                {
                    Rect bounds = cr.RectTransformToScreenSpace();
                    min.y = Mathf.Min(bounds.y, min.y);
                    min.x = Mathf.Min(bounds.x, min.x);
                    max.y = Mathf.Max(bounds.y + bounds.height, max.y);
                    max.x = Mathf.Max(bounds.x + bounds.width, max.x);
                }
            }

            return new Rect(min, max - min);
        }

        /// <summary>
        /// Placeholder sized m_ElementSize on both axes and tinted with a random colour, used when
        /// no ViewModel is set.
        /// </summary>
        protected RectTransform InstantiateBlankElement()
        {
            RectTransform element = new GameObject("Blank", typeof(RectTransform), typeof(Image))
               .GetComponent<RectTransform>();

            element.SetParent(m_Content, false);

            element.sizeDelta = Vector2.one * m_ElementSize;
            element.GetComponent<Image>().color = UnityEngine.Random.ColorHSV();

            return element;
        }

        /// <summary>
        /// Resetting m_DeltaDisplay makes a pooled view restart from the first data element.
        /// </summary>
        public override void OnPoolEnter()
        {
            m_DeltaDisplay = 0;
            base.OnPoolEnter();
        }
    }
}
