/*
 * Holds serializable weights per icon generation config; the handler sums them once when it
 * builds.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    [Serializable]
    public class IconsWeightSubCHData
    {
        public int m_IconGenerationConfigID;
        public float[] m_IconsWeight;
    }
}
