/*
 * Covers the first play through taps on a started session. The flag tapped on the country choice
 * is confirmed and then validated into an FTUE club. Squad cards match the players, and buying a
 * player unlocks a formation that moves a card and is saved. A bought player's earnings are
 * collected by a swipe. The AFK popup shows the offline income and can double it by an ad, and the
 * ad boost raises the income rate. Each check compares the rendered text with the save handlers,
 * the currency or the save string.
 */
using System;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.MediatorControllers;
using Xunit;

namespace Game.Tests
{
    /// <summary>First play: country choice, Home, revenue and collecting, Header, Footer, AFK return, ad boost.</summary>
    public class HomeTests
    {
        [Fact]
        public void CountryChoiceConfirmsTheTappedFlagAndValidatingSetsUpTheClub()
        {
            using GameSession game = GameSession.Start();
            Assert.True(game.WaitForScreen("(CountryChoiceView)"));
            // Consent is given first, before any flag is tapped.
            game.Tap("m_AgreeButton");
            game.Tap("Spain");
            Assert.Contains("m_ConfirmContent: Country: Spain. Confirm?", game.Screen);
            Assert.Contains("m_ViewAnimator: ShowConfirmationPopup", game.Screen);
            game.Tap("m_CancelButton");
            Assert.DoesNotContain("ShowConfirmationPopup", game.Screen);
            game.Tap("France");
            Assert.Contains("m_ConfirmContent: Country: France. Confirm?", game.Screen);
            // The toggle state, [on] or [off], is rendered on the line just above each country
            // label.
            Assert.Contains("[on]\n  text   Label: France", game.Screen);
            Assert.Contains("[off]\n  text   Label: Spain", game.Screen);
            Assert.Contains("[off]\n  text   Label: United Kingdom", game.Screen);

            game.Tap("m_ValidateButton");
            Assert.True(game.WaitForScreen("(HomeView)"));
            FtueCH ftue = game.Config<FtueCH>();
            var club = game.Global.m_ActiveClubsHandlers[0];
            Assert.Equal("FR", club.CountryTag);
            // Validating the country creates eleven starting players together with the FTUE
            // formation, logo and SC.
            Assert.Equal(11, club.m_AvailablePlayers.Count);
            Assert.Equal(ftue.FormationID, club.FormationID);
            Assert.Equal(ftue.ClubAppearance.m_LogoKey, club.Appearance.m_LogoKey);
            Assert.Equal(ftue.InitialSC, game.Global.User.Currency.GetAmount(CurrencyType.SC));
            Assert.True(game.Global.Ftue.GetFtueCheck(FtueCheckTypes.CountrySelection).IsCompleted);
        }

        [Fact]
        public void SquadCardsShowTheirPlayersAndTheFormationUnlocksMovesTheCardsAndIsSaved()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            var club = game.Global.m_ActiveClubsHandlers[0];
            foreach (PlayerSubGSH player in club.m_AvailablePlayers)
            {
                Assert.Contains("m_PlayerName: " + player.ShortedName + "\n", game.Screen);
                // A starting player's name comes from the country of his flag.
                Assert.Contains(player.Name, game.Config<PlayerGenerationCH>().Data.m_CountryClub.Find(c => c.m_ClubCountryTag == player.Country).m_FtuePlayerNames);
            }
            // The 4-3-3 Attack formation is not offered until a player has been bought.
            Assert.DoesNotContain("4-3-3 Attack", game.Screen);
            FtueManagementMC ftue = game.Router.m_ControllerMediators.GetMC<FtueManagementMC>();
            // The FTUE has to reach the BuyPlayer step before BuyFirstPlayer runs.
            Assert.True(game.WaitFor(() => ftue.CurrentFtueStep?.Type == FtueCheckTypes.BuyPlayer));

