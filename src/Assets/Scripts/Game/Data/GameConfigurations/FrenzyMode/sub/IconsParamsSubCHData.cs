/*
 * Holds serializable settings for one frenzy icon; m_IconID selects its weights when the handler
 * builds.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    [Serializable]
    public class IconsParamsSubCHData
    {
        public string m_IconAssetID;
        public int m_IconID;
        public string m_IconCollectText;
        public float m_MinIncomeFactor;
        public float m_MaxIncomeFactor;
        public float m_MinIconLifespan;
        public float m_MaxIconLifespan;
        /// <summary>
        /// Only 1 counts as a linked sub config; any other value reads as false.
        /// </summary>
        public int m_HasSubConfigLinked;
    }
}
