/*
 * Sizes a RectTransform inside its parent so that neither side exceeds a maximum proportion of the
 * other. It collapses both anchors to the pivot so that sizeDelta becomes the absolute size, then
 * computes width and height from the parent's rect. It runs in edit mode and on inspector changes
 * as well.
 */
using Assets.LorriTra.Addons.Scripts.Components;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game.Components
{
    [ExecuteAlways]
    public class SizeRatioAdapter : GenericResizer
    {
        private RectTransform Parent => RectT?.parent as RectTransform;

        [Range(0, 4)] public float m_WidthPerHeightRatioMax = .48f;
        [Range(0, 4)] public float m_HeightPerWidthRatioMax = .48f;

        public override void Resize()
        {
            base.Resize();

            if (!RectT || !Parent)
                return;

            // With anchorMin equal to anchorMax, sizeDelta is the element's actual size rather
            // than an offset from the parent's size.
            RectT.anchorMax = RectT.pivot;
            RectT.anchorMin = RectT.pivot;

            Vector2 actualRef = Parent.rect.size;

            // Width pass (side 0) uses the height-per-width limit. Height pass (side 1) uses the
            // width-per-height limit.
            ResizeSide(m_HeightPerWidthRatioMax, 0, actualRef);

            ResizeSide(m_WidthPerHeightRatioMax, 1, actualRef);
        }

        /// <summary>
        /// The resulting size is min(parent side, parent other side / ratio). Example: a 1000x400
        /// parent with a 0.48 limit on width gives ratio = max(0.4, 0.48) = 0.48, legal = 1000 -
        /// 400/0.48 ≈ 166.7, so width ≈ 833.3. The height pass gives ratio 2.5, legal 0, so height
        /// stays 400.
        /// </summary>
        private void ResizeSide(float ratio, int side, Vector2 actualRef)
        {
            int illegalSide = Mathf.Abs(side - 1);

            // Raising the ratio to at least other/side keeps legalSizeOfSide from exceeding the
            // available length.
            ratio = Mathf.Max(actualRef[illegalSide] / actualRef[side], ratio);

            float legalSizeOfSide = Mathf.Max(actualRef[side] - (actualRef[illegalSide] / ratio), 0);

            Vector2 deltas = RectT.sizeDelta;
            deltas[side] = Parent.rect.size[side] - legalSizeOfSide;

            RectT.sizeDelta = deltas;
        }

        public override Vector2 GetRefSize()
        {
            return Parent.rect.size;
        }

        private void OnValidate()
        {
            Resize();
        }
    }
}
