/*
 * Runs player progression: XP turns into player levels, skill levels are bought with SC currency,
 * and UI helpers count upgradable skills and pick a goalkeeper jersey colour. A purchase goes
 * through TryLevelUpSkill, then GetAmountOfSkillLevelPossible, which prices each level through
 * RevenueGenerationMC and walks up while the balance lasts. Only after that does it spend, pass
 * the bought levels as player XP to AddXpToPlayer, raise the skill and save through
 * UserManagementMC. Player level-ups in turn grant user XP. Club and balance lookups share the
 * GlobalGSH loaded from the game save in the constructor.
 */
using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameSaves.sub;
using UnityEngine;
using Assets.LorriTra.Addons.Scripts;

namespace Assets.Scripts.Game.MediatorControllers
{
    public class PlayerManagementMC : MediatorController
    {
        #region properties

        #region configurations

        protected PlayerEconomicCH EconomicConfig { get; }
        protected EconomicGlobalCH ConfigsEconomicGlobals { get; }

        #endregion

        #region gamesaved vars

        /// <summary>
        /// Game-save root used to find a player's club and the user's SC balance.
        /// </summary>
        protected GlobalGSH m_GlobalGameData;

        #endregion


        #endregion




        public PlayerManagementMC(ContextMC context) : base(context)
        {
            EconomicConfig = Config.GetCH<PlayerEconomicCH>();
            ConfigsEconomicGlobals = Config.GetCH<EconomicGlobalCH>();
            m_GlobalGameData = GameSave.GetGSH<GlobalGSH>();

            GUIName = "Players";
            EnabledGUI = false;
        }

        #region level

        /// <summary>
        /// Each pass computes the XP step for the current level as the difference between two
        /// cumulative table values, then spends it from the pooled XP. Example: level 3 with Xp 40
        /// plus 100, with cumulative values 200 for level 2 and 300 for level 3, gives a step of
        /// 100. 140 ≥ 100, so the player reaches level 4 with 40 left. A step of zero or less ends
        /// the loop, so it cannot spin forever.
        /// </summary>
        public void AddXpToPlayer(PlayerSubGSH playerHandler, int amount)
        {
            int currentLevel = playerHandler.Level;
            int currentXp = playerHandler.Xp + amount;
            int threshold;
            while ((threshold = EconomicConfig.GetXpNeededToLevelUp(currentLevel) - EconomicConfig.GetXpNeededToLevelUp(currentLevel - 1)) > 0 && currentXp >= threshold)
            {
                currentLevel++;
                currentXp -= threshold;
            }

            if (currentLevel != playerHandler.Level)
            {
                int levelDelta = currentLevel - playerHandler.Level;
                playerHandler.LevelUp(levelDelta);

                // The user gains BaseXPFromPlayerLevelUp for each level gained in this call.
                float levelupXpReward = ConfigsEconomicGlobals.BaseXPFromPlayerLevelUp * levelDelta;
                Mediators.GetMC<UserManagementMC>().AddXp(levelupXpReward);
            }
            // Set after LevelUp so the leftover XP below the next step is what remains stored.
            playerHandler.Xp = currentXp;
        }

        /// <summary>
        /// The cap is the lower of a config limit and the XP still missing before max player level.
        /// For example, with club MaxSkillLvl 40 and rank factor 1.25, the config limit is 50.
        /// </summary>
        public int GetMaxSkillLevel(ClubSubGSH clubHandler, PlayerSubGSH playerHandler)
        {
            ClubEconomicSpecsSubCH clubConfig = Config.GetCH<ClubEconomicCH>().GetSpecsByClubNumber(clubHandler.OrderNumber);
            PlayerEconomicSubCH playerConfig = Config.GetCH<PlayerEconomicCH>().GetSpecsByRank(playerHandler.Rank);

            // Math.Round rounds halves to even by default, so 12.5 becomes 12.
            int configLimit = Convert.ToInt32(Math.Round(clubConfig.MaxSkillLvl * playerConfig.MaxSkillLvlFactor));
            return Mathf.Min(GetMaxSkillLevelBasedOnXp(playerHandler), configLimit);
        }

