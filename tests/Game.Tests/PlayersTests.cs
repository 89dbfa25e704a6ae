/*
 * Drives a started game through a player's details view, skill training, level-up bonuses, the
 * income tooltip and the transfer market, checking both the rendered screen text and the live game
 * state. Each test starts its own session, and four of the five begin with OpenBoughtPlayer, which
 * picks a country, buys a market player and opens his details. Expected figures are recomputed
 * from the configuration and the revenue controller rather than written as constants, so
 * ExpectedRating and the cost sums follow configuration changes. Screen text is matched on its
 * "field: value" lines, and sub-views are told apart by the " -- " marker that precedes each one.
 */
using System;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Xunit;

namespace Game.Tests
{
    /// <summary>A player's details, skill training, level-ups, the income tooltip and the transfer market.</summary>
    public class PlayersTests
    {
        [Fact]
        public void TappingACardShowsThePlayersDetailsThatCloseByTheButtonOrTheBackground()
        {
            using GameSession game = GameSession.Start();
            PlayerSubGSH player = OpenBoughtPlayer(game);
            // The expected income uses the same boosted rate and display formatting as the revenue
            // controller, so the check does not depend on number formatting; the details view adds
            // " /s" with a space.
            RevenueGenerationMC revenue = game.Router.m_ControllerMediators.GetMC<RevenueGenerationMC>();
            string income = revenue.GetDisplayForm(revenue.GetPlayerIncomeRateWithBoosts(player.Club, player));
            Assert.Contains("m_PlayerName: " + player.Name + "\n", game.Screen);
            Assert.Contains("m_OverallRating: " + ExpectedRating(game, player) + "\n", game.Screen);
            Assert.Contains("m_IncomeRate: " + income + " /s", game.Screen);
            // Splitting on the sub-view marker gives one more piece than there are markers, so
            // subtracting one counts the skill rows: seven pieces mean exactly six rows.
            Assert.Equal(6, game.Screen.Split(" -- SkillSubView").Length - 1);
            // A first skill at level 1 with the x1 count shows a $23 cost and +$1/s; the second
            // argument prints the whole screen when the match fails.
            Assert.True(game.Screen.Contains("m_AttributeText: " + FirstSkillName(game, player) + "\n  text   m_SoftCurrencyText: $23\n  text   m_TrainCountText: Train (x1)\n  text   m_IncomeRateText: +$1/s"), game.Screen);

            // Closing works through both the close button and the background; reopening from the
            // player's short name in between shows that the card still responds after a close.
            game.Tap("m_CloseDetailsButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(PlayerDetailsView)")));
            game.Tap(player.ShortedName);
            Assert.True(game.WaitForScreen("(PlayerDetailsView)"));
            game.Tap("m_ViewBackground");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(PlayerDetailsView)")));
        }

        [Fact]
        public void TrainingASkillSpendsItsCostForTheChosenCountUpToTheCapAndTooLittleMoneyChangesNothing()
        {
            using GameSession game = GameSession.Start();
            PlayerSubGSH player = OpenBoughtPlayer(game);
            int rating = player.Rating;
            CurrencyContainerSubGSH currency = game.Global.User.Currency;
            // The session starts with no soft currency, so this tap cannot be paid for and must
            // leave the first skill at its starting level 1.
            Assert.Equal(0, currency.GetAmount(CurrencyType.SC));
            game.Run("tap SkillSubView(Clone)");
            Assert.Equal(1, player.GetSkillLevel(0));

            currency.Add(CurrencyType.SC, 100000);
            // Choosing x10 is stored on the user as a level factor of 10 and is reflected in the
            // button text.
            game.Tap("Count_x10");
            Assert.Equal(10, game.Global.User.PlayerLevelFactor);
            Assert.True(game.WaitForScreen("m_TrainCountText: Train (x10)"));
            // The expected cost sums the per-level costs for levels 1 to 10 of skill 0, which are
            // the ten steps from level 1 to 11; the balance is then compared to three decimal
            // places because the costs are doubles.
            double cost = Enumerable.Range(1, 10).Sum(level => Mediators(game).GetMC<RevenueGenerationMC>()
                .GetCostToLevelUpSkill(player.Club.OrderNumber, player.Rank, player.ConfigPosition.ID, 0, level));
            game.Tap("SkillSubView(Clone)");
            Assert.Equal(11, player.GetSkillLevel(0));
            Assert.Equal(100000 - cost, currency.GetAmount(CurrencyType.SC), 3);
            // Ten trainings are expected to bring the player to level 3 with 3 xp left over.
            Assert.Equal(3, player.Level);
            Assert.Equal(3, player.Xp);

            game.Tap("Count_Max");
            game.Tap("SkillSubView(Clone)");
            // The cap is the club's maximum skill level times the rank's factor, rounded to the
            // nearest integer; for example, 50 × 0.7 gives 35, and an exact .5 rounds to the even
            // neighbour under Math.Round's default.
            int cap = (int)Math.Round(game.Config<ClubEconomicCH>().GetSpecsByClubNumber(player.Club.OrderNumber).MaxSkillLvl
                                      * player.ConfigEconomicRank.MaxSkillLvlFactor);
            Assert.Equal(cap, player.GetSkillLevel(0));
            // Once the skill is at the cap, its button is rendered as disabled.
            Assert.True(game.WaitForScreen("button SkillSubView(Clone) (disabled)\n  text   m_AttributeText: " + FirstSkillName(game, player)));

            game.Tap("m_CloseDetailsButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(PlayerDetailsView)")));
            // Closing the view shows the raised overall rating on the card, in the same value that
            // the configuration formula gives.
            Assert.True(player.Rating > rating);
            Assert.Contains("m_OverallRating: " + ExpectedRating(game, player) + "\n", game.Screen);
            game.Tap(player.ShortedName);
            // On reopening, Max is still selected and x1 is off, so the chosen count persists
            // between openings.
            Assert.True(game.WaitForScreen("toggle Count_Max [on]"));
            Assert.Contains("toggle Count_x1 [off]", game.Screen);
        }

        [Fact]
        public void ReachingALevelWithABonusShowsTheBonusAndRaisesTheIncome()
        {
            using GameSession game = GameSession.Start();
            PlayerSubGSH player = OpenBoughtPlayer(game);
            RevenueGenerationMC revenue = Mediators(game).GetMC<RevenueGenerationMC>();
            double before = revenue.GetPlayerIncomeRateWithBoosts(player.Club, player);
            // 1000 soft currency covers ten trainings from the starting levels, enough to bring
            // the player to level 3, where a bonus is shown.
            game.Global.User.Currency.Add(CurrencyType.SC, 1000);
            game.Tap("Count_x10");
            game.Tap("SkillSubView(Clone)");
            Assert.Equal(3, player.Level);
            Assert.True(game.WaitForScreen("m_BonusAmountText: +10%"));
            // The new rate must be strictly more than 10% above the old one, so the level bonus
            // adds on top of the skill gains.
            Assert.True(revenue.GetPlayerIncomeRateWithBoosts(player.Club, player) > before * 1.1);
            // The bonus text goes away by itself, without any further tap.
            Assert.True(game.WaitFor(() => !game.Screen.Contains("m_BonusAmountText")));
        }

        [Fact]
        public void TheIncomeTooltipDetailsTheIncomeAndTheNextLevelBonusUntilTheNextTouch()
        {
            using GameSession game = GameSession.Start();
            PlayerSubGSH player = OpenBoughtPlayer(game);
            RevenueGenerationMC revenue = Mediators(game).GetMC<RevenueGenerationMC>();
            // The launcher button toggles the tooltip: this tap opens it and the second tap below
            // closes it.
            game.Tap("m_LauncherButton");
            Assert.True(game.WaitForScreen("(MainTooltipView)"));
            Assert.Contains("m_ContentText: Player income", game.Screen);
            // The tooltip shows the same boosted rate as the details view, but with "/s" attached
            // without a space.
            Assert.Contains("m_SubTitleText: Income rate\n  text   m_FigureSubTitleText: "
                            + revenue.GetDisplayForm(revenue.GetPlayerIncomeRateWithBoosts(player.Club, player)) + "/s", game.Screen);
            Assert.Contains("m_SubTitleText: Passive income", game.Screen);
            Assert.Contains("m_SubTitleText: Next level bonus\n  text   m_FigureSubTitleText: Income rate", game.Screen);

            game.Tap("m_LauncherButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(MainTooltipView)")));
        }

        [Fact]
        public void TheMarketOffersABatchPerRankThatTheTimerOrAnAdRenewsAndBuyingReplacesThePlayer()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            ClubSubGSH club = game.Global.m_ActiveClubsHandlers[0];
            double money = game.Global.User.Currency.GetAmount(CurrencyType.SC);
            // The second details button opens the market on rank 1, with a refresh timer showing 2
            // minutes.
            game.Tap("m_PlayerDetailsButton#2");
            Assert.True(game.WaitForScreen("(TransferView)"));
            Assert.True(game.WaitForScreen("m_TimerText: New players in 2m"));
            Assert.Contains("m_RankText: 1\n  state  m_Animator: IsSelected", game.Screen);

            // On rank 2, six offers cost $600 each; with only the starting money, the buy leaves
            // the market open and the balance unchanged.
            game.Tap("2");
            Assert.True(game.WaitForScreen("m_RankText: 2\n  state  m_Animator: IsSelected"));
            Assert.True(game.WaitFor(() => MarketNames(game).Length == 6 && game.Screen.Contains("m_CostText: $600")));
            game.Tap("m_BuyButton#1");
            Assert.Contains("(TransferView)", game.Screen);
            Assert.Equal(money, game.Global.User.Currency.GetAmount(CurrencyType.SC));

            string[] batch = MarketNames(game);
            // The new-batch button draws six offers whose names differ, as a sequence, from the
            // previous batch.
            game.Tap("m_NewBatchPlayerButton");
            Assert.True(game.WaitFor(() => MarketNames(game).Length == 6 && !MarketNames(game).SequenceEqual(batch)));
            batch = MarketNames(game);
            // Moving the cheat clock 3 minutes ahead passes the 2-minute timer, so the batch
            // renews again without a tap.
            game.LocalUser.DeltaCheatTime += (long)TimeSpan.FromMinutes(3).TotalMilliseconds;
            Assert.True(game.WaitFor(() => MarketNames(game).Length == 6 && !MarketNames(game).SequenceEqual(batch)));

            game.Tap("1");
            Assert.True(game.WaitForScreen("m_CostText: $100"));
            // The first offer's rating line is captured before buying: index 1 of the split is the
            // text of the first offer sub-view.
            string offered = game.Screen.Split(" -- PlayerReplacementSubView")[1].Split('\n').First(l => l.Contains("m_OverallRating: "));
            // The squad is copied beforehand so the one player who leaves can be found after the
            // purchase.
            PlayerSubGSH[] squad = club.m_AvailablePlayers.ToArray();
            game.Tap("m_BuyButton#1");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(TransferView)")));
            // Exactly one old player is gone and exactly one non-FTUE player is present; the
            // newcomer takes over the replaced player's jersey number.
            PlayerSubGSH replaced = squad.Single(p => !club.m_AvailablePlayers.Contains(p));
            PlayerSubGSH bought = club.m_AvailablePlayers.Single(p => !p.IsFtuePlayer);
            Assert.Equal(replaced.JerseyNumber, bought.JerseyNumber);
            Assert.EndsWith("m_OverallRating: " + ExpectedRating(game, bought), offered);
            // A rank 1 player costs $100, taken from the balance read before the market opened.
            Assert.Equal(money - 100, game.Global.User.Currency.GetAmount(CurrencyType.SC));
            Assert.True(game.WaitForScreen("m_PlayerName: " + bought.ShortedName + "\n"));

            // From the details view, Replace opens the market, Return goes back to the details
            // view, and Back to home closes both views.
            game.Tap(bought.ShortedName);
            game.Tap("m_ReplaceButton");
            Assert.True(game.WaitForScreen("(TransferView)"));
            game.Tap("m_ReturnButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(TransferView)")));
            Assert.Contains("(PlayerDetailsView)", game.Screen);
            game.Tap("m_ReplaceButton");
            Assert.True(game.WaitForScreen("(TransferView)"));
            game.Tap("m_BackToHomeScreenButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(TransferView)") && !game.Screen.Contains("(PlayerDetailsView)")));
        }

        private static MediatorControllerGroup Mediators(GameSession game) =>
            game.Router.m_ControllerMediators;

        /// <summary>Buys the first market player for an FTUE card and opens his details from Home.</summary>
        private static PlayerSubGSH OpenBoughtPlayer(GameSession game)
        {
            // After this, the club holds the starting FTUE players plus the single bought player.
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            // Single throws unless exactly one non-FTUE player exists, so this also checks that
            // the purchase produced one player.
            PlayerSubGSH player = game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers.Single(p => !p.IsFtuePlayer);
            game.Tap(player.ShortedName);
            // Seven pieces mean six "m_TrainCountText" lines, one per skill row, so the view is
            // fully built; on timeout, the exception carries the screen text.
            if (!game.WaitFor(() => game.Screen.Split("m_TrainCountText").Length == 7)) throw new TimeoutException(game.Screen);
            return player;
        }

        /// <summary>The shown name of the player's first skill, which depends on his position.</summary>
        private static string FirstSkillName(GameSession game, PlayerSubGSH player) =>
            game.Config<TeamEconomicCH>().GetAppearanceBySkillID(0, player.ConfigPosition.AppearanceSkillCategory).SkillName.Translate();

        /// <summary>The rating the configuration gives: the rank's base plus, per skill, its position factors weighted by the rank's increase.</summary>
        private static int ExpectedRating(GameSession game, PlayerSubGSH player)
        {
            // The rank's specs supply both the base rating and the per-skill weight.
            PlayerEconomicSubCH rank = game.Config<PlayerEconomicCH>().GetSpecsByRank(player.Rank);
            return (int)Math.Floor(rank.RatingBaseValue + Enumerable.Range(0, player.SkillCount).Sum(skill =>
            {
                PositionsFactorsSubCH factors = game.Config<TeamEconomicCH>().GetPositionFactorsByID(player.ConfigPosition.FactorsIds[skill]);
                // Each skill adds increase × (base factor + increase factor × (level − 1)), and
                // the total is floored; for example, base 40, increase 2, factors 1 and 0.5 and a
                // skill at level 3 give 40 + 2 × 2 = 44 from that skill.
                return rank.RatingIncreaseValue * (factors.FootBallSkillRatingBaseFactor + factors.FootBallSkillRatingIncreaseFactor * (player.GetSkillLevel(skill) - 1));
            }));
        }

        /// <summary>The names of the players on offer in the market.</summary>
        private static string[] MarketNames(GameSession game) =>
            game.Screen.Split(" -- PlayerReplacementSubView").Skip(1)
                .Select(offer => offer.Split('\n').First(l => l.Contains("m_PlayerName: "))).ToArray();
    }
}
