/*
 * Describes one tooltip row with an optional icon, titles and bonus list, always with AssetID
 * "Line". Every constructor leaves Bonus as a non-null list, using an empty one when the input is
 * null or not taken. ImageAssetID and MainTitle stay null whenever a constructor does not take
 * them.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    [System.Serializable]
    public class SubTooltipLineAppearance : SubTooltipAppearance
    {
        public string ImageAssetID { get; }                         //Icon of the bonus
        public LocalizedField MainTitle { get; }
        public LocalizedField SubTitle { get; }
        public LocalizedField SubTitleFigure { get; }
        /// <summary>
        /// Never null after construction, so views can iterate it without a check.
        /// </summary>
        public List<SubTooltipTextAppearance> Bonus { get; }        //Its bonus

        /// <summary>
        /// Only this overload sets both ImageAssetID and MainTitle.
        /// </summary>
        public SubTooltipLineAppearance(string imageAssetID, LocalizedField mainTitle, LocalizedField subTitle, LocalizedField subTitleFigure,
            List<SubTooltipTextAppearance> bonus)
        {
            this.AssetID = "Line";
            this.ImageAssetID = imageAssetID;
            this.MainTitle = mainTitle;
            this.SubTitle = subTitle;    
            this.SubTitleFigure = subTitleFigure;
            
            // A null bonus becomes an empty list, so a row given no bonus is built the same way as
            // one given an empty list.
            if (bonus == null)
                this.Bonus = new List<SubTooltipTextAppearance>();
            else
                this.Bonus = bonus;
        }
        
        /// <summary>
        /// Same parameter count as the (mainTitle, subTitle, subTitleFigure, bonus) overload,
        /// differing only in the first parameter type, string here versus LocalizedField there, so
        /// a bare null first argument matches both and needs a cast.
        /// </summary>
        public SubTooltipLineAppearance(string imageAssetID, LocalizedField subTitle, LocalizedField subTitleFigure,
            List<SubTooltipTextAppearance> bonus)
        {
            this.AssetID = "Line";
            this.ImageAssetID = imageAssetID;
            this.SubTitle = subTitle;    
            this.SubTitleFigure = subTitleFigure;
            
            if (bonus == null)
                this.Bonus = new List<SubTooltipTextAppearance>();
            else
                this.Bonus = bonus;
        }
        
        /// <summary>
        /// Leaves ImageAssetID null.
        /// </summary>
        public SubTooltipLineAppearance(LocalizedField mainTitle, LocalizedField subTitle, LocalizedField subTitleFigure,
            List<SubTooltipTextAppearance> bonus)
        {
            this.AssetID = "Line";
            this.MainTitle = mainTitle;
            this.SubTitle = subTitle;    
            this.SubTitleFigure = subTitleFigure;
            
            if (bonus == null)
                this.Bonus = new List<SubTooltipTextAppearance>();
            else
                this.Bonus = bonus;
        }
        
        //Contrust without Bonus
        public SubTooltipLineAppearance(string imageAssetID, LocalizedField subTitle, LocalizedField subTitleFigure)
        {
            this.AssetID = "Line";
            this.ImageAssetID = imageAssetID;
            this.SubTitle = subTitle;    
            this.SubTitleFigure = subTitleFigure;
            this.Bonus = new List<SubTooltipTextAppearance>();
        }
        
        /// <summary>
        /// Sets neither ImageAssetID nor MainTitle, which stay null.
        /// </summary>
        public SubTooltipLineAppearance(LocalizedField subTitle, LocalizedField subTitleFigure, List<SubTooltipTextAppearance> bonus)
        {
            this.AssetID = "Line";
            this.SubTitle = subTitle;    
            this.SubTitleFigure = subTitleFigure;
            
            if (bonus == null)
                this.Bonus = new List<SubTooltipTextAppearance>();
            else
                this.Bonus = bonus;
        }
        
        //Contrust without Bonus
        public SubTooltipLineAppearance(LocalizedField subTitle, LocalizedField subTitleFigure)
        {
            this.AssetID = "Line";
            this.SubTitle = subTitle;    
            this.SubTitleFigure = subTitleFigure; 
            this.Bonus = new List<SubTooltipTextAppearance>();
        }
    }
}
