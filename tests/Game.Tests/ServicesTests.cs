/*
 * Checks the service layer directly: an analytics screen event must be logged by both of its
 * actors with the player parameters, the drive helper must read a JSON file from a local folder
 * and report a missing one, and the internet check must follow a loopback server as it goes up and
 * down. The drive test runs without a game session and restores the folder setting and deletes its
 * temporary files in a finally block.
 */
using System.IO;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script.utils;
using Assets.Scripts.Game.MediatorControllers;
using FootballClub.Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The third-party services as the preload chain and the screens call them.</summary>
    public class ServicesTests
    {
        [Fact]
        public void AnalyticsEventReachesItsActorsWithTheCommonPlayerParameters()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            // Only log lines written after this count are inspected.
            int logged = Debug.History.Count;
            game.Router.Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.Home);
            string[] sent = Debug.History.Skip(logged).ToArray();
            Assert.Contains(sent, l => l.StartsWith("[Firebase Analytics] event") && l.Contains("currencySCRaw"));
            Assert.Contains(sent, l => l.StartsWith("[GameAnalytics]"));
        }

        [Fact]
        public void GoogleDriveHelperReturnsAFilesJsonWithItsDriveId()
        {
            // A unique temporary folder keeps runs apart.
            string folder = Path.Combine(Path.GetTempPath(), "drive-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            File.WriteAllText(Path.Combine(folder, "Configs", "Clubs.json"), "{\"m_ClubAtStart\":1}");
            GoogleDriveSettings.LocalFolder = folder;
            try
            {
                GoogleDriveResult result = null;
                string error = null;
                GoogleDriveHelper.GetJsonContentByPath("Configs/Clubs.json", r => result = r, e => error = e);
                // Results come back through callbacks, so the engine is pumped until one of them
                // fires or 5 seconds pass.
                Engine.RunUntil(() => result != null || error != null, 5f);
                Assert.Null(error);
                Assert.Equal("{\"m_ClubAtStart\":1}", result.value);
                Assert.Contains("\"driveId\"", result.AddFileIDToJsonFields());

                // A missing path must reach the error callback.
                GoogleDriveHelper.GetJsonContentByPath("Configs/Missing.json", r => result = null, e => error = e);
                Engine.RunUntil(() => error != null, 5f);
                Assert.NotNull(error);
            }
            finally
            {
                GoogleDriveSettings.LocalFolder = null;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void InternetCheckFollowsTheServerItPingsOnThisMachine()
        {
            using LoopbackServer server = LoopbackServer.Start();
            using GameSession game = GameSession.Start(pingUrl: server.Url);
            Assert.True(game.WaitForScreen("CountryChoiceView"));
            ServicesMC services = game.Router.m_ControllerMediators.GetMC<ServicesMC>();
            // A 0.1 s ping interval makes the check react quickly.
            services.m_PingInterval = 0.1f;
            bool? changed = null;
            services.OnInternetAvailabilityChanged += online => changed = online;
            Assert.True(game.WaitFor(() => services.InternetAvailability));

            server.Dispose();
            Assert.True(game.WaitFor(() => !services.InternetAvailability));
            // The event must have been raised with false; it would stay null if never raised, and
            // Assert.False fails on null.
            Assert.False(changed);
        }
    }
}
