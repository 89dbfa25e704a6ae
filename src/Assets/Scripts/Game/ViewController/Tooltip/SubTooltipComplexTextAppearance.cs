using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    [Serializable]
    public class SubTooltipComplexTextAppearance : SubTooltipAppearance
    {
        public LocalizedField HeaderTitle { get; }
        public LocalizedField HeaderFigure { get; }
        public List<SubTooltipTextAppearance> Bonus { get; }         //The row of the tooltip in which there are bonus, e.g. : "Click me => Get x bonus" 
        public LocalizedField FooterTitle { get; }         //The row of the tooltip in which we will display specific information, e.g. Population * Multiplier, so it goes + 3.14 / sec
        public LocalizedField FooterFigure { get; }

        /// <summary>
        /// Any field may be null. The view hides the matching text, and a null or empty bonus list
        /// hides the whole bonus group.
        /// </summary>
        public SubTooltipComplexTextAppearance(LocalizedField headerTitle, LocalizedField headerFigure, List<SubTooltipTextAppearance> bonus, LocalizedField footerTitle, LocalizedField footerFigure)
        {
            // Prefab key used by MainTooltipView when it instantiates this entry.
            this.AssetID = "ComplexText";
            this.HeaderTitle = headerTitle;
            this.HeaderFigure = headerFigure;
            this.Bonus = bonus;
            this.FooterTitle = footerTitle;
            this.FooterFigure = footerFigure;
        }
    }
}
