/*
 * Builds a vertical list of rows: for each SubTooltipLineAppearance it instantiates the prefab
 * named by its AssetID under this object, registers it as a child view and passes it the line's
 * appearance.
 */
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public class SubTooltipLayoutView : SubTooltipView<SubTooltipLayoutAppearance>
    {
        private VerticalLayoutGroup m_VerticalLayoutGroup;

        protected override void Initialize()
        {
            m_VerticalLayoutGroup = gameObject.GetComponent<VerticalLayoutGroup>();

            // Lines is never null, because the appearance constructor substitutes an empty list.
            foreach (SubTooltipLineAppearance lineAppearance in m_Appearance.Lines)
            {
                var subView =
                    Instantiate(AssetBank.GetAsset<GameObject>(lineAppearance.AssetID),
                        gameObject.transform).GetComponent<SubTooltipView>();
                AddSubView(subView);
                subView.SetAppearance(lineAppearance);
            }
        }
    }
}