        public int TryLevelUpSkill(PlayerSubGSH playerHandler, int skillId, int amountOfLevel)
        {
            return TryLevelUpSkill(m_GlobalGameData.GetClubOfAPlayer(playerHandler), playerHandler, skillId, amountOfLevel);
        }

        public int TryLevelUpSkill(ClubSubGSH clubHandler, PlayerSubGSH playerHandler, int skillId, int amountOfLevel)
        {
            Tuple<int, double> nb = GetAmountOfSkillLevelPossible(clubHandler, playerHandler, skillId, amountOfLevel);
            if (nb.Item1 > 0)
            {
                if (m_GlobalGameData.User.Currency.TrySpend(CurrencyType.SC, nb.Item2, false))
                {
                    // Each skill level bought also gives the player one XP point, and that XP is
                    // applied before the skill itself rises.
                    Mediators.GetMC<PlayerManagementMC>().AddXpToPlayer(playerHandler, nb.Item1);
                    playerHandler.LevelUpSkill(skillId, nb.Item1); 
                    Mediators.GetMC<UserManagementMC>().Save(false);
                }
            }
            return nb.Item1;
        }
        /// <summary>
        /// Simulates buying levels one at a time against a running copy of the balance and returns
        /// (levels, total cost). Example: a balance of 100 and level costs of 30, 40 and 50 buys
        /// two levels for 70, then stops because 50 &gt; 30. If the very first level already costs
        /// more than the balance, it returns 0 with that level's price, so callers can still show
        /// the price.
        /// </summary>
        public Tuple<int, double> GetAmountOfSkillLevelPossible(ClubSubGSH clubHandler, PlayerSubGSH playerHandler, int skillId, int maxLevelAmount)
        {
            double userCurrency = m_GlobalGameData.User.Currency.GetAmount(CurrencyType.SC);
            int startingLevel = playerHandler.GetSkillLevel(skillId);
            int levelFinderIterator = startingLevel;
            maxLevelAmount = Mathf.Min(GetMaxSkillLevel(clubHandler, playerHandler), maxLevelAmount);

            int positionId = clubHandler.GetPositionIdByJerseyNumber(playerHandler.JerseyNumber);

            RevenueGenerationMC revenueHandler = Mediators.GetMC<RevenueGenerationMC>();

            double totalCost = 0;
            int configLimit = Convert.ToInt32(Math.Round(Config.GetCH<ClubEconomicCH>().GetSpecsByClubNumber(clubHandler.OrderNumber).MaxSkillLvl
                * Config.GetCH<PlayerEconomicCH>().GetSpecsByRank(playerHandler.Rank).MaxSkillLvlFactor));

            for (int i = 0; i < maxLevelAmount; i++)
            {
                // Stops at the absolute config level limit, whatever count was requested.
                if (levelFinderIterator >= configLimit) break;
                double currentCost = revenueHandler.GetCostToLevelUpSkill(clubHandler.OrderNumber, playerHandler.Rank, positionId, skillId, levelFinderIterator);
                if (currentCost > userCurrency)
                {
                    if (levelFinderIterator != startingLevel)
                        break;
                    else
                        return new Tuple<int, double>(0, currentCost);
                }
                totalCost += currentCost;
                levelFinderIterator++;
                userCurrency -= currentCost;
            }

            return new Tuple<int, double>(levelFinderIterator - startingLevel, totalCost);
        }

        /// <summary>
        /// Remaining XP to max level is the cumulative value at MaxLevel minus the player's
        /// cumulative position. Example: 5000 − (1200 + 300) = 3500. Level indexes the table as
        /// Level − 1, so it expects levels starting at 1.
        /// </summary>
        private int GetMaxSkillLevelBasedOnXp(PlayerSubGSH playerHandler)
        {
            int highestXpValue = EconomicConfig.m_PlayerLevelingInfos[EconomicConfig.MaxLevel - 1].XpPointsNeeded;
            int currentXpValue = EconomicConfig.m_PlayerLevelingInfos[playerHandler.Level - 1].XpPointsNeeded + playerHandler.Xp;
            return highestXpValue - currentXpValue;
        }

