/*
 * Keeps one child of the content selected and scrolled into place: SnapTo clamps the index, tells
 * every SnapScrollElement child whether it is the selected one, moves the content onto that child
 * and raises OnIndexChange only when the index actually changed. Clicks on children and the end of
 * a drag both end in SnapTo, and a click also reports the chosen index through OnChooseElement.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.Components
{
    /// <summary>
    /// A scroll list whose content snaps on one element at a time: the selected one.
    /// </summary>
    public class SnapScrollRect : ScrollRect
    {
        public UnityEvent OnIndexChange = new UnityEvent();

        public Action<int> OnChooseElement { get; set; }

        public int SelectedIndex { get; private set; }

        public Transform Content => content;

        public void SnapTo(int index, bool immediate)
        {
            int count = content != null ? content.childCount : 0;
            // With 5 children an index of 7 becomes 4; empty content gives 0.
            int newIndex = count == 0 ? 0 : Mathf.Clamp(index, 0, count - 1);
            bool changed = newIndex != SelectedIndex;
            SelectedIndex = newIndex;

            for (int i = 0; i < count; i++)
            {
                SnapScrollElement element = content.GetChild(i).GetComponent<SnapScrollElement>();
                if (element)
                    element.OnSnapSelectionChanged(i == SelectedIndex);
            }

            if (count > 0)
            {
                RectTransform target = (RectTransform)content.GetChild(SelectedIndex);
                // Setting the content to minus the child's anchored position brings that child to
                // the content's origin.
                SetContentAnchoredPosition(-target.anchoredPosition);
            }

            if (changed)
                OnIndexChange.Invoke();
        }

        public void ClearElements()
        {
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Transform child = content.GetChild(i);
                // Destroy acts at frame end, so detaching first empties childCount at once.
                child.SetParent(null);
                Destroy(child.gameObject);
            }
            SelectedIndex = 0;
        }

        public void OnChildGetClicked(RectTransform child)
        {
            int index = child.GetSiblingIndex();
            SnapTo(index, false);
            OnChooseElement?.Invoke(index);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            int count = content.childCount;
            if (count == 0) return;
            // Vertical position 1 is the top, so it is flipped: with 5 children, 0.6 gives
            // round(2.4) = 2.
            float position = horizontal ? horizontalNormalizedPosition : 1f - verticalNormalizedPosition;
            SnapTo(Mathf.RoundToInt(position * (count - 1)), false);
        }
    }
}
