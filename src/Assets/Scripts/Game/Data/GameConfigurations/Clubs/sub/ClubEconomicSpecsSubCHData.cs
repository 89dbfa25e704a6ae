/*
 * Holds the serializable economic numbers for one club, read through ClubEconomicSpecsSubCH.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    [Serializable]
    public class ClubEconomicSpecsSubCHData
    {
        public int m_ClubNumber;
        public int m_MaxSkillLvl;
        public double m_BaseCost;
        public double m_BaseCostFactor;
        public double m_BaseIncomeRate;
        public double m_CollectDelayFactor;
        public double m_BasePlayerRecruitementCost;
        public double m_AFKIncomeRateFactor;
        public double m_BaseRatingValue;
        /// <summary>
        /// This field and m_PlayerCostFactor are stored as increments; the handler adds 1, so 0.1
        /// reads as a 1.1 multiplier.
        /// </summary>
        public double m_BaseRatingIncreaseValue;
        public int m_UCNeeded;
        public double m_PlayerCostFactor;
        public float m_ChancesToGetXP;
        public float m_XPFromCollectFactor;
    }
}
