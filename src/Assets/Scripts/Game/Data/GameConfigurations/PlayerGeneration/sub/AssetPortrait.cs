/*
 * A serializable weighted portrait entry holds asset IDs, colors and an integer weight. Copies of
 * the struct share both lists.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    [Serializable]
    public struct AssetPortrait
    {
        public List<string> m_AssetID;
        public List<string> m_Colors;
        public int m_Weight;
    }
}
