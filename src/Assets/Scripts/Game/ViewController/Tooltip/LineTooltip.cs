/*
 * Builds tooltip lines from appearance data. SubTooltipView is the non-generic base, so a parent
 * can call SetAppearance without knowing the concrete type. The generic base stores the appearance
 * cast to its own type and then calls Initialize. The line view fills or hides each optional part
 * and instantiates one sub view per bonus. Each bonus sub view is registered as a child and
 * receives that bonus as its appearance, so tooltips can nest.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ExtensionsMethods = Assets.LorriTra.Core.Scripts.Utils.ExtensionsMethods;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public abstract class SubTooltipView : SubView
    {
        public abstract void SetAppearance(SubTooltipAppearance appearance);
    }

    public abstract class SubTooltipView<TAppearance> : SubTooltipView where TAppearance : SubTooltipAppearance
    {
        protected TAppearance m_Appearance;

        public override void SetAppearance(SubTooltipAppearance appearance)
        {
            // The cast uses as, so an appearance of another type leaves m_Appearance null before
            // Initialize runs.
            m_Appearance = appearance as TAppearance;
            Initialize();
        }

        /// <summary>
        /// This is a hook for subclasses. It runs after m_Appearance has been stored.
        /// </summary>
        protected virtual void Initialize()
        {

        }
    }

    public class SubTooltipLineView : SubTooltipView<SubTooltipLineAppearance>
    {
        private RectTransform m_TooltipLineRectTransform;

        [SerializeField] private GameObject m_MainTitleContent;
        [SerializeField] private TextMeshProUGUI m_MainTitleText;
        [SerializeField] private Image m_Image;
        [SerializeField] private TextMeshProUGUI m_SubTitleText;
        [SerializeField] private TextMeshProUGUI m_FigureSubTitleText;
        [SerializeField] private VerticalLayoutGroup m_BonusVerticalLayoutGroup;


        /// <summary>
        /// Each optional part follows the same rule: it is filled when its data is present and
        /// deactivated when it is null or empty.
        /// </summary>
        protected override void Initialize()
        {
            m_TooltipLineRectTransform = gameObject.GetComponent<RectTransform>();

            if (m_Appearance.MainTitle != null)
            {
                m_MainTitleText.text = m_Appearance.MainTitle.m_LocalizationKey.Translate(m_Appearance.MainTitle.m_Parameters);
            }
            else
            {
                m_MainTitleContent.gameObject.SetActive(false);
            }
            if (!string.IsNullOrEmpty(m_Appearance.ImageAssetID))
            {
                m_Image.sprite = AssetBank.GetAsset<Sprite>(m_Appearance.ImageAssetID, false);
            }
            else
            {
                m_Image.gameObject.SetActive(false);
            }
            if (m_Appearance.SubTitle != null)
            {
                m_SubTitleText.text = m_Appearance.SubTitle.m_LocalizationKey.Translate(m_Appearance.SubTitle.m_Parameters);
            }
            else
            {
                m_SubTitleText.gameObject.SetActive(false);
            }
            if (m_Appearance.SubTitleFigure != null)
            {
                m_FigureSubTitleText.text = m_Appearance.SubTitleFigure.m_LocalizationKey.Translate(m_Appearance.SubTitleFigure.m_Parameters);
            }
            else
            {
                m_FigureSubTitleText.gameObject.SetActive(false);
            }

            // A null or empty bonus list hides the layout group and ends setup, since the bonus
            // loop is the last step.
            if (m_Appearance.Bonus == null || m_Appearance.Bonus.Count == 0)
            {
                m_BonusVerticalLayoutGroup.gameObject.SetActive(false);
                return;
            }

            foreach (var bonus in m_Appearance.Bonus)
            {
                // The prefab is resolved from each bonus's AssetID, so bonuses can be any
                // SubTooltipView subtype, including another line view.
                var view = Object.Instantiate(AssetBank.GetAsset<GameObject>(bonus.AssetID, false), m_BonusVerticalLayoutGroup.gameObject.transform).GetComponent<SubTooltipView>();
                // The view is registered as a sub view before its appearance is applied.
                AddSubView(view);
                view.SetAppearance(bonus);
            }
        }
    }
}
