/*
 * Holds a serializable icon entry with one weight per position, plus an asset ID and a text key.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    [Serializable]
    public class IconsWeightPerPositionSubCHData
    {
        public string m_IconAssetID;
        public string m_IconCollectText;
        public float[] m_PositionsWeight;
    }
}