            game.BuyFirstPlayer();
            Assert.True(game.WaitForScreen("Label: 4-3-3 Attack"), game.Screen);
            // Finds the card that shows the eleventh player's name, so its position can be
            // compared after the formation changes.
            var card = game.Router.GetComponentsInChildren<Assets.Scripts.Game.ViewController.Player.Card.PlayerCardSubView>()
                .First(c => c.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text == club.m_AvailablePlayers[10].ShortedName));
            UnityEngine.Vector3 before = card.transform.position;
            game.Tap("4-3-3 Attack");
            // Choosing the new formation moves the card away from where it was.
            Assert.True(game.WaitFor(() => card.transform.position != before));
            int formation = club.FormationID;
            Assert.NotEqual(game.Config<FtueCH>().FormationID, formation);
            // The club JSON is stored inside the save as an escaped string, hence the escaped
            // quotes in the key.
            Assert.True(game.WaitForSave(s => s.Contains("\\\"m_FormationID\\\":" + formation)));
        }

        [Fact]
        public void BoughtPlayerEarnsMoneyThatASwipeCollectsIntoTheClubsCurrency()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            PlayerSubGSH bought = game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers.Single(p => !p.IsFtuePlayer);
            // Waits up to 12 for the bought player to earn something.
            Assert.True(game.WaitFor(() => bought.AvailableAmount > 0, 12));
            Assert.True(game.WaitFor(() => CardText(game, bought.ShortedName, "m_SoftCurrencyAmount") != "0"));

            double before = game.Global.User.Currency.GetAmount(CurrencyType.SC);
            double pending = bought.AvailableAmount;
            // The swipe collects the earnings without opening the player's details.
            game.Run("swipe " + bought.ShortedName);
            Assert.Equal(0, bought.AvailableAmount);
            Assert.DoesNotContain("(PlayerDetailsView)", game.Screen);
            double after = game.Global.User.Currency.GetAmount(CurrencyType.SC);
            // The range allows one more tick of income between reading pending and swiping.
            Assert.InRange(after - before, pending, pending + 1);
            Assert.True(game.WaitForScreen("m_CurrencySC: " + game.Global.User.Currency.GetDisplayForm(after)));
            Assert.True(game.WaitForSave(s => s.Contains("m_Amount\\\":" + after)));
        }

        [Fact]
        public void AfterTimeAwayTheAfkPopupShowsTheIncomeAndCollectingPaysItDoubledByAnAd()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            PlayerSubGSH bought = game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers.Single(p => !p.IsFtuePlayer);
            // Ten minutes of skipped time bring up the AFK popup, which shows them as 10m.
            game.LocalUser.DeltaCheatTime += (long)TimeSpan.FromMinutes(10).TotalMilliseconds;

            Assert.True(game.WaitForScreen("(AFKReturnView)"));
            Assert.Contains("m_TimeOfflineText: 10m", game.Screen);
            double income = game.Global.AfkRevenueAmount;
            Assert.True(income > 0);
            Assert.Contains("m_IncomeGeneratedString: " + game.Global.User.Currency.GetDisplayForm(income), game.Screen);

            bought = game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers.Single(p => !p.IsFtuePlayer);
            // pending is read while the popup is still open, before anything is collected.
            double pending = bought.AvailableAmount;
            game.Tap("m_MultiplyAvailableButton");
            Assert.True(game.WaitForScreen("m_IncomeGeneratedString: " + game.Global.User.Currency.GetDisplayForm(income * 2)));
            game.Tap("m_LetsCollectButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(AFKReturnView)")));
            // The AFK income goes into the player's available amount rather than into SC; after
            // the ad doubles it, collecting leaves p as 2p.
            Assert.Equal(pending * 2, bought.AvailableAmount, 3);
            // Collecting resets the stored time away to zero.
            Assert.Equal(0, game.Global.AfkTime);
        }

        [Fact]
        public void GlobalBoostAdStartsTheBoostAndWatchingMoreExtendsIt()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            var boost = game.Global.GlobalBoost;
            var club = game.Global.m_ActiveClubsHandlers[0];
            PlayerSubGSH bought = club.m_AvailablePlayers.Single(p => !p.IsFtuePlayer);
            RevenueGenerationMC revenue = game.Router.m_ControllerMediators.GetMC<RevenueGenerationMC>();
            // This is the rate before the boost, used as the base for the comparison below.
            double income = revenue.GetPlayerIncomeRateWithBoosts(club, bought);
            game.Tap("m_AdsWatchButton");
            Assert.True(game.WaitFor(() => !boost.IsOver));
            // While the boost runs, the player's rate equals the base rate times BoostFactor.
            Assert.Equal(income * boost.BoostFactor, revenue.GetPlayerIncomeRateWithBoosts(club, bought), 6);
            Assert.Equal(1, game.Global.GlobalBoostIndex);
            // The boost timer shows 4m just after it starts.
            Assert.True(game.WaitForScreen("m_TimerTxt: 4m"));
            Assert.Contains("m_FactorTxt: x" + boost.BoostFactor, game.Screen);

            long duration = boost.Duration;
            game.Tap("m_AdsWatchMoreButton");
            // Watching another ad makes the boost last longer.
            Assert.True(game.WaitFor(() => boost.Duration > duration));
        }

        /// <summary>A text of the card that shows this player's name.</summary>
        private static string CardText(GameSession game, string player, string textName)
        {
            // Splits the rendering into one chunk per card and takes the chunk whose name line
            // ends right after the name, so names that share a prefix don't match.
            string card = game.Screen.Split(" -- PlayerCardSubView").First(c => c.Contains("m_PlayerName: " + player + "\n"));
            string line = card.Split('\n').First(l => l.Contains("text   " + textName + ": "));
            // The + 2 skips the ": " that separates the text name from its value.
            return line.Substring(line.IndexOf(": ") + 2);
        }
    }
}
