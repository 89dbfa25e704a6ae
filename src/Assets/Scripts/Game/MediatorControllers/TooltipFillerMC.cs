/*
 * Builds tooltip content for two screens: a player's income breakdown and the club-details update
 * cost. Values come from config, saved game data and the RevenueGenerationMC. Each fill method
 * appends sub-appearances to the caller's MainTooltipAppearance in display order. The selected
 * club is read once at construction, and the update-cost tooltip uses that club.
 */
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.ViewController.Tooltip;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.MediatorControllers
{
    public class TooltipFillerMC : MediatorController
    {
        private RevenueGenerationMC m_RevenueGenerationMC;
        private GlobalGSH m_GlobalGSH;
        /// <summary>
        /// Fixed when the controller is constructed, from the club index selected at that time.
        /// </summary>
        private ClubSubGSH m_SelectedClubGSH;

        public TooltipFillerMC(ContextMC context) : base(context)
        {
            EnabledGUI = false;
            m_RevenueGenerationMC = Mediators.GetMC<RevenueGenerationMC>();
            m_GlobalGSH = GameSave.GetGSH<GlobalGSH>();
            m_SelectedClubGSH = m_GlobalGSH.m_ActiveClubsHandlers[Mediators.GetMC<ClubManagementMC>().m_SelectedClubIndex];
        }

        /// <summary>
        /// Computes the income rate, negotiation time, passive income and next level-up bonus. It
        /// then appends a header, one layout with three lines and their bonus notes, and a footer
        /// layout. The club is passed in rather than taken from the cached one.
        /// </summary>
        public void FillPlayerIncomeDetailsAppearance(MainTooltipAppearance appearance, PlayerSubGSH playerData, ClubSubGSH clubHandler)
        {
            PlayerLevelingInfoCH playerConfigLevel = playerData.ConfigLevel;
            PlayerEconomicCH playerConfig = Config.GetCH<PlayerEconomicCH>();

            //INCOME RATE
            string incomeRateValue = m_RevenueGenerationMC.GetDisplayForm(m_RevenueGenerationMC.GetPlayerIncomeRateWithBoosts(clubHandler, playerData));
            double ValueLevelUpBoost = playerConfig.GetLevelingSpecsByLevel(playerData.Level).IncomeBoost;
            // The factor falls back to 1 when no boost time remains, so the boost note further
            // down appears only for an active boost above 1.
            double ManagerBoostValue = m_GlobalGSH.GlobalBoost.RemainingTime > 0 ? m_GlobalGSH.GlobalBoost.BoostFactor : 1f;
            string ManagerRemainingBoostTime = DorrobexDate.LongToStringTime(m_GlobalGSH.GlobalBoost.RemainingTime);

            //NEGOCIATION TIME
            double negociationTimeValue = Math.Truncate(100 * playerData.GenerationDelayContext) / 100;
            // Level bonus is the rank's base delay scaled by the level speed factor, minus the
            // context delay. Example: base 10 × 0.8 = 8 with a context delay of 7.5 gives 0.5. The
            // negotiation value above is truncated, not rounded, to two decimals: 12.3456 becomes
            // 12.34.
            double levelUpBonusNegociationTime = -(playerData.GenerationDelayContext - playerConfig.GetSpecsByRank(playerData.Rank).GenerationDelay * playerConfigLevel.GenerationBoostSpeed);

            //PASSIVE INCOME
            double passiveIncomeValue = playerConfigLevel.IncomeAFKBoost;

            //NEXT LEVEL UP BONUS
            string BonusCardIndicator = "";
            string BonusCardTitle = "";
            string BonusBodyTitle = "";
            double BonusValueCurrent = 0;
            double BonusValueNext = 0;

            // Next-level specs are fetched up front for whichever bonus branch applies.
            PlayerLevelingInfoCH playerConfigLevelNextLvl = playerConfig.GetLevelingSpecsByLevel(playerData.Level + 1);
            // Only the first nonzero kind is shown, checked in the order income, passive income,
            // negotiation speed. If all three are zero, the indicator and text keys stay empty,
            // both values stay 0, and the footer is still built.
            LevelUpBonuses BonusNextLvl = playerConfig.GetLevelUpBonusesBetweenLevels(playerData.Level, playerData.Level + 1);
            if (BonusNextLvl.BonusIncomeBoost != 0)// Boosts revenue
            {
                BonusCardIndicator = "Tooltip_Income_Rate";
                BonusCardTitle = "Tooltip_PlayerIncome_IncomeRateTitle";
                BonusBodyTitle = "Tooltip_PlayerIncome_BonusEvolutionIncomeRate";
                BonusValueCurrent = ValueLevelUpBoost;
                BonusValueNext = playerConfigLevelNextLvl.IncomeBoost;
            }
            else if (BonusNextLvl.BonusIncomeAFKBoost != 0)// Boosts passive revenue
            {
                BonusCardIndicator = "Tooltip_Passive_Income";
                BonusCardTitle = "Tooltip_PlayerIncome_PassiveIncomeTitle";
                BonusBodyTitle = "Tooltip_PlayerIncome_BonusEvolutionIncomeRate";
                BonusValueCurrent = passiveIncomeValue;
                BonusValueNext = playerConfigLevelNextLvl.IncomeAFKBoost;
            }
            else if (BonusNextLvl.BonusGenerationBoostSpeed != 0)// Boosts negociation speed
            {
                PlayerEconomicSubCH clubSpecificPlayerConfig = playerConfig.GetSpecsByRank(playerData.Rank);
                BonusCardIndicator = "Tooltip_Negociation_Time";
                BonusCardTitle = "Tooltip_PlayerIncome_NegociationTimeTitle";
                BonusBodyTitle = "Tooltip_PlayerIncome_BonusEvolutionNegociationTime";
                // Delay after the speed reduction, base × (1 − speed). Example: base 10 with speed
                // 0.2 gives 8, and a next-level speed of 0.25 gives 7.5. Only the next value is
                // truncated to two decimals.
                BonusValueCurrent = (clubSpecificPlayerConfig.GenerationDelay - clubSpecificPlayerConfig.GenerationDelay * playerConfigLevel.GenerationBoostSpeed);
                BonusValueNext = ((clubSpecificPlayerConfig.GenerationDelay) - (clubSpecificPlayerConfig.GenerationDelay * playerConfigLevelNextLvl.GenerationBoostSpeed));
                BonusValueNext = Math.Truncate(100 * BonusValueNext) / 100;
            }

            #region Appearance
            //HEADER
            SubTooltipTextAppearance header = new SubTooltipTextAppearance(
                new LocalizedField("Tooltip_PlayerIncome_HeaderText")
            );
            // Content is appended in order: header, middle layout, footer layout.
            appearance.m_Content.Add(header);

            //MIDDLE CONTENT
            SubTooltipLineAppearance IncomeRateLine = new SubTooltipLineAppearance(
                "Tooltip_Income_Rate",
                new LocalizedField("Tooltip_PlayerIncome_IncomeRateTitle"),
                new LocalizedField("Tooltip_PlayerIncome_IncomeRateFigure", incomeRateValue)
            );

            SubTooltipTextAppearance LevelUpBoostBonus = new SubTooltipTextAppearance(
                new LocalizedField("Tooltip_PlayerIncome_BonusLevelUpIncomeRate", ValueLevelUpBoost)
            );
            IncomeRateLine.Bonus.Add(LevelUpBoostBonus);

            if (ManagerBoostValue > 1)
            {
                SubTooltipTextAppearance ManagerBoostBonus = new SubTooltipTextAppearance(
                    new LocalizedField("Tooltip_PlayerIncome_BonusAds",
                     ManagerBoostValue, ManagerRemainingBoostTime)
                );
                IncomeRateLine.Bonus.Add(ManagerBoostBonus);
            }

            SubTooltipLineAppearance negociateTimeLine = new SubTooltipLineAppearance(
                "Tooltip_Negociation_Time",
                new LocalizedField("Tooltip_PlayerIncome_NegociationTimeTitle"),
                new LocalizedField("Tooltip_PlayerIncome_NegociationTimeFigure", negociationTimeValue)
            );

            // The negotiation bonus note appears only when the level actually changed the delay.
            if (levelUpBonusNegociationTime != 0)
            {
                SubTooltipTextAppearance LevelUpNegociationTime = new SubTooltipTextAppearance(
                        new LocalizedField("Tooltip_PlayerIncome_BonusLevelUpNegociationTime",
                        (Math.Truncate(100 * levelUpBonusNegociationTime) / 100)));
                negociateTimeLine.Bonus.Add(LevelUpNegociationTime);
            }

            // The passive income line has no figure, only its bonus and note lines.
            SubTooltipLineAppearance passiveIncomeLine = new SubTooltipLineAppearance(
                "Tooltip_Passive_Income",
                new LocalizedField("Tooltip_PlayerIncome_PassiveIncomeTitle"), null
            );

            SubTooltipTextAppearance passiveIncomeLevelUpBonus = new SubTooltipTextAppearance(
                new LocalizedField("Tooltip_PlayerIncome_BonusLevelUpIncomeRate", passiveIncomeValue)
            );
            passiveIncomeLine.Bonus.Add(passiveIncomeLevelUpBonus);

            SubTooltipTextAppearance passiveIncomeNote = new SubTooltipTextAppearance(new LocalizedField("Tooltip_PlayerIncome_PassiveIncomeNote"));
            passiveIncomeLine.Bonus.Add(passiveIncomeNote);

            List<SubTooltipLineAppearance> content = new List<SubTooltipLineAppearance> { IncomeRateLine, negociateTimeLine, passiveIncomeLine };
            SubTooltipLayoutAppearance secondCarouselcontent = new SubTooltipLayoutAppearance(content);
            appearance.m_Content.Add(secondCarouselcontent);

            //FOOTER
            SubTooltipLineAppearance NextLevelUpBonus = new SubTooltipLineAppearance(
                BonusCardIndicator,
                new LocalizedField("Tooltip_PlayerIncome_NextLevelUpBonusMainTitle"),
                new LocalizedField(BonusCardTitle)
            );

            // The body text receives the current and next values for the chosen bonus kind.
            SubTooltipTextAppearance nextLevelUpBonusValue = new SubTooltipTextAppearance(
                new LocalizedField(BonusBodyTitle, BonusValueCurrent, BonusValueNext)
            );
            NextLevelUpBonus.Bonus.Add(nextLevelUpBonusValue);

            List<SubTooltipLineAppearance> container = new List<SubTooltipLineAppearance> { NextLevelUpBonus };
            SubTooltipLayoutAppearance lastCarouselcontent = new SubTooltipLayoutAppearance(container);
            appearance.m_Content.Add(lastCarouselcontent);
            #endregion
        }

        /// <summary>
        /// Compares milliseconds since the last club-details edit with the wait for the current
        /// edit count. Once that wait has passed, plain cost text is shown. Otherwise a decrease
        /// note is added, with the time text from GetStringDateBetween.
        /// </summary>
        public void FillClubDetailsUpdateCostAppearance(MainTooltipAppearance appearance)
        {
            long TimeSinceLastModif = DorrobexDate.NowLong - m_SelectedClubGSH.LastTimeUpdateClubDetails;
            // The cost entry is chosen by the number of edits done so far, and its seconds become
            // milliseconds. Example: 3600 seconds gives 3,600,000 ms.
            long TimeToWait = Config.GetCH<ClubEconomicCH>().GetCostByUpdateNumber(m_SelectedClubGSH.ClubDetailsModificationDone).NbSecondsToDecreaseCost * 1000;
            if (TimeSinceLastModif >= TimeToWait)
            {
                SubTooltipTextAppearance header = new SubTooltipTextAppearance(
                    new LocalizedField("Tooltip_ClubDetails_InformationUpdateCost")
                );
                appearance.m_Content.Add(header);
            }
            else
            {
                SubTooltipComplexTextAppearance header = new SubTooltipComplexTextAppearance(
                    new LocalizedField("Tooltip_ClubDetails_InformationUpdateCost1"),
                    null,
                    null,
                    new LocalizedField("Tooltip_ClubDetails_UpdateCostDecrease", DorrobexDate.GetStringDateBetween(TimeSinceLastModif, TimeToWait)), null
                );
                appearance.m_Content.Add(header);
            }
        }
    }
}
