/*
 * Drives one language choice button: the setters push a flag sprite, a name and the selected state
 * into its child UI, and clicks are relayed to OnButtonClicked.
 */
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    public class LanguageSelectionButton : MonoBehaviour
    {
        [SerializeField] Button m_Button = null;
        [SerializeField] Image m_CountryFlag = null;
        [SerializeField] TextMeshProUGUI m_LanguageName = null;
        [SerializeField, AnimatorNecessities("IsSelected", AnimatorControllerParameterType.Bool)] Animator m_Animator = null;

        /// <summary>
        /// The setters skip unassigned references, so a button without a flag or label still works.
        /// </summary>
        public Sprite Flag { set { if (m_CountryFlag) m_CountryFlag.sprite = value; } }
        public string LanguageName { set { if (m_LanguageName) m_LanguageName.text = value; } }
        public bool IsSelected { set => m_Animator?.SetBool("IsSelected", value); }

        public Action OnButtonClicked = null;

        /// <summary>
        /// The listener is added in Awake and removed in OnDestroy, so a destroyed button leaves
        /// nothing registered on the Button.
        /// </summary>
        void Awake() => m_Button?.onClick.AddListener(OnClick);

        void OnClick() => OnButtonClicked?.Invoke();

        void OnDestroy() => m_Button?.onClick.RemoveListener(OnClick);
    }
}
