/*
 * Turns the serialized player economy tables into sub-handler lists, then answers lookups by rank
 * and level: specs, appearances, leveling rows, star prefabs, XP needs, star progress,
 * skill-upgrade state and level-up bonus deltas. BuildSubHandlers must run before any lookup,
 * because every query reads the built lists rather than the raw data. Most index lookups clamp
 * only the upper end to the last entry. Star values come from the count of leveling rows, divided
 * into 25 stars across 5 steps.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.Players
{
    [CreateAssetMenu(fileName = "PlayerEconomicCH", menuName = "Data/GameConfiguration/PlayerEconomicCH")]
    public class PlayerEconomicCH : ModelCH<PlayerEconomicCHData>
    {
        /// <summary>
        /// Indexed by rank; one entry per row of Data.m_PlayerEconomic.
        /// </summary>
        public List<PlayerEconomicSubCH> m_PlayerHandlers;

        public List<PlayerLevelingInfoCH> m_PlayerLevelingInfos;

        public List<PlayerRankAppearanceSubCH> m_PlayerRankAppearanceHandlers;

        public List<GKColorSubCH> m_GKColor;

        public List<PlayerSkillsUpgradesSubCH> m_PlayerSkillsUpgrades;

        /// <summary>
        /// Star prefab IDs, one per star step and ordered by step; lookups clamp the index to the
        /// last ID.
        /// </summary>
        private readonly List<string> m_StarsPrefabID = new List<string>()
        {
            "Card_Bronze_Star",
            "Card_Silver_Star",
            "Card_Gold_Star",
            "Card_Platinium_Star",
            "Card_Diamond_Star",
        };

        /// <summary>
        /// Read from the raw data list, so it is valid before BuildSubHandlers; with 5 rows it is
        /// 4.
        /// </summary>
        public int RankMax => Data.m_PlayerEconomic.Count - 1;

        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();

            // Each row is wrapped with the shared Context and this handler as its main handler,
            // and then built; the other lists below follow the same pattern.
            m_PlayerHandlers = Data.m_PlayerEconomic.Select(data => new PlayerEconomicSubCH(data, Context, this).BuildData<PlayerEconomicSubCH>()).ToList<PlayerEconomicSubCH>();

            m_PlayerLevelingInfos = Data.m_PlayerLeveling.Select(data => new PlayerLevelingInfoCH(data, Context, this).BuildData<PlayerLevelingInfoCH>()).ToList<PlayerLevelingInfoCH>();

            m_PlayerRankAppearanceHandlers = Data.m_PlayerRankAppearance
                .Select(data => new PlayerRankAppearanceSubCH(data, Context, this).BuildData<PlayerRankAppearanceSubCH>())
                .ToList<PlayerRankAppearanceSubCH>();

            m_GKColor = Data.m_GKColor.Select(data => new GKColorSubCH(data, Context, this).BuildData<GKColorSubCH>()).ToList<GKColorSubCH>();

            m_PlayerSkillsUpgrades = Data.m_PlayerSkillsUpgrades
                .Select(data => new PlayerSkillsUpgradesSubCH(data, Context, this).BuildData<PlayerSkillsUpgradesSubCH>())
                .ToList<PlayerSkillsUpgradesSubCH>();
        }

        public PlayerEconomicSubCH GetSpecsByRank(int rank)
        {
            // Ranks past the last entry return the last entry, for example rank 9 with 5 rows
            // returns index 4; negative ranks are not clamped.
            return m_PlayerHandlers[Mathf.Min(rank, m_PlayerHandlers.Count - 1)];
        }

        public PlayerRankAppearanceSubCH GetAppearancesByRank(int rank)
        {
            return m_PlayerRankAppearanceHandlers[Mathf.Min(rank, m_PlayerRankAppearanceHandlers.Count - 1)];
        }

        /// <summary>
        /// Integer division below truncates; with 100 leveling rows, NbLevelsInStarStep is 100/25 =
        /// 4, NbLevelsInFullStarStep is 100/5 = 20, and NbStarsInStep is 25/5 = 5.
        /// </summary>
        public int MaxLevel => m_PlayerLevelingInfos.Count;
        public int NbStarInTotal => 25;
        int NbStarSteps => 5;
        public int NbStarsInStep => NbStarInTotal / NbStarSteps;
        public int NbLevelsInStarStep => MaxLevel / NbStarInTotal;
        public int NbLevelsInFullStarStep => MaxLevel / NbStarSteps;

        public GameObject GetCurrentStarPrefab(int playerLevel)
        {
            // Levels above NbLevelsInStarStep are shifted down by NbLevelsInStarStep + 1; with 100
            // rows, level 30 becomes 25, and 25/20 = 1 selects the second prefab, while level 3
            // stays 3 and selects the first.
            playerLevel = playerLevel > NbLevelsInStarStep ? playerLevel - NbLevelsInStarStep - 1 : playerLevel;
            return AssetBank.GetAsset<GameObject>(m_StarsPrefabID[Mathf.Min(playerLevel / NbLevelsInFullStarStep, m_StarsPrefabID.Count - 1)], false);
        }

        public GameObject GetNextStarPrefab(int playerLevel)
        {
            playerLevel = playerLevel > NbLevelsInStarStep ? playerLevel - NbLevelsInStarStep - 1 : playerLevel;
            // Same shift as GetCurrentStarPrefab, but one step higher; at the top step the clamp
            // returns the last prefab again.
            return AssetBank.GetAsset<GameObject>(m_StarsPrefabID[Mathf.Min((playerLevel / NbLevelsInFullStarStep) + 1, m_StarsPrefabID.Count - 1)], false);
        }

        public PlayerLevelingInfoCH GetLevelingSpecsByLevel(int level)
        {
            return m_PlayerLevelingInfos[Mathf.Min(level, m_PlayerLevelingInfos.Count - 1)];
        }

        /// <summary>
        /// Get Xp needed for next level from current level
        /// </summary>
        /// <param name="currentLevel"></param>
        /// <returns></returns>
        public int GetXpNeededToLevelUp(int currentLevel)
        {
            // Levels at or past MaxLevel need no XP and return 0; below that, the row is indexed
            // directly with no clamp.
            if (currentLevel >= MaxLevel)
                return 0;

            return m_PlayerLevelingInfos[currentLevel].XpPointsNeeded;
        }

        /// <summary>
        /// Adds up the NbSkillsCounting largest counts (taken from the first row), then returns the
        /// StateArrowAnimation of the rows whose inclusive Min/Max range holds that sum, or 0 if
        /// none matches. For [3,1,4,1] with NbSkillsCounting 2, the sum is 4 + 3 = 7.
        /// </summary>
        public int GetStateSkillsUpgradeByNbAvailable(int[] nbUpgradesAvailableBySkills)
        {
            if (m_PlayerSkillsUpgrades == null || m_PlayerSkillsUpgrades.Count == 0)
                return 0;

            int nbSkillsBase = m_PlayerSkillsUpgrades[0].NbSkillsCounting;

            List<int> nbUpgradeAvailableListCloned = nbUpgradesAvailableBySkills.ToList();
            int nbUpgrades = 0;
            for (int i = 0; i < nbSkillsBase; i++)
            {
                // The array must hold at least NbSkillsCounting entries, since Max throws on an
                // empty list. Remove drops only one occurrence, so equal counts are each added.
                int maxValue = nbUpgradeAvailableListCloned.Max();
                nbUpgrades += maxValue;
                nbUpgradeAvailableListCloned.Remove(maxValue);
            }

            int state = 0;
            // Every row is checked, so when ranges overlap the last matching row wins.
            m_PlayerSkillsUpgrades.ForEach(data =>
            {
                if (nbUpgrades >= data.MinUpgradesPossible && nbUpgrades <= data.MaxUpgradesPossible)
                    state = data.StateArrowAnimation;
            });

            return state;
        }

        /// <summary>
        /// Get Progression in star from curren level and xp recieve from previous level
        /// </summary>
        /// <param name="currentLevel"></param>
        /// <param name="currentXP"></param>
        public float GetStarLevelProgression(int currentLevel, int currentXP)
        {
            // Turns the level into a zero-based row index; levels 0 and 1 both map to row 0.
            currentLevel = Mathf.Max(0, currentLevel - 1);

            if (currentLevel == MaxLevel)
                return 1;

            // Rounds down to the first row of the star step. With NbLevelsInStarStep 4 and row 6,
            // start is 4, the span is XP[8] - XP[4], and gained is currentXP + XP[6] - XP[4]; the
            // result is gained divided by span.
            int startLevel = currentLevel - currentLevel % NbLevelsInStarStep;
            int nextLevelNeededXpPoints = m_PlayerLevelingInfos[Mathf.Min(m_PlayerLevelingInfos.Count - 1, startLevel + NbLevelsInStarStep)].XpPointsNeeded;
            int lastLevelNeededXpPoints = m_PlayerLevelingInfos[startLevel].XpPointsNeeded;
            int nbXpLeft = nextLevelNeededXpPoints - lastLevelNeededXpPoints;

            int nbXpGained = currentXP + (m_PlayerLevelingInfos[currentLevel].XpPointsNeeded - lastLevelNeededXpPoints);

            return (float)nbXpGained / nbXpLeft;
        }

        /// <summary>
        /// Both levels go through GetLevelingSpecsByLevel, so they clamp at the top. Each bonus is
        /// the final row minus the start row, which is negative if finalLevel's values are lower.
        /// </summary>
        public LevelUpBonuses GetLevelUpBonusesBetweenLevels(int startLevel, int finalLevel)
        {
            PlayerLevelingInfoCH firstLevel = GetLevelingSpecsByLevel(startLevel);
            PlayerLevelingInfoCH secondLevel = GetLevelingSpecsByLevel(finalLevel);

            return new LevelUpBonuses()
            {
                BonusGenerationBoostSpeed = secondLevel.GenerationBoostSpeed - firstLevel.GenerationBoostSpeed,
                BonusIncomeBoost = secondLevel.IncomeBoost - firstLevel.IncomeBoost,
                BonusIncomeAFKBoost = secondLevel.IncomeAFKBoost - firstLevel.IncomeAFKBoost
            };
        }
    }

    /// <summary>
    /// Serialized source tables; BuildSubHandlers turns each row into one sub handler of the
    /// matching list.
    /// </summary>
    [Serializable]
    public class PlayerEconomicCHData : GameConfigurationData
    {
        public List<PlayerEconomicSubCHData> m_PlayerEconomic;

        public List<PlayerLevelingInfoCHData> m_PlayerLeveling;

        public List<PlayerRankAppearanceSubCHData> m_PlayerRankAppearance;

        public List<GKColorSubCHData> m_GKColor;

        public List<PlayerSkillsUpgradesSubCHData> m_PlayerSkillsUpgrades;
    }
}
