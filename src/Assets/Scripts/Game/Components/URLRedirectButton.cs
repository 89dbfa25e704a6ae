/*
 * On click, opens the URL obtained by translating m_URLKey through localization, so each language
 * can point to its own address.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.LorriTra.Core.Scripts.Localization;

namespace Assets.Scripts.Game.Components
{
    public class URLRedirectButton : MonoBehaviour
    {
        [SerializeField] private Button m_Button = null;

        [SerializeField] private string m_URLKey = null;

        private void Awake()
        {
            // Without an assigned Button, no listener is added.
            m_Button?.onClick.AddListener(RedirectToURL);
        }

        private void RedirectToURL()
        {
            Application.OpenURL(LocalizationCH.GetTranslation(m_URLKey));
        }
    }
}
