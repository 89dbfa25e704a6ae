/*
 * Drives the club-details, club-colours and share screens by tapping through a started session.
 * Each outcome is checked on the active club's save handler, on the SC balance and on the rendered
 * text. The details test depends on a change counter: the price rises after a change and drops
 * back a tier once the delay has passed, and the test moves time by adding to the local user's
 * cheat time. The colours test shows that picks on the colour screen reach the club only when Save
 * is pressed on the details screen. The share test restarts the session so that Home loads from
 * the save.
 */
using System;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using SA.CrossPlatform.Social;
using Xunit;

namespace Game.Tests
{
    /// <summary>Club details (names, logo, cost of a change), its colours, and the share screen.</summary>
    public class ClubTests
    {
        [Fact]
        public void ClubDetailsSaveTheChosenNamesAndLogoAtThePriceShownAndRefuseAChangeTooLittleMoneyCantPay()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            ClubSubGSH club = game.Global.m_ActiveClubsHandlers[0];
            // The first change costs nothing, and the view shows this before any edit. The
            // expected string spans two adjacent text lines of the rendering.
            OpenClubDetails(game, "m_UpdateCostText: Free\n  text   m_UpdatedTimesText: No cash required");
            game.Tap("Lyon");
            game.Tap("Stade");
            // This is the logo entry that the m_LogoKey assertion below expects to be saved as
            // Club_Logo_03.
            game.Tap("m_Prefab(Clone)#3");
            game.Tap("m_SwitchClubNamesButton");
            game.Tap("m_SaveBtn");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ClubDetailsView)")));
            Assert.Contains("m_ClubName: Lyon Stade", game.Screen);
            Assert.Equal("Club_Logo_03", club.Appearance.m_LogoKey);
            // The counter goes from 0 to 1, and that is what makes the next change cost money.
            Assert.Equal(1, club.ClubDetailsModificationDone);

