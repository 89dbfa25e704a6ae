/*
 * Renders a text tooltip block with an optional title, icon and body. Each part is filled from the
 * appearance when supplied and deactivated otherwise.
 */
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ExtensionsMethods = Assets.LorriTra.Core.Scripts.Utils.ExtensionsMethods;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public class SubTooltipTextView : SubTooltipView<SubTooltipTextAppearance>
    {
        private RectTransform m_SubTooltipRectTransform;

        [SerializeField] private TextMeshProUGUI m_TitleText;
        [SerializeField] private Image m_Image;
        [SerializeField] private TextMeshProUGUI m_ContentText;

        /// <summary>
        /// Parts are only deactivated here, never reactivated, so a later SetAppearance call with a
        /// title, icon or content does not show a part hidden by an earlier one.
        /// </summary>
        protected override void Initialize()
        {
            m_SubTooltipRectTransform = gameObject.GetComponent<RectTransform>();

            if (m_Appearance.Title != null)
            {
                m_TitleText.text = m_Appearance.Title.m_LocalizationKey.Translate(m_Appearance.Title.m_Parameters);
            }
            else
            {
                m_TitleText.gameObject.SetActive(false);
            }
            // The icon is treated as absent when its asset ID is null or empty, in which case the
            // image is deactivated.
            if (!string.IsNullOrEmpty(m_Appearance.IconAssetID))
            {
                m_Image.sprite = AssetBank.GetAsset<Sprite>(m_Appearance.IconAssetID, false);
            }
            else
            {
                m_Image.gameObject.SetActive(false);
            }

            if (m_Appearance.Content != null)
            {
                m_ContentText.text = m_Appearance.Content.m_LocalizationKey.Translate(m_Appearance.Content.m_Parameters);
            }
            else
            {
                m_ContentText.gameObject.SetActive(false);
            }
        }
    }
}
