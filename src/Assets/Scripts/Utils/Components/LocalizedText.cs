/*
 * Shows the localized form of m_Key in the TextMeshPro component on the same object and keeps it
 * current. It translates once in Awake and again on each LocalizationCH.OnLanguageChanged event
 * until OnDestroy unsubscribes it.
 */
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Utils;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Utils.Components
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizedText : MonoBehaviour
    {
        [HideInInspector]
        public TMPro.TextMeshProUGUI text;
        public string m_Key = "";

        void Awake()
        {
            text = GetComponent<TextMeshProUGUI>();

            // The handler is unsubscribed in OnDestroy, so the static event does not keep calling
            // a destroyed component.
            LocalizationCH.OnLanguageChanged += ApplyTranslation;
            ApplyTranslation();
        }

        private void ApplyTranslation() {
            // An empty key leaves the text as authored in the scene.
            if (string.IsNullOrEmpty(m_Key))
                return;
            if (text) {
                text.text = m_Key.Translate();
            }
            else {
                // When the reference is missing, it is only fetched here, so the text is first set
                // on the next call.
                text = GetComponent<TextMeshProUGUI>();
            }
        }

        private void OnDestroy()
        {
            LocalizationCH.OnLanguageChanged -= ApplyTranslation;
        }
    }
}
