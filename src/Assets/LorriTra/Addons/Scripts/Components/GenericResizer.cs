/*
 * Base for components that redo their layout when a reference size changes. Resize, which is empty
 * here, runs on enable, on each ILayoutController pass and whenever Update sees GetRefSize differ
 * from the stored value. Subclasses override Resize, and they may override GetRefSize to watch
 * something other than the screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.Components
{
    [ExecuteInEditMode()]
    [RequireComponent(typeof(RectTransform))]
    public abstract class GenericResizer : MonoBehaviour, ILayoutController
    {
        protected RectTransform RectT { get; private set; }
        private Vector2 m_OldScreenSize;

        protected virtual void Awake()
        {
            m_OldScreenSize = new Vector2(Screen.width, Screen.height);
            RectT = GetComponent<RectTransform>();
        }

        protected virtual void OnEnable()
        {
            Resize();
        }

        public virtual void SetLayoutHorizontal()
        {
            Resize();
        }

        public virtual void SetLayoutVertical()
        {
            Resize();
        }

        public virtual void Resize()
        {

        }

        private void Update()
        {
            Vector2 refSize = GetRefSize();

            // The new size is stored before Resize is called, so each change triggers one call.
            if (m_OldScreenSize != refSize)
            {
                m_OldScreenSize = refSize;
                Resize();
            }
        }

        public virtual Vector2 GetRefSize()
        {
            return new Vector2(Screen.width, Screen.height);
        }
    }
}
