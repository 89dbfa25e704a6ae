/*
 * Exercises the tools of a test device through the session's "gui" command, which presses buttons
 * by label, and its "type" command, which fills numbered text fields. The effects are checked on
 * currency, ranks, FTUE steps, forced events, cheat time and the log share. A second test shows
 * that a normal start has no debug GUI. The last two tests open and close the Debug screen from
 * the footer and route to a controller whose preload fails, so that the error display appears.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.ViewController.Popups;
using SA.CrossPlatform.Notifications;
using SA.CrossPlatform.Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Test-device tools (debug GUI, cheats, log), the Debug screen and the error display.</summary>
    public class DebugTests
    {
        [Fact]
        public void OnATestDeviceTheCheatsAddCurrencyAndXpOnceSkipTimeSetRanksResetFtueForceEventsAndHide()
        {
            using GameSession game = GameSession.Start(testDevice: true);
            game.ChooseCountry("France");
            CurrencyContainerSubGSH currency = game.Global.User.Currency;
            Gui(game, "+", "Cheat");
            // While the cheat panel is open, the EventSystem is disabled, so taps on the screen
            // are refused.
            Assert.Equal("nothing takes a tap on 'm_SettingsButton' (the EventSystem is disabled)", game.Run("tap m_SettingsButton"));
            // SC is the selected currency: its button is disabled, and the refused press doesn't fire later.
            Assert.EndsWith("disabled", game.Run("gui SC"));
            // Selects HC; the amount typed into field 1 is credited to the selected currency when
            // Get is pressed.
            Gui(game, "HC");
            game.Run("type 1 50");
            Gui(game, "Get", "SC");
            Assert.Equal(50, currency.GetAmount(CurrencyType.HC));
            game.Run("type 1 1000");
            Gui(game, "Get");
            // The balance is 1100 rather than 1000 because Get adds to the SC already held.
            Assert.Equal(1100, currency.GetAmount(CurrencyType.SC));
            // Clear sets the selected currency back to zero.
            Gui(game, "Clear");
            Assert.Equal(0, currency.GetAmount(CurrencyType.SC));
            Gui(game, "XP");
            game.Run("type 1 30");
            Gui(game, "Get");
            Assert.Equal(30, currency.GetAmount(CurrencyType.XP));

            // Field 2 holds the rank that "Set rank for all" applies to every player of the club.
            game.Run("type 2 3");
            Gui(game, "Set rank for all");
            Assert.All(game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers, p => Assert.Equal(3, p.Rank));
            // The step is validated first, so that the reset has a completed state to undo.
            game.Global.Ftue.ValidateStep(FtueCheckTypes.FrenzyMode);
            Gui(game, "Reset Frenzy FTUE");
            Assert.False(game.Global.Ftue.GetFtueCheck(FtueCheckTypes.FrenzyMode).IsCompleted);
            Gui(game, "Business");
            // Business forces the third distribution, index 2, as the next collection event.
            Assert.Equal(2, game.Router.m_ControllerMediators.GetMC<ClubManagementMC>().CheckCollectionEventElligibility());

            Gui(game, "+1H", "Add 01:00:00");
            // The time skip restarts the routing, which loads the saved delta again.
            Assert.True(game.WaitFor(() => game.LocalUser.DeltaCheatTime == (long)TimeSpan.FromHours(1).TotalMilliseconds));
            Assert.True(game.WaitForScreen("(AFKReturnView)"));

            // The time skip may have closed the panel, so it is reopened only when the Hide button
            // was not among the buttons of the last frame.
            if (!GUI.LastFrameButtons.Contains("Hide cheat button")) Gui(game, "+", "Cheat");
            Gui(game, "Hide cheat button");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("debug GUI")));
        }

        [Fact]
        public void TheLogAndUserToolsShareRateAndScheduleAndOtherDevicesShowNoDebugGui()
        {
            // The normal-device session gets its own block, so it is disposed before the
            // test-device session starts on the one shared engine.
            using (GameSession player = GameSession.Start())
            {
                player.ChooseCountry("France");
                Assert.DoesNotContain("debug GUI", player.Screen);
                // Without the debug GUI, the gui command reports that there is no such button.
                Assert.StartsWith("no GUI button", player.Run("gui +"));
            }

            using GameSession game = GameSession.Start(testDevice: true);
            game.ChooseCountry("France");
            Gui(game, "+", "Log");
            // An entry is labelled as it was logged, ending in a line break; the share button below repeats it.
            string log = GUI.LastFrameButtons.First(l => l.Contains("countrySelectionScreenValidated")).Replace("\n", " ").Trim();
            int shares = UM_SocialService.ShownShareDialogs.Count;
            // The entry and its share button carry the same label, so "#2" presses the second one,
            // the share button.
            Gui(game, log, log + "#2");
            Assert.True(game.WaitFor(() => UM_SocialService.ShownShareDialogs.Count == shares + 1));
            Assert.Contains("countrySelectionScreenValidated", UM_SocialService.ShownShareDialogs.Last().Text);

            // Opens the User tab, clears the notifications and then schedules one.
            Gui(game, "User", "Clear notifs", "Schedule notif 1");
            Assert.NotEmpty(UM_NotificationCenter.Client.PendingNotifications);
            Gui(game, "App Rating");
            Assert.True(game.WaitForScreen("(AppRatingView)"));
        }

        [Fact]
        public void TheFooterOpensAndClosesTheDebugScreenWhoseClearPrefsButtonClearsTheSaveAndRestartsTheGame()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.Tap("DebugButton");
            // HomeButton closes the Debug screen that DebugButton opened.
            game.Tap("HomeButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(DebugView)")));
            game.Tap("DebugButton");
            game.Tap("ClearPrefsButton");
            Assert.True(game.WaitForScreen("(CountryChoiceView)"));
            // The save is cleared, so the active club is left with an empty squad.
            Assert.Empty(game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers);
        }

        [Fact]
        public void APreloadThatFailsOpensTheErrorDisplayWithItsCode()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            // Routes straight to a screen whose preload fails, without going through any button.
            game.Router.GoTo(new FailingPreloadController());
            Assert.True(game.WaitForScreen("(ErrorDisplayerView)"));
            // The error display shows the error type's name.
            Assert.Contains(ErrorTypes.TimeOut.ToString(), game.Screen);
        }

        private static void Gui(GameSession game, params string[] labels)
        {
            // Each press has to report "pressed", so an unlabelled or disabled button fails the
            // test at that step.
            foreach (string label in labels)
                Assert.StartsWith("pressed", game.Run("gui " + label));
        }

        /// <summary>A screen whose preload reports a time-out.</summary>
        private sealed class FailingPreloadController : DelayViewController<AdErrorView>
        {
            public FailingPreloadController()
            {
                // Uses the AdError view id and the Over route layer, so this screen is laid over
                // the current one.
                ViewID = "AdError";
                RouteLayerType = Route.Over;
            }

            public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
            {
                // The report is completed with TimeOut before the first yield, so the preload
                // fails at once.
                preLoadReport.CompleteProcess(ErrorTypes.TimeOut);
                yield break;
            }
        }
    }
}
