/*
 * Letterboxes the top of a canvas on screens narrower than a set aspect. Each Resize, whether from
 * GenericResizer or from an inspector change in edit mode, computes a filler height. It fits
 * m_TopFiller into that strip and moves and shrinks every m_ResizedContent rect below it, all
 * anchored top-left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.Components
{
    [ExecuteInEditMode()]
    [RequireComponent(typeof(Canvas))]
    [RequireComponent(typeof(RectTransform))]
    public class ExoticResolutionAdapter : GenericResizer, ILayoutController
    {
        public List<RectTransform> m_ResizedContent = new List<RectTransform>();
        public RectTransform m_TopFiller;

        [Range(0f, 1f)][SerializeField] private float m_RatioHeightOverWidthMin = 0.48f;
        [Range(0f, 1f)][SerializeField] private float m_TopToBottomAdjustRatio = 0f;

        [HideInInspector] public RectTransform m_CanvasRect;

        protected override void Awake()
        {
            m_CanvasRect = GetComponent<RectTransform>();
            base.Awake();
        }

        public override void Resize()
        {
            base.Resize();

            if (Screen.height == 0 || !m_CanvasRect)
            {
                return;
            }

            // Width over height, raised to the minimum, so a filler appears only when the canvas
            // is narrower than the minimum. Example: 1080x2400 gives 0.45, which is raised to
            // 0.48, so the filler is 2400 - 1080/0.48 = 150 units. With an adjust ratio of 0.5,
            // content sits 150 units down and is 2400 - 150 - 75 = 2175 tall.
            float ratioHeightOverWidth = Mathf.Max(m_CanvasRect.sizeDelta.x / m_CanvasRect.sizeDelta.y, m_RatioHeightOverWidthMin);

            float topFillerHeight = Mathf.Max(m_CanvasRect.sizeDelta.y - m_CanvasRect.sizeDelta.x / ratioHeightOverWidth, 0f);
            float topAdjustHeight = topFillerHeight * m_TopToBottomAdjustRatio;

            foreach (RectTransform rect in m_ResizedContent)
            {
                if (rect)
                {
                    SetUpRectT(rect);

                    rect.anchoredPosition = new Vector2(0f, -topFillerHeight);
                    rect.sizeDelta = new Vector2(m_CanvasRect.sizeDelta.x, m_CanvasRect.sizeDelta.y - topFillerHeight - topAdjustHeight);
                }
            }

            if (m_TopFiller)
            {
                SetUpRectT(m_TopFiller);

                m_TopFiller.anchoredPosition = Vector2.zero;
                m_TopFiller.sizeDelta = new Vector2(m_CanvasRect.sizeDelta.x, topFillerHeight);
            }

            LayoutRebuilder.MarkLayoutForRebuild(m_CanvasRect);
        }

        private void OnValidate()
        {
            Resize();
        }

        private void SetUpRectT(RectTransform r)
        {
            r.anchorMax = new Vector2(0f, 1f);
            r.anchorMin = new Vector2(0f, 1f);
            r.pivot = new Vector2(0f, 1f);
        }

    }
}
