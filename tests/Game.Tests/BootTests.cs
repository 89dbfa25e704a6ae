/*
 * Starts a fresh game session and checks the first launch only through the session's text
 * rendering of the screen, polled with WaitFor. The preload screen must show a percentage and a
 * quote. The country choice must then show the consent and sound views and the three country
 * labels. A services mediator controller must also be registered on the router.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Game.MediatorControllers;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, as `dotnet run --project host` runs it.</summary>
    public class BootTests
    {
        [Fact]
        public void FirstLaunchLoadsThenAsksForConsentAndACountry()
        {
            using GameSession game = GameSession.Start();
            string loading = "";
            // The matched text is kept in loading so that the StartsWith check reads the same
            // frame; reading game.Screen again could already show the next screen.
            Assert.True(game.WaitFor(() => Regex.IsMatch(loading = game.Screen, @"m_PercentageTxt: \d+%(.|\n)*m_QuoteText: \w")));
            Assert.StartsWith("== PreLoad (PreLoadView)", loading);

            Assert.True(game.WaitForScreen("(CountryChoiceView)"));
            // The country choice can be listed while the preload view is still on screen, so the
            // test also waits for the preload view to leave before it reads the screen.
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(PreLoadView)")));
            string screen = game.Screen;
            Assert.Contains("(GDPRView)", screen);
            Assert.Contains("(SoundManagerView)", screen);
            Assert.Contains("Label: France", screen);
            Assert.Contains("Label: Spain", screen);
            Assert.Contains("Label: United Kingdom", screen);
            Assert.NotNull(game.Router.m_ControllerMediators.GetMC<ServicesMC>());
        }
    }
}
