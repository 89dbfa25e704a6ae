using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Xunit;

namespace Game.Tests
{
    /// <summary>The core loop on Home: buying a first player, revenue, collecting.</summary>
    public class HomeTests
    {
        [Fact]
        public void BoughtPlayerEarnsMoneyThatASwipeCollectsIntoTheClubsCurrency()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.Tap("m_PlayerDetailsButton#2");
            game.Tap("m_BuyButton#1");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(TransferView)")));
            PlayerSubGSH bought = game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers.Single(p => !p.IsFtuePlayer);
            Assert.True(game.WaitFor(() => bought.AvailableAmount > 0, 12));
            Assert.True(game.WaitFor(() => CardText(game, bought.ShortedName, "m_SoftCurrencyAmount") != "0"), game.Screen);

            double before = game.Global.User.Currency.GetAmount(CurrencyType.SC);
            double pending = bought.AvailableAmount;
            game.Run("swipe " + bought.ShortedName);
            Assert.Equal(0, bought.AvailableAmount);
            Assert.InRange(game.Global.User.Currency.GetAmount(CurrencyType.SC) - before, pending, pending + 1);
            Assert.True(game.WaitFor(() => game.Screen.Contains("m_CurrencySC: " + game.Global.User.Currency.GetDisplayForm(game.Global.User.Currency.GetAmount(CurrencyType.SC)))), game.Screen);
        }

        /// <summary>A text of the card that shows this player's name.</summary>
        private static string CardText(GameSession game, string player, string textName)
        {
            string card = game.Screen.Split(" -- PlayerCardSubView").First(c => c.Contains("m_PlayerName: " + player + "\n"));
            string line = card.Split('\n').First(l => l.Contains("text   " + textName + ": "));
            return line.Substring(line.IndexOf(": ") + 2);
        }
    }
}
