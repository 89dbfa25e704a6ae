/*
 * Turns a snap scroll list into a drop-down. Clicking m_BtnOpen opens it: the mask is swapped for
 * a live ScrollRect, and m_CanvasGM gets its own top-layer Canvas. A coroutine then waits for a
 * click, reports the snapped index through OnChooseElement and closes the list, while Update
 * records where each press starts so that a click can be told apart from a drag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.Components
{
    public class DropDownButton : SnapScrollRect
    {
        [Space(15)][Header("Drop Down Settings")] public Button m_BtnOpen;
        public Mask m_Mask;
        public ScrollRect m_ScrollRect;
        public GameObject m_CanvasGM;

        public float m_DistClickAcceptance = 20f;
        private Vector3 m_StartClickPos;

        private bool m_Selected = false;

        private bool Selected
        {
            get
            {
                return m_Selected;
            }
            set
            {
                // While the list is open, the mask is off, scrolling is on, and the open button is
                // hidden and disabled, so OnClick cannot run again and add a second Canvas.
                m_Mask.enabled = !value;
                m_ScrollRect.enabled = value;
                m_BtnOpen.image.enabled = !value;
                m_BtnOpen.enabled = !value;

                if (value)
                {
                    Canvas canvas = m_CanvasGM.AddComponent<Canvas>();
                    m_CanvasGM.AddComponent<GraphicRaycaster>();
                    canvas.overrideSorting = true;
                    canvas.sortingLayerName = GenericGlobals.TopLayer;

                    StartCoroutine(WaitForClick());
                }
                else
                {
                    Destroy(m_CanvasGM.GetComponent<GraphicRaycaster>());
                    Destroy(m_CanvasGM.GetComponent<Canvas>());
                }

                m_Selected = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Selected = false;
            m_BtnOpen.onClick.AddListener(OnClick);
            OnChooseElement += (i) => { Selected = false; };
        }

        private void OnClick()
        {
            Selected = true;
        }

        private IEnumerator WaitForClick()
        {
            // Skips the frame of the opening click so its release is not taken as a choice.
            yield return null;
            yield return new WaitUntil(() => Input.GetMouseButtonUp(0) && (m_StartClickPos - Input.mousePosition).magnitude < m_DistClickAcceptance);

            OnChooseElement?.Invoke(SelectedIndex);
            Selected = false;
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_StartClickPos = Input.mousePosition;
            }
        }
    }
}
