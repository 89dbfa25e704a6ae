/*
 * Fills a tooltip block that has a header, a bonus list and a footer. Each of the four text fields
 * is hidden when its LocalizedField is null; otherwise it gets its translated key with parameters.
 * The bonus list is hidden when it is null or empty; otherwise each bonus is instantiated under
 * the vertical layout group as a child view.
 */
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public class SubTooltipComplexTextView : SubTooltipView<SubTooltipComplexTextAppearance>
    {
        private RectTransform m_TooltipComplexTextRectTransform;

        [SerializeField] private TextMeshProUGUI m_HeaderTitleText;
        [SerializeField] private TextMeshProUGUI m_HeaderFigureText;
        
        /// <summary>
        /// Parent of the generated bonus rows; hidden as a whole when there are no bonuses.
        /// </summary>
        [SerializeField] private VerticalLayoutGroup m_BonusVerticalLayoutGroup;
        
        [SerializeField] private TextMeshProUGUI m_FooterTitleText;
        [SerializeField] private TextMeshProUGUI m_FooterFigureText;

        protected override void Initialize()
        {
            m_TooltipComplexTextRectTransform = gameObject.GetComponent<RectTransform>();

            //Handling the header of the tooltip (usually, currency the player will earn with that upgrade and its income)
            if (m_Appearance.HeaderTitle == null)
                m_HeaderTitleText.gameObject.SetActive(false);
            else
                m_HeaderTitleText.text = m_Appearance.HeaderTitle.m_LocalizationKey.Translate(m_Appearance.HeaderTitle.m_Parameters);
            if (m_Appearance.HeaderFigure == null)
                m_HeaderFigureText.gameObject.SetActive(false);
            else
                m_HeaderFigureText.text = m_Appearance.HeaderFigure.m_LocalizationKey.Translate(m_Appearance.HeaderFigure.m_Parameters);
            
            //Handling the Bonus section of the tooltip (If there is 0 bonus, we hide, otherwise, we generate it)
            if (m_Appearance.Bonus == null || m_Appearance.Bonus.Count == 0)
                m_BonusVerticalLayoutGroup.gameObject.SetActive(false);
            else
            {
                // Each bonus prefab is looked up by its AssetID, which every
                // SubTooltipTextAppearance constructor sets to "Text", and the prefab must carry a
                // SubTooltipView component.
                foreach (SubTooltipTextAppearance bonusAppearance in m_Appearance.Bonus)
                {
                    var bonus =Instantiate(
                        AssetBank.GetAsset<GameObject>(bonusAppearance.AssetID),
                        m_BonusVerticalLayoutGroup.gameObject.transform);
                    
                    var bonusHandler = bonus.GetComponent<SubTooltipView>();
                    // The bonus is registered with AddSubView before SetAppearance, the same order
                    // used in MainTooltipView and SubTooltipLayoutView.
                    AddSubView(bonusHandler);
                    bonusHandler.SetAppearance(bonusAppearance);
                }
            }

            //Handling the Footer Section (If parameters are null, we hide fields, otherwise, we set the values).
            if (m_Appearance.FooterTitle == null)
                m_FooterTitleText.gameObject.SetActive(false);
            else
                m_FooterTitleText.text = m_Appearance.FooterTitle.m_LocalizationKey.Translate(m_Appearance.FooterTitle.m_Parameters);

            // Title and figure are checked separately, so a footer may show only one of the two.
            if (m_Appearance.FooterFigure == null)
                m_FooterFigureText.gameObject.SetActive(false);
            else
                m_FooterFigureText.text = m_Appearance.FooterFigure.m_LocalizationKey.Translate(m_Appearance.FooterFigure.m_Parameters);
        }
    }
}
