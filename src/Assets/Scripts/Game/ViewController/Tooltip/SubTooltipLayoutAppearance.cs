using System.Collections.Generic;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    [System.Serializable]
    public class SubTooltipLayoutAppearance : SubTooltipAppearance
    {
        /// <summary>
        /// Never null: the constructor replaces null with an empty list.
        /// </summary>
        public List<SubTooltipLineAppearance> Lines { get; }          //A list of rows in which there is some bonus and icon
        
        public SubTooltipLayoutAppearance(List<SubTooltipLineAppearance> lines)
        {
            this.AssetID = "Layout";
            
            // An empty list yields a layout with no rows instead of failing in the view's loop.
            if (lines == null)
                this.Lines = new List<SubTooltipLineAppearance>();
            else
                this.Lines = lines;
        }
    }
}