        #region private

        private Tuple<int, double> GetAmountOfSkillLevelPossible(PlayerSubGSH playerHandler, int skillId, int maxLevelAmount)
        {
            return GetAmountOfSkillLevelPossible(m_GlobalGameData.GetClubOfAPlayer(playerHandler), playerHandler, skillId, maxLevelAmount);
        }

        /// <summary>
        /// True only when the cap is still positive and at least one level is affordable.
        /// </summary>
        public bool CanLevelUpSkill(PlayerSubGSH playerHandler, int skillId, int amountOfLevel)
        {
            ClubSubGSH clubHandler = m_GlobalGameData.GetClubOfAPlayer(playerHandler);
            int maxSkillLevel = GetMaxSkillLevel(clubHandler, playerHandler);
            bool isMaxed = maxSkillLevel <= 0;
            return GetAmountOfSkillLevelPossible(playerHandler, skillId, amountOfLevel).Item1 > 0 && !isMaxed;
        }

        #endregion
        #endregion

        #region ui

        /// <summary>
        /// Each entry is the number of levels (up to 50) that skill alone could buy with the full
        /// balance. The skills are not charged against each other, so the entries can add up to
        /// more than can be bought together. An FTUE player gets all zeros.
        /// </summary>
        public int[] GetNumberOfUpgradableSkills(PlayerSubGSH playerHandler)
        {
            int[] amounts = new int[SpecificGlobals.NumberOfSkillsPerPlayer];
            if (playerHandler.IsFtuePlayer)
            {
                return amounts;
            }

            for (int i = 0; i < SpecificGlobals.NumberOfSkillsPerPlayer; i++)
            {
                amounts[i] = GetAmountOfSkillLevelPossible(playerHandler, i, 50).Item1;
            }

            return amounts;
        }

        public int GetNumberOfUpgradableSkillsTotal(PlayerSubGSH playerHandler)
        {
            if (playerHandler.IsFtuePlayer)
            {
                return 0;
            }

            int[] amounts = GetNumberOfUpgradableSkills(playerHandler);
            int total = 0;
            for (int i = 0; i < amounts.Length; i++)
            {
                total += amounts[i];
            }

            return total;
        }


        /// <summary>
        /// Picks one of six configured jersey colours from which channel is largest and which is
        /// second. Example: "#FF8000" is red first and green second, so it gets entry 0. Colours
        /// with no single strongest channel, such as greys, fall back to black when red is above
        /// 0.5 and to white otherwise; "#808080" (0.502 each) gives black.
        /// </summary>
        public string GetColorGoalKeeper(string colorString)
        {
            ColorUtility.TryParseHtmlString(colorString, out Color htmlColor);

            float red = htmlColor.r;
            float green = htmlColor.g;
            float blue = htmlColor.b;
            string hex;
            if ((red > green && red > blue))
            {
                if (green > blue)
                {
                    hex = EconomicConfig.m_GKColor[0].GKJerseyColorCode;
                }
                else
                {
                    hex = EconomicConfig.m_GKColor[1].GKJerseyColorCode;
                }
            }
            else if ((green > red && green > blue))
            {
                if (red > blue)
                {
                    hex = EconomicConfig.m_GKColor[2].GKJerseyColorCode;
                }
                else
                {
                    hex = EconomicConfig.m_GKColor[3].GKJerseyColorCode;
                }
            }
            else if ((blue > red && blue > green))
            {
                if (red > green)
                {
                    hex = EconomicConfig.m_GKColor[4].GKJerseyColorCode;
                }
                else
                {
                    hex = EconomicConfig.m_GKColor[5].GKJerseyColorCode;
                }
            }
            else if (red > .5)
            {
                hex = "#000000";//Black
            }
            else
            {
                hex = "#FFFFFF";
            }

            return hex;
        }
        #endregion
    }
}
