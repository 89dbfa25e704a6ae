/*
 * Serialized settings behind EconomicGlobalCH, which exposes each value as a property and wraps
 * the two lists in sub-handlers. The initial values 11, 1 and 6 are what a new instance starts
 * with.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals
{
    using System;
    using System.Collections.Generic;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using Sub;

	[Serializable]
    public class EconomicGlobalCHData : GameConfigurationData
    {
        /// <summary>
        /// Curve points read by GetAFKFactor, in ascending m_AFKDuration order.
        /// </summary>
        public List<AFKInfosSubCHData> m_AFKFactors;
        /// <summary>
        /// The position in this list is the level number.
        /// </summary>
        public List<UserLevellingSubCHData> m_UserLevelling;
        public int m_AFKTriggerThreshold;
        public int m_AFKStartDuration;
        public int m_PlayerAtStart = 11;
        public int m_ClubAtStart = 1;
        public int m_PlayersPerMarketRank = 6;
        public float m_BaseChancesToGetXP;
        public float m_BaseXPFromCollect;
        public float m_NbIncomeGenerationsWeightingFactor;
        public float m_BaseXPFromPlayerLevelUp;
    }
}