            // After one change, the next one is priced at $225, and the view shows that price in
            // its not-enough-money text.
            OpenClubDetails(game, "m_UpdateCostNotEnoughMoneyText: $225");
            game.Tap("m_LauncherButton");
            // The launcher opens a popup that explains the raised price and how long until it
            // drops, which is 4m here.
            Assert.True(game.WaitForScreen("m_HeaderTitleText: You changed your club's look recently."));
            Assert.Contains("The cost goes down in 4m", game.Screen);
            game.Tap("Nice");
            // Without enough money no Save button is rendered, so the session answers the tap by
            // name with "nothing named".
            Assert.StartsWith("nothing named", game.Run("tap m_SaveBtn"));
            // Cancel drops the Nice pick, so the name saved earlier stays in place.
            game.Tap("m_CancelBtn");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ClubDetailsView)")));
            Assert.Contains("m_ClubName: Lyon Stade", game.Screen);

            // Past the tier's delay the price drops back a tier, and that is what Save charges.
            game.LocalUser.DeltaCheatTime += (long)TimeSpan.FromMinutes(6).TotalMilliseconds;
            // Skipping six minutes also brings up the AFK return popup, which has to be collected
            // before the details button can be tapped.
            Assert.True(game.WaitForScreen("m_IncomeGeneratedString: "));
            game.Tap("m_LetsCollectButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(AFKReturnView)")));
            // The balance is read after the AFK collection, so the equality at the end measures
            // only what Save charges.
            double money = game.Global.User.Currency.GetAmount(CurrencyType.SC);
            OpenClubDetails(game, "m_UpdateCostNotEnoughMoneyText: Free");
            game.Tap("Nice");
            Assert.Contains("m_UpdateCostText: Free", game.Screen);
            game.Tap("m_SaveBtn");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ClubDetailsView)")));
            Assert.Contains("m_ClubName: Nice Stade", game.Screen);
            Assert.Equal(money, game.Global.User.Currency.GetAmount(CurrencyType.SC));
        }

        [Fact]
        public void ClubColorsPickSwapAndHandTheColorsBackToClubDetailsWhichSavesThem()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            ClubSubGSH club = game.Global.m_ActiveClubsHandlers[0];
            // ToArray takes a copy, because the club's live colour list changes when Save runs.
            string[] before = club.Appearance.m_ClubColors.ToArray();
            OpenClubDetails(game, "m_UpdatedTimesText: No cash required");
            game.Tap("Color_2/m_Button");
            Assert.True(game.WaitForScreen("(ClubColorsView)"));
            game.Tap("Color_1/m_Button");
            game.Tap("Red");
            // The colours go through these steps: [c0,c1,c2] becomes [Red,c1,c2] after the pick,
            // [c1,Red,c2] after switch 1-2, and [c1,c2,Red] after switch 2-3. The assertion after
            // Save expects that last order.
            game.Tap("m_Switch12Button");
            game.Tap("m_Switch23Button");
            game.Tap("m_CloseButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ClubColorsView)")));
            // Closing the colour screen leaves the club untouched; the new colours are held until
            // Save on the details screen.
            Assert.Equal(before, club.Appearance.m_ClubColors);

            game.Tap("m_SaveBtn");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ClubDetailsView)")));
            Assert.Equal(new[] { before[1], before[2], "#FF0000FF" }, club.Appearance.m_ClubColors);
            // A save that changes only the colours keeps the default club name.
            Assert.Equal("FC Hometown", club.ClubName);

            // Selecting colour slots without a pick is no change: no Save is offered, so nothing is charged.
            game.Global.User.Currency.Add(CurrencyType.SC, 100000);
            OpenClubDetails(game, "m_UpdateCostNotEnoughMoneyText: Free");
            game.Tap("Color_2/m_Button");
            Assert.True(game.WaitForScreen("(ClubColorsView)"));
            game.Tap("Color_3/m_Button");
            game.Tap("m_CloseButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ClubColorsView)")));
            Assert.StartsWith("nothing named", game.Run("tap m_SaveBtn"));
        }

        [Fact]
        public void ShareScreenShowsTheClubAndSharesAScreenshotWithTheMessage()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            // Before a player is bought, Home offers no share button.
            Assert.StartsWith("nothing named", game.Run("tap m_ShareBtn"));
            game.BuyFirstPlayer();
            // Saved with the bought player in place of a starting one: ten players left without a first name.
            Assert.True(game.WaitForSave(s => s.Split("m_FirstName\\\":\\\"\\\"").Length == 11));
            // The restart makes Home load the club from the save written just above.
            game.Restart();
            Assert.True(game.WaitForScreen("(HomeView)"));
            ClubSubGSH club = game.Global.m_ActiveClubsHandlers[0];

            game.Tap("m_ShareBtn");
            Assert.True(game.WaitForScreen("(ShareView)"));
            // The expected rating is floor(base rating for the club's order number + average
            // player rating). For example, a base of 10 and an average of 52.4 give 62.
            Assert.Contains("m_ClubName: FC Hometown\n  text   m_FormationName: 4-4-2\n  text   m_TeamRating: "
                            + (int)Math.Floor(game.Config<ClubEconomicCH>().GetSpecsByClubNumber(club.OrderNumber).BaseRatingValue + club.m_AvailablePlayers.Average(p => p.Rating)) + "\n  text   m_ClubLvl: 1", game.Screen);
            // Splitting on the animator text and subtracting one counts its occurrences: one for
            // each of the 11 players.
            Assert.Equal(11, game.Screen.Split("m_GlobalAnimator: ShareMode").Length - 1);
            game.Tap("m_Back");
            // Home takes taps again once the scene transition is over.
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ShareView)") && !game.Screen.Contains("(SimpleGfxTransitionView)")));

            // The dialog list belongs to the whole process and keeps entries from earlier tests,
            // so only growth past this count is checked.
            int shares = UM_SocialService.ShownShareDialogs.Count;
            game.Tap("m_ShareBtn");
            game.Tap("m_Share");
            Assert.True(game.WaitFor(() => UM_SocialService.ShownShareDialogs.Count > shares));
            Assert.Contains("FC Hometown", UM_SocialService.ShownShareDialogs.Last().Text);
            Assert.Single(UM_SocialService.ShownShareDialogs.Last().Images);
            // Once the share dialog is shown, the game returns to Home.
            Assert.True(game.WaitForScreen("(HomeView)"));
        }

        /// <summary>Opens ClubDetails and waits for SHOWN, which its display sets a frame after it opens (and resets the carousels then).</summary>
        private static void OpenClubDetails(GameSession game, string shown)
        {
            game.Tap("m_ClubDetailsButton");
            // The exception carries the current screen text, so a failed wait shows what was
            // rendered at that moment.
            if (!game.WaitForScreen(shown)) throw new TimeoutException(game.Screen);
        }
    }
}
