/*
 * A Button-based on/off switch that keeps its own boolean, flips it on each click and mirrors it
 * into the Animator's "IsOn" bool. Awake wires the click handler and pushes the initial state, and
 * OnDestroy unhooks it. ExecuteInEditMode makes it run in the editor too.
 */
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Button))]
    public class CustomToggle : MonoBehaviour
    {
        private Button m_Button;
        [SerializeField]
        [AnimatorNecessities("IsOn", AnimatorControllerParameterType.Bool)]
        private Animator m_Animator;

        bool m_IsOn;
        public bool IsOn
        {
            get => m_IsOn; 
            set
            {
                // The callback fires only on a real change, and before the field is updated, so a
                // handler that reads IsOn still sees the old value.
                if (m_IsOn != value)
                {
                    OnValueChanged?.Invoke(value);
                }
                m_IsOn = value;
                // Runs even when the value is unchanged, re-syncing the Animator on every
                // assignment.
                RefreshState();
            }
        }

        public Action<bool> OnValueChanged;

        private void Awake()
        {
            m_Button = GetComponent<Button>();
            m_Button.onClick.AddListener(OnButtonClick);


            // Pushes the default false state so the Animator matches the field from the start.
            RefreshState();
        }

        private void OnButtonClick()
        {
            IsOn = !IsOn;
        }

        private void RefreshState()
        {
            m_Animator.SetBool("IsOn", IsOn);
        }
        private void OnDestroy()
        {
            m_Button.onClick.RemoveListener(OnButtonClick);
        }
    }
}
