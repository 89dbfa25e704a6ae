/*
 * Extends ScrollRect so that one item of a horizontal or vertical layout always comes to rest at a
 * snap point given by SnapScrollViewSettings. InitScript caches the item size, the stride between
 * items, the starting index and the scroll bounds, and SetButtonItem makes each item's button snap
 * to that item. After a drag, LateUpdate waits until the content slows below a speed limit. It
 * then converts the distance dragged into an index change and clicks that item's button, which
 * sets the target position and starts interpolating toward it. Every frame the content is clamped
 * between the first and last active items.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LorriTra
{
    // Attachez le script à votre ScrollRect Scroll View
    [RequireComponent(typeof(SnapScrollViewSettings))]
    public class SnapScrollView : ScrollRect
    {
        /// <summary>
        /// Counted among active children only, since indices pass through ClampIndex before being
        /// stored.
        /// </summary>
        public int IndexItemTargeted { get { return m_IndexItemTargeted; } }

        // Les variables nécéssaires
        private SnapScrollViewSettings m_SnapSettings;
        private HorizontalOrVerticalLayoutGroup m_LayoutGroup;
        /// <summary>
        /// Stride along the scroll axis: layout spacing plus the item's preferred size.
        /// </summary>
        private float m_OffsetBetweenEachItem;
        private Vector2 m_iItemSize;
        private int m_IndexItemTargeted;
        private Vector2 m_ContentInitPosition;
        /// <summary>
        /// Number of active children; inactive ones fall outside the target range and the scroll
        /// bounds.
        /// </summary>
        private int m_RealContentChildCount;

        private Vector2 m_StartDragPosition;
        private Vector2 m_EndDragPosition;
        /// <summary>
        /// Set after a drag ends and cleared once the free movement slows enough to pick an item.
        /// </summary>
        private bool m_UpdatePosition;
        /// <summary>
        /// Set while interpolating toward m_EndDragPosition, and cleared on arrival or when a new
        /// drag begins.
        /// </summary>
        private bool m_UpdateSnapping;

        private Button[] m_ItemsButtons;
        private Vector3 m_OldPosition;

        private Vector2 m_MinPosition;
        private Vector2 m_MaxPosition;

        /// <summary>
        /// Seconds since the current snap began, used to speed up the interpolation over time.
        /// </summary>
        private float m_CurrentTime;

        public SnapScrollView()
        {
            m_UpdateSnapping = false;
            m_SnapSettings = null;
            m_LayoutGroup = null;
            m_OffsetBetweenEachItem = 0.0f;
            m_iItemSize = Vector2.zero;
            m_OldPosition = Vector3.zero;
            m_CurrentTime = 0.0f;
        }

        private void SetContentHorizontally(Vector3 snapPosition, int itemPosition)
        {
            // The expression reduces to the snap point's x. For example, snap x 0, item width 200,
            // spacing 20 and index 2 give 0 - 100 - 440 = -540.
            float xPositionPivot = content.localPosition.x + (snapPosition.x - content.localPosition.x);
            xPositionPivot -= m_iItemSize.x / 2;
            xPositionPivot -= m_OffsetBetweenEachItem * itemPosition;
            content.localPosition = new Vector3(xPositionPivot, content.localPosition.y, 0f);
        }

        private void SetContentVertically(Vector3 snapPosition, int itemPosition)
        {
            float yPositionPivot = content.localPosition.y + (snapPosition.y - content.localPosition.y);
            yPositionPivot -= m_iItemSize.y / 2;
            yPositionPivot -= m_OffsetBetweenEachItem * itemPosition;
            content.localPosition = new Vector3(content.localPosition.x, yPositionPivot, 0);
        }

        private void SetContentPosition()
        {
            if (m_SnapSettings == null || m_LayoutGroup == null)
                return;

            Vector3 snapPosition = m_SnapSettings.GetSnapPosition().localPosition;
            // Uses the raw sibling index, with inactive siblings counted, to place the first
            // targeted item.
            int itemPosition = m_SnapSettings.GetFirstItemTarget().GetSiblingIndex();

            if (m_SnapSettings.ScrollingIsHorizontal())
                SetContentHorizontally(snapPosition, itemPosition);
            else
                SetContentVertically(snapPosition, itemPosition);
        }

        private void SetContentPosition(int index)
        {
            if (m_SnapSettings == null || m_LayoutGroup == null)
                return;

            Vector3 snapPosition = m_SnapSettings.GetSnapPosition().localPosition;
            int itemPosition = index;

            if (m_SnapSettings.ScrollingIsHorizontal())
                SetContentHorizontally(snapPosition, itemPosition);
            else
                SetContentVertically(snapPosition, itemPosition);
        }

        /// <summary>
        /// Same placement formula as SetContentHorizontally and SetContentVertically, measured from
        /// the initial content position. Callers use only the component on the scroll axis.
        /// </summary>
        private Vector2 GetPositionOfItem(int indexItem)
        {
            float xPositionPivot = m_ContentInitPosition.x + (m_SnapSettings.GetSnapPosition().localPosition.x - m_ContentInitPosition.x);
            xPositionPivot -= m_iItemSize.x / 2;
            xPositionPivot -= m_OffsetBetweenEachItem * indexItem;

            float yPositionPivot = m_ContentInitPosition.y + (m_SnapSettings.GetSnapPosition().localPosition.y - m_ContentInitPosition.y);
            yPositionPivot -= m_iItemSize.y / 2;
            yPositionPivot -= m_OffsetBetweenEachItem * indexItem;

            return new Vector2(xPositionPivot, yPositionPivot);
        }

        private void InitRealContentChildCount()
        {
            m_RealContentChildCount = 0;
            for (int i = 0; i < content.childCount; i++)
                if (content.GetChild(i).gameObject.activeSelf)
                    m_RealContentChildCount++;
        }

        private void InitScript()
        {
            m_SnapSettings = gameObject.GetComponent<SnapScrollViewSettings>();
            m_LayoutGroup = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
            // Unrestricted disables ScrollRect's own elastic or clamped bounds, so ClampedPosition
            // alone limits the content.
            movementType = MovementType.Unrestricted;

            // Récupére la taille d'un item et le calcul de la position à chaque item du scrollRect
            LayoutElement elem = m_SnapSettings.GetItemLayoutElement();
            m_iItemSize = new Vector2(elem.preferredWidth, elem.preferredHeight);

            // Without a layout group the stride keeps its earlier value, 0 at first. Start and
            // OnEnable will also re-run InitScript while m_LayoutGroup is null.
            if (m_LayoutGroup != null)
                m_OffsetBetweenEachItem = m_LayoutGroup.spacing + (m_SnapSettings.ScrollingIsHorizontal() ? elem.preferredWidth : elem.preferredHeight);

            m_IndexItemTargeted = m_SnapSettings.GetFirstItemTarget().GetSiblingIndex();
            // Turns the sibling index into an index among active items.
            ClampIndex(ref m_IndexItemTargeted);
            m_StartDragPosition = Vector2.zero;
            m_EndDragPosition = Vector2.zero;

            m_ContentInitPosition = content.localPosition;

            InitRealContentChildCount();

            // Positions decrease as the index grows, so item 0 gives the largest coordinate and
            // the last active item the smallest.
            m_MinPosition = GetPositionOfItem(0);
            m_MaxPosition = GetPositionOfItem(m_RealContentChildCount - 1);
        }

        private void SetButtonItem()
        {
            // Buttons on inactive objects are left out, so the array index matches the active-item
            // index when each item has exactly one button. UpdateItemSelected relies on that
            // match.
            m_ItemsButtons = content.GetComponentsInChildren<Button>();

            for (int i = 0; i < m_ItemsButtons.Length; i++)
            {
                if(m_ItemsButtons[i].gameObject.activeSelf) {
                    Button button = m_ItemsButtons[i];
                    button.onClick.RemoveAllListeners();
                    // The local copy gives each closure its own button. The click passes the
                    // sibling index, and OnClickSnapTo converts it to an active index.
                    button.onClick.AddListener(() => this.OnClickSnapTo(button.transform.GetSiblingIndex()));
                }
            }
        }

        /// <summary>
        /// Re-reads layout, bounds and buttons after items are added, removed or toggled.
        /// </summary>
        public void UpdateContent()
        {
            InitScript();
            SetButtonItem();
        }

        protected override void Start()
        {
            base.Start();

            // Reset la position du content et les events boutons
            if (m_SnapSettings == null || m_LayoutGroup == null)
            {
                InitScript();
                SetButtonItem();
                SetContentPosition();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Reset la position du content et les events boutons
            if (m_SnapSettings == null || m_LayoutGroup == null)
            {
                InitScript();
                SetButtonItem();
                SetContentPosition();
            }
            else
            {
                // A re-enabled view keeps its target item, cancels any motion in progress and
                // jumps straight to that item.
                int oldIndex = m_IndexItemTargeted;
                m_UpdatePosition = false;
                m_UpdateSnapping = false;
                m_CurrentTime = 0.0f;

                SetContentPosition(oldIndex);
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            // Runs first so that a snap it starts through UpdateItemSelected begins moving in the
            // same frame, and clamping is applied last.
            if (m_UpdatePosition)
                LetScrollRectUpdatePositionBeforeSnapping();

            if (m_UpdateSnapping)
            {
                if (m_SnapSettings.ScrollingIsHorizontal())
                    HorizontalSnapping();
                else
                    VerticalSnapping();
            }

            ClampedPosition();
        }

        private void ClampIndex(ref int index)
        {
            // Subtracts one for each inactive sibling before the index. Sibling 4, with siblings 1
            // and 3 inactive, becomes 2.
            for (int i = index - 1; i >= 0; i--)
                if (!content.GetChild(i).gameObject.activeSelf)
                    index = index - 1;
        }

        private void ClampedPosition()
        {
            if (m_SnapSettings.ScrollingIsHorizontal())
            {
                // m_MinPosition acts as the upper bound and m_MaxPosition as the lower bound,
                // because positions fall as the index rises.
                if (content.localPosition.x > m_MinPosition.x)
                    content.localPosition = new Vector2(m_MinPosition.x, content.localPosition.y);
                else if (content.localPosition.x < m_MaxPosition.x)
                    content.localPosition = new Vector2(m_MaxPosition.x, content.localPosition.y);
            }
            else
            {
                if (content.localPosition.y > m_MinPosition.y)
                    content.localPosition = new Vector2(content.localPosition.x, m_MinPosition.y);
                else if (content.localPosition.y < m_MaxPosition.y)
                    content.localPosition = new Vector2(content.localPosition.x, m_MaxPosition.y);
            }
        }

        private void SetEndDragPositionHorizontal()
        {
            float xPositionPivot = m_ContentInitPosition.x + (m_SnapSettings.GetSnapPosition().localPosition.x - m_ContentInitPosition.x);
            xPositionPivot -= m_iItemSize.x / 2;
            xPositionPivot -= m_OffsetBetweenEachItem * m_IndexItemTargeted;
            m_EndDragPosition = new Vector2(xPositionPivot, content.localPosition.y);
        }

        private void SetEndDragPositionVertical()
        {
            float yPositionPivot = m_ContentInitPosition.y + (m_SnapSettings.GetSnapPosition().localPosition.y - m_ContentInitPosition.y);
            yPositionPivot -= m_iItemSize.y / 2;
            yPositionPivot -= m_OffsetBetweenEachItem * m_IndexItemTargeted;
            m_EndDragPosition = new Vector2(content.localPosition.x, yPositionPivot);
        }

        private void SetIndexItemTargeted(int newIndex)
        {
            m_IndexItemTargeted = newIndex;
            if (m_SnapSettings.ScrollingIsHorizontal())
                SetEndDragPositionHorizontal();
            else
                SetEndDragPositionVertical();

            m_UpdateSnapping = true;
            m_CurrentTime = 0.0f;
        }

        public void OnClickSnapTo(int indexToTarget)
        {
            ClampIndex(ref indexToTarget);
            SetIndexItemTargeted(indexToTarget);
        }

        private void UpdateItemSelected()
        {
            // Distance moved in strides, rounded. Content moved by -1.6 strides rounds to -2, so
            // the index goes up by 2 before clamping to the active range.
            float result = m_SnapSettings.ScrollingIsHorizontal() ? (m_EndDragPosition.x - m_StartDragPosition.x) : (m_EndDragPosition.y - m_StartDragPosition.y);
            result /= m_OffsetBetweenEachItem;

            m_IndexItemTargeted += -Mathf.RoundToInt(result);

            if (m_IndexItemTargeted < 0)
                m_IndexItemTargeted = 0;
            else if (m_IndexItemTargeted >= m_RealContentChildCount)
                m_IndexItemTargeted = m_RealContentChildCount - 1;

            // Selecting goes through the button click, so the listener from SetButtonItem sets the
            // target and starts the snap.
            if (m_IndexItemTargeted < m_ItemsButtons.Length)
                m_ItemsButtons[m_IndexItemTargeted].onClick.Invoke();
        }

        // Cette fonction sert à lâcher après un drag de mooovement
        private void LetScrollRectUpdatePositionBeforeSnapping()
        {
            float deltaTime = Time.deltaTime;

            float speed = 0;
            // Speed comes from this frame's displacement along the scroll axis divided by frame
            // time.
            if (m_SnapSettings.ScrollingIsHorizontal())
                speed = (m_OldPosition.x - content.localPosition.x) / deltaTime;
            else
                speed = (m_OldPosition.y - content.localPosition.y) / deltaTime;

            speed = speed > 0.0f ? speed : -speed;

            m_OldPosition = content.localPosition;

            // Once ScrollRect's inertia has slowed below the limit, free movement ends and the
            // item is chosen from where the content stopped.
            if (speed < m_SnapSettings.GetLimitSpeedBeforeSnap())
            {
                m_UpdatePosition = false;
                m_EndDragPosition = new Vector2(content.localPosition.x, content.localPosition.y);
                UpdateItemSelected();
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            m_StartDragPosition = new Vector2(content.localPosition.x, content.localPosition.y);
            m_UpdatePosition = false;
            m_UpdateSnapping = false;
            m_CurrentTime = 0.0f;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            // Leaves the content to ScrollRect's inertia and starts the speed watch in LateUpdate
            // from the current position.
            m_UpdatePosition = true;
            m_OldPosition = content.localPosition;
        }

        private void InterpolateContentPosition()
        {
            m_CurrentTime += Time.deltaTime;

            // Lerp toward 0 with ratio r gives elapsed time times (1 - r), so 0.5 seconds with r =
            // 0.8 gives 0.1. Vector3.Lerp clamps this to 1, and the second Lerp moves a set
            // fraction of the way each frame.
            float deltatime = Mathf.Lerp(m_CurrentTime, 0, m_SnapSettings.GetTotalTimeRatioLerp());
            Vector3 vec = Vector3.Lerp(content.localPosition, m_EndDragPosition, deltatime);
            content.localPosition = Vector3.Lerp(content.localPosition, vec, m_SnapSettings.GetRatioOfInterpolation());
        }

        private void HorizontalSnapping()
        {
            // Overshooting the target in either direction snaps exactly onto it and ends the snap.
            // Being already equal ends it at once.
            if (content.localPosition.x > m_EndDragPosition.x)
            {
                InterpolateContentPosition();
                if (content.localPosition.x <= m_EndDragPosition.x)
                {
                    content.localPosition = new Vector3(m_EndDragPosition.x, content.localPosition.y);
                    m_UpdateSnapping = false;
                }
            }
            else if (content.localPosition.x < m_EndDragPosition.x)
            {
                InterpolateContentPosition();
                if (content.localPosition.x >= m_EndDragPosition.x)
                {
                    content.localPosition = new Vector3(m_EndDragPosition.x, content.localPosition.y);
                    m_UpdateSnapping = false;
                }
            }
            else
            {
                m_UpdateSnapping = false;
            }
        }

        private void VerticalSnapping()
        {
            if (content.localPosition.y > m_EndDragPosition.y)
            {
                InterpolateContentPosition();
                if (content.localPosition.y <= m_EndDragPosition.y)
                {
                    content.localPosition = new Vector3(content.localPosition.x, m_EndDragPosition.y);
                    m_UpdateSnapping = false;
                }
            }
            else if (content.localPosition.y < m_EndDragPosition.y)
            {
                InterpolateContentPosition();
                if (content.localPosition.y >= m_EndDragPosition.y)
                {
                    content.localPosition = new Vector3(content.localPosition.x, m_EndDragPosition.y);
                    m_UpdateSnapping = false;
                }
            }
            else
            {
                m_UpdateSnapping = false;
            }
        }

        public GameObject GetCurrentElementSnap()
        {
            // Returns null before buttons are gathered or when the target index has no matching
            // button.
            if (m_ItemsButtons == null || m_IndexItemTargeted >= m_ItemsButtons.Length)
                return null;
            return m_ItemsButtons[m_IndexItemTargeted].gameObject;
        }
    }
}
