/*
 * A child of a SnapScrollRect that forwards its button clicks to the nearest SnapScrollRect at or
 * above it, passing its own RectTransform. It also mirrors the selection state it is given into
 * the Animator's Selected bool.
 */
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Addons.Scripts.Components
{
    public class SnapScrollElement : MonoBehaviour
    {
        [AnimatorNecessities("Selected", AnimatorControllerParameterType.Bool)]
        public Animator m_Animator;
        public Button m_Button;
        private bool m_SelectedState;
        private void Awake()
        {
            if (m_Button)
            {
                m_Button.onClick.AddListener(Clicked);
            }
        }
        public void OnSnapSelectionChanged(bool state)
        {
            m_SelectedState = state;

            if (m_Animator)
            {
                m_Animator.SetBool("Selected", state);
            }
        }

        private void OnEnable()
        {
            // Reapplies the stored state, so a selection change received while this object was
            // inactive shows once it is enabled.
            if (m_Animator)
            {
                m_Animator.SetBool("Selected", m_SelectedState);
            }
        }

        private void Clicked()
        {
            SnapScrollRect ancestor = GetComponentInParent<SnapScrollRect>();

            if (ancestor)
            {
                ancestor.OnChildGetClicked(GetComponent<RectTransform>());
            }
        }
    }
}
