/*
 * Defines per-entry player configuration read through PlayerEconomicCH: economic values keyed by
 * rank, leveling thresholds and boosts, rank appearance IDs, and the numbers behind skill upgrade
 * suggestions. Each sub-handler pairs a serializable data class with read-only properties. Most of
 * these properties return the stored field directly, while a few turn a stored increment or
 * reduction into a multiplier. LevelUpBonuses is a plain holder for boost amounts.
 */
using System;

using UnityEngine;

using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.Scripts.Game.Data.GameConfigurations.Players.sub
{
    #region Player Economic
    public class PlayerEconomicSubCH : ModelSubCH<PlayerEconomicSubCHData, PlayerEconomicCH>
    {
        public PlayerEconomicSubCH(PlayerEconomicSubCHData data, DataContext context, PlayerEconomicCH mainHandler) : base(data, context, mainHandler)
        {
        }

        #region Attribute
        /// <summary>
        /// These properties mirror the fields one to one, except RatingIncreaseValue.
        /// </summary>
        public int Rank => Data.m_Rank;
        public float MaxSkillLvlFactor => Data.m_MaxSkillLvlFactor;
        public double CostFactor => Data.m_CostFactor;
        public double CostCoefIncreaseValue => Data.m_CostCoefIncreaseValue;
        public double IncomeRateFactor => Data.m_IncomeRateFactor;
        public int GenerationDelay => Data.m_GenerationDelay;
        public double BaseRecruitmentCost => Data.m_BaseRecruitmentCost;
        public int AFKIncomeRateFactor => Data.m_AFKIncomeRateFactor;
        public double RatingBaseValue => Data.m_RatingBaseValue;
        /// <summary>
        /// Adds 1 to the stored value, so a configured 2 returns 3.
        /// </summary>
        public int RatingIncreaseValue => 1 + Data.m_RatingIncreaseValue;
        public int HCNeededToBuy => Data.m_HCNeededToBuy;
        public int MaxNumberOfAbilities => Data.m_MaxNumberOfAbilities;
        public int UCNeededToBuy => Data.m_UCNeededToBuy;
        public double ValueAddedToClubCostFactor => Data.m_ValueAddedToClubCostFactor;
        public float ChancesToGetXP => Data.m_ChancesToGetXP;
        public float XPFromCollectFactor => Data.m_XPFromCollectFactor;
        #endregion
    }

    [Serializable]
    public class PlayerEconomicSubCHData
    {
        #region Attribute
        /// <summary>
        /// Serialized values; every field except m_RatingIncreaseValue is returned unchanged by
        /// PlayerEconomicSubCH.
        /// </summary>
        public int m_Rank;
        public float m_MaxSkillLvlFactor;
        public double m_CostFactor;
        public double m_CostCoefIncreaseValue;
        public double m_IncomeRateFactor;
        public int m_GenerationDelay;
        public double m_BaseRecruitmentCost;
        public int m_AFKIncomeRateFactor;
        public double m_RatingBaseValue;
        public int m_RatingIncreaseValue;
        public int m_HCNeededToBuy;
        public int m_MaxNumberOfAbilities;
        public int m_UCNeededToBuy;
        public double m_ValueAddedToClubCostFactor;
        public float m_ChancesToGetXP;
        public float m_XPFromCollectFactor;
        #endregion
    }
    #endregion

    #region Leveling
    /// <summary>
    /// Leveling entry: the XP needed plus three boosts, two returned as increases above 1 and one
    /// as a reduction below 1.
    /// </summary>
    public class PlayerLevelingInfoCH : ModelSubCH<PlayerLevelingInfoCHData, PlayerEconomicCH>
    {
        public PlayerLevelingInfoCH(PlayerLevelingInfoCHData data, DataContext context, PlayerEconomicCH mainHandler)
            : base(data, context, mainHandler)
        {
        }

        public int XpPointsNeeded => Data.m_XpPointsNeeded;
        /// <summary>
        /// Stored as a reduction and returned as a factor, so 0.2 gives 0.8.
        /// </summary>
        public double GenerationBoostSpeed => 1 - Data.m_GenerationBoostSpeed;
        /// <summary>
        /// Stored as an increase and returned as a factor, so 0.25 gives 1.25; IncomeAFKBoost works
        /// the same way.
        /// </summary>
        public double IncomeBoost => 1 + Data.m_IncomeBoost;
        public double IncomeAFKBoost => 1 + Data.m_IncomeAFKBoost;
    }

    [Serializable]
    public class PlayerLevelingInfoCHData
    {
        /// <summary>
        /// Raw values; PlayerLevelingInfoCH converts the three boosts into factors around 1.
        /// </summary>
        public int m_XpPointsNeeded;
        public double m_GenerationBoostSpeed;
        public double m_IncomeBoost;
        public double m_IncomeAFKBoost;
    }

    /// <summary>
    /// Mutable value type: copies are independent, so setting a property on a copy leaves the
    /// original unchanged.
    /// </summary>
    public struct LevelUpBonuses
    {
        public double BonusGenerationBoostSpeed { get; set; }
        public double BonusIncomeBoost { get; set; }
        public double BonusIncomeAFKBoost { get; set; }
    }
    #endregion

    #region RankAppearance
    /// <summary>
    /// Rank appearance entry: a color list plus IDs for the base shape, card background, global
    /// effect and four parts.
    /// </summary>
    public class PlayerRankAppearanceSubCH : ModelSubCH<PlayerRankAppearanceSubCHData, PlayerEconomicCH>
    {
        public PlayerRankAppearanceSubCH(PlayerRankAppearanceSubCHData data, DataContext context, PlayerEconomicCH mainHandler)
            : base(data, context, mainHandler)
        {
        }

        /// <summary>
        /// Returns the stored array itself, so changing its elements changes the configuration
        /// data.
        /// </summary>
        public string[] Colors => Data.m_Colors;
        public string BaseShapeID => Data.m_BaseShapeID;
        public string CardBackgroundID => Data.m_CardBackgroundID;
        public string GlobalFxID => Data.m_GlobalFxID;
        public string PartBottomID => Data.m_PartBottomID;
        public string PartTopID => Data.m_PartTopID;
        public string PartLeftID => Data.m_PartLeftID;
        public string PartRightID => Data.m_PartRightID;
    }

    [Serializable]
    public class PlayerRankAppearanceSubCHData
    {
        public string[] m_Colors;
        public string m_BaseShapeID;
        public string m_CardBackgroundID;
        public string m_GlobalFxID;
        public string m_PartBottomID;
        public string m_PartTopID;
        public string m_PartLeftID;
        public string m_PartRightID;
    }
    #endregion

    #region Skills Upgrade Suggestion

    /// <summary>
    /// Skill upgrade suggestion settings: how many skills count, the allowed range of upgrades and
    /// an arrow animation state.
    /// </summary>
    public class PlayerSkillsUpgradesSubCH : ModelSubCH<PlayerSkillsUpgradesSubCHData, PlayerEconomicCH>
    {
        public PlayerSkillsUpgradesSubCH(PlayerSkillsUpgradesSubCHData data, DataContext context, PlayerEconomicCH mainHandler)
            : base(data, context, mainHandler)
        {
        }

        #region Getter Setter value
        /// <summary>
        /// Each property returns its stored field unchanged.
        /// </summary>
        public int NbSkillsCounting => Data.m_NbSkillsCounting;
        public int MinUpgradesPossible => Data.m_MinUpgradesPossible;
        public int MaxUpgradesPossible => Data.m_MaxUpgradesPossible;
        public int StateArrowAnimation => Data.m_StateArrowAnimation;
        #endregion
    }

    [Serializable]
    public class PlayerSkillsUpgradesSubCHData
    {
        public int m_NbSkillsCounting;
        public int m_MinUpgradesPossible;
        public int m_MaxUpgradesPossible;
        public int m_StateArrowAnimation;
    }
    #endregion
}
