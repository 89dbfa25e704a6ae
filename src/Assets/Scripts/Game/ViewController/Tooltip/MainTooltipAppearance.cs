using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.ViewController.Tooltip
{
    //Appearance Context of the tooltip
    [System.Serializable]
    public class MainTooltipAppearance
    {
        /// <summary>
        /// Key passed to AssetBank to instantiate the tooltip prefab.
        /// </summary>
        [HideInInspector]
        public string m_MainTooltipAssetID = "Main";     
        public TooltipPositions m_Position;                     //Where the tooltip should be spawned (around, relative to the launcher it was lauched by)
        public int m_Width;                             //The width in pixels from which will adapt the tooltip. Height will be generated
        /// <summary>
        /// TooltipLauncher clears this list before each opening, so entries must be added again by
        /// OnTooltipPreOpened subscribers.
        /// </summary>
        public List<SubTooltipAppearance> m_Content = new List<SubTooltipAppearance>();
    }
}
