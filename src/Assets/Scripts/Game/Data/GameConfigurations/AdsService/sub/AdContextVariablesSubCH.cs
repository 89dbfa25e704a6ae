/*
 * Holds the per-feature tuning numbers for ads: global boost factor and durations, reward
 * multiplier chains for level-up, AFK income and frenzy income, and a transfer-market flag. The
 * handler exposes them read-only.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub
{
    [Serializable]
    public class AdContextVariablesSubCHData
    {
        public float m_GlobalBoostFactor;
        /// <summary>
        /// Entries are in seconds. GetBoostDurationByIndex converts them to milliseconds.
        /// </summary>
        public List<int> m_GlobalBoostDuration = new List<int>();

        #region LEVEL UP ADS
        /// <summary>
        /// One entry per ad in the chain. The list length is the number of chained ads.
        /// </summary>
        public List<int> m_LevelUpRewardMultipliers = new List<int>();
        public List<bool> m_BasicCollect = new List<bool>();
        #endregion


        #region AFK INCOME ADS

        public List<int> m_AfkIncomeRewardMultipliers = new List<int>();

        public List<bool> m_AfkIncomeBasicCollect = new List<bool>();
        #endregion

        #region FRENZY INCOME ADS

        public List<int> m_FrenzyIncomeRewardMultipliers = new List<int>();

        public List<bool> m_FrenzyIncomeBasicCollect = new List<bool>();
        #endregion

        #region TRANSFER MARKET ADS
        public bool m_TransferMarketNewBatchAllPositions;
        #endregion 
    }




    public class AdContextVariablesSubCH : ModelSubCH<AdContextVariablesSubCHData, AdsServiceCH>
    {
        public AdContextVariablesSubCH(AdContextVariablesSubCHData data, DataContext context, AdsServiceCH mainHandler) : base(data, context, mainHandler)
        {
        }

        #region GLOBAL BOOST

        public float GlobalBoostFactor => Data.m_GlobalBoostFactor;

        public int GlobalBoostCount => Data.m_GlobalBoostDuration.Count;

        /// <summary>
        /// Multiplies by 1000, so 30 returns 30000. There is no bounds check, so an index outside
        /// the list makes the List indexer throw.
        /// </summary>
        public int GetBoostDurationByIndex(int index)
        {
            return Data.m_GlobalBoostDuration[index] * 1000;
        }

        #endregion

        #region LEVEL UP ADS
        /// <summary>
        /// Falls back to 1 (no multiplication) for negative indices or indices at or past the end,
        /// such as the step after the last chained ad. The AFK and frenzy getters below follow the
        /// same rule.
        /// </summary>
        public int GetLevelUpRewardMultiplierByIndex(int index)
        {
            if (index >= 0 && index < Data.m_LevelUpRewardMultipliers.Count)
            {
                return Data.m_LevelUpRewardMultipliers[index];
            }
            return 1;
        }

        public int LevelUpChainedAdsCount => Data.m_LevelUpRewardMultipliers.Count;
        #endregion

        #region AFK INCOME ADS
        public int GetAfkIncomeRewardMultiplierByIndex(int index)
        {
            if (index >= 0 && index < Data.m_AfkIncomeRewardMultipliers.Count)
            {
                return Data.m_AfkIncomeRewardMultipliers[index];
            }
            return 1;
        }

        public int AfkIncomeChainedAdsCount => Data.m_AfkIncomeRewardMultipliers.Count;
        #endregion

        #region FRENZY INCOME ADS
        public int GetFrenzyIncomeRewardMultiplierByIndex(int index)
        {
            if (index >= 0 && index < Data.m_FrenzyIncomeRewardMultipliers.Count)
            {
                return Data.m_FrenzyIncomeRewardMultipliers[index];
            }
            return 1;
        }

        public int FrenzyIncomeChainedAdsCount => Data.m_FrenzyIncomeRewardMultipliers.Count;
        #endregion

        #region TRANSFER MARKET ADS
        public bool TransferMarketNewBatchAllPositions => Data.m_TransferMarketNewBatchAllPositions;
        #endregion
    }
}
