using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    /// <summary>
    /// Class handler for all economic specs for clubs
    /// </summary>
    public class ClubEconomicSpecsSubCH : ModelSubCH<ClubEconomicSpecsSubCHData, ClubEconomicCH>
    {
        /// <summary>
        /// Club number
        /// </summary>
        public int ClubNumber => Data.m_ClubNumber;
        /// <summary>
        /// Maximum skill level
        /// </summary>
        public int MaxSkillLvl => Data.m_MaxSkillLvl;
        /// <summary>
        /// Base cost of club
        /// </summary>
        public double BaseCost => Data.m_BaseCost;
        /// <summary>
        /// Base cost factor for updates
        /// </summary>
        public double BaseCostFactor => Data.m_BaseCostFactor;
        /// <summary>
        /// Base income rate
        /// </summary>
        public double BaseIncomeRate => Data.m_BaseIncomeRate;
        /// <summary>
        /// Income rate on AFK mode
        /// </summary>
        public double CollectDelayFactor => Data.m_CollectDelayFactor;
        /// <summary>
        /// Base recruitment cost of player
        /// </summary>
        public double BasePlayerRecruitementCost => Data.m_BasePlayerRecruitementCost;
        /// <summary>
        /// AFK income rate factor
        /// </summary>
        public double AFKIncomeRateFactor => Data.m_AFKIncomeRateFactor;
        /// <summary>
        /// Base rating value
        /// </summary>
        public double BaseRatingValue => Data.m_BaseRatingValue;
        /// <summary>
        /// Base rating increase when rating update
        /// </summary>
        public double BaseRatingIncreaseValue => 1 + Data.m_BaseRatingIncreaseValue;
        /// <summary>
        /// Base UC value to unlock next club
        /// </summary>
        public int UCNeeded => Data.m_UCNeeded;
        /// <summary>
        /// Increase of recruitment cost
        /// </summary>
        public double PlayerCostFactor => 1 + Data.m_PlayerCostFactor;

        /// <summary>
        /// Returned as stored, with no 1 added. BaseRatingIncreaseValue and PlayerCostFactor add 1,
        /// turning a stored 0.15 into a 1.15 multiplier.
        /// </summary>
        public float ChancesToGetXp => Data.m_ChancesToGetXP;

        /// <summary>
        /// Kept as float like ChancesToGetXp, while the other economic values are double.
        /// </summary>
        public float XPFromCollectFactor => Data.m_XPFromCollectFactor;


        public ClubEconomicSpecsSubCH(ClubEconomicSpecsSubCHData data, DataContext context, ClubEconomicCH mainHandler) : base(data, context, mainHandler)
        {

        }
    }
}
