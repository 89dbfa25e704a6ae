/*
 * Wraps one set of position factors: the player type and skill slot it applies to, and four double
 * multipliers read straight from Data.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Team.sub
{
    [Serializable]
    public class PositionsFactorsSubCHData
    {
        public int m_PlayerType;
        public int m_SkillSlotID;
        public double m_UpgradeCostFactor;
        public double m_IncomeGeneratedFactor;
        public double m_FootBallSkillRatingBaseFactor;
        public double m_FootBallSkillRatingIncreaseFactor;
    }
    
    /// <summary>
    /// TeamEconomicCH fetches these by list index in GetPositionFactorsByID, not by PlayerType or
    /// SkillSlotID, so the list order in the data decides which entry a given number returns.
    /// </summary>
    public class PositionsFactorsSubCH : ModelSubCH<PositionsFactorsSubCHData, TeamEconomicCH>
    {
        public int PlayerType                          => Data.m_PlayerType;
        public int SkillSlotID                         => Data.m_SkillSlotID;
        public double UpgradeCostFactor                 => Data.m_UpgradeCostFactor;
        public double IncomeGeneratedFactor             => Data.m_IncomeGeneratedFactor;
        public double FootBallSkillRatingBaseFactor     => Data.m_FootBallSkillRatingBaseFactor;
        public double FootBallSkillRatingIncreaseFactor => Data.m_FootBallSkillRatingIncreaseFactor;

        public PositionsFactorsSubCH(PositionsFactorsSubCHData data, DataContext context, TeamEconomicCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }
}
