/*
 * Scales a GridLayoutGroup's cell size by how much its RectTransform has grown or shrunk from a
 * reference size, which is captured on first enable if none is set. The width ratio and the height
 * ratio are blended by m_WidthOrHeight (0 means width, 1 means height). With m_ChooseAffectedSize
 * set, the smaller of the two ratios is taken instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.Components
{
    [ExecuteInEditMode()]
    [RequireComponent(typeof(GridLayoutGroup))]
    public class GridLayoutResolutionAdapter : GenericResizer, ILayoutController
    {
        [SerializeField] private Vector2 m_ReferenceSize = Vector2.zero;
        public Vector2 m_BaseCellSize = new Vector2(100f, 100f);
        public Vector2 ReferenceSize
        {
            get => m_ReferenceSize;
            set
            {
                m_ReferenceSize = value;
                Resize();
            }
        }
        private GridLayoutGroup m_Grid;
        [HideInInspector] public RectTransform m_GridRectT;
        [Range(0,1)] public float m_WidthOrHeight = 0;

        public bool m_ChooseAffectedSize = false;

        protected override void OnEnable()
        {
            m_Grid = GetComponent<GridLayoutGroup>();
            m_GridRectT = GetComponent<RectTransform>();

            // A zero reference means none was set, so the current size becomes the reference and
            // the first Resize yields a ratio of 1.
            if(m_ReferenceSize == Vector2.zero)
            {
                m_ReferenceSize = m_GridRectT.rect.size;
            }

            base.OnEnable();
        }

        public override void Resize()
        {
            base.Resize();
            float minDif = GetDifRatio(0);
            float maxDif = GetDifRatio(1);

            float cellSizeRatio = 0;

            if(m_ChooseAffectedSize)
            {
                // Takes the smaller ratio so that cells fit on both axes. Example: a 400x400
                // reference and a 200x400 current size give ratios 0.5 and 1. The reference aspect
                // of 1 exceeds 0.5, so 0.5 is used and 100x100 cells become 50x50.
                cellSizeRatio = (m_ReferenceSize.x / m_ReferenceSize.y > m_GridRectT.rect.size.x / m_GridRectT.rect.size.y) ? minDif : maxDif;
            }
            else
            {
                cellSizeRatio = Mathf.Lerp(minDif, maxDif, m_WidthOrHeight);
            }

            if (m_Grid)
            {
                m_Grid.cellSize = new Vector3(m_BaseCellSize.x * cellSizeRatio, m_BaseCellSize.y * cellSizeRatio);
            }
        }

        private float GetDifRatio(int axis)
        {
            return m_GridRectT.rect.size[axis] / m_ReferenceSize[axis];
        }

        private void OnValidate()
        {
            if (m_GridRectT)
            {
                Resize();
            }
        }

    }
}
