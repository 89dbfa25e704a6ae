using System.IO;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.FireBase;
using Assets.LorriTra.Addons.Scripts.Services.Misc;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script.utils;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using FootballClub.Host;
using SA.Android.App;
using SA.CrossPlatform.Notifications;
using SA.CrossPlatform.Social;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The third-party services as the preload chain and the screens call them.</summary>
    public class ServicesTests
    {
        [Fact]
        public void PreloadSignsInLoadsTheSaveAndRecognisesATestDevice()
        {
            using GameSession game = GameSession.Start(testDevice: true);
            Assert.True(game.WaitForScreen("CountryChoiceView"));
            Assert.False(string.IsNullOrEmpty(game.Router.Services.Get<FireBaseTP>().CurrentUserToken));
            Assert.True(game.LocalUser.IsTestDevice);
            Assert.True(MediatorControllerGroup.m_GUIEnabled);
            Assert.True(game.Router.Services.Get<AdsTP>().IsAvailable);
        }

        [Fact]
        public void RewardedAdEndsInSuccessAndInFailureWhenNoAdIsAvailable()
        {
            using GameSession game = GameSession.Start();
            Assert.True(game.WaitForScreen("CountryChoiceView"));
            game.LocalUser.GDPRState = GDPRState.Accepted;
            var user = game.Router.m_ControllerMediators.GetMC<UserManagementMC>();
            var context = game.Config<AdsServiceCH>().GetContext(AdsServiceCH.AdPlacement.RV_GlobalBoost);
            string result = null;
            AdsCallbacks callbacks = new AdsCallbacks(s => result = "success", c => result = "cancel", e => result = "error");

            user.LaunchAdGDPR(context, callbacks);
            Assert.True(game.WaitFor(() => result != null));
            Assert.Equal("success", result);

            IronSourceStandIn.RewardedVideoAvailable = false;
            try
            {
                result = null;
                user.LaunchAdGDPR(context, callbacks);
                Assert.True(game.WaitFor(() => result != null));
                Assert.Equal("error", result);
            }
            finally
            {
                IronSourceStandIn.RewardedVideoAvailable = true;
            }
        }

        [Fact]
        public void AnalyticsEventReachesItsActorsWithTheCommonPlayerParameters()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            int logged = Debug.History.Count;
            game.Router.Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.Home);
            string[] sent = Debug.History.Skip(logged).ToArray();
            Assert.Contains(sent, l => l.StartsWith("[Firebase Analytics] event") && l.Contains("currencySCRaw"));
            Assert.Contains(sent, l => l.StartsWith("[GameAnalytics]"));
        }

        [Fact]
        public void MiscServicesShareMailRateScheduleNotificationsAndGiveTheVersion()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            MiscTP misc = game.Router.Services.Get<MiscTP>();
            int shares = UM_SocialService.ShownShareDialogs.Count, mails = UM_SocialService.ShownMailDialogs.Count;
            int intents = AN_Activity.StartedIntents.Count;

            misc.TestShare();
            Assert.True(game.WaitFor(() => UM_SocialService.ShownShareDialogs.Count > shares));
            Assert.NotEmpty(UM_SocialService.ShownShareDialogs.Last().Images);
            Assert.Contains("FC", UM_SocialService.ShownShareDialogs.Last().Text);

            game.Router.m_ControllerMediators.GetMC<ServicesMC>().ShareEmailCustomerSupport();
            Assert.True(game.WaitFor(() => UM_SocialService.ShownMailDialogs.Count > mails));
            Assert.Contains("Version: v" + Application.version, UM_SocialService.ShownMailDialogs.Last().Text);

            misc.ShowAppRating();
            Assert.True(game.WaitFor(() => AN_Activity.StartedIntents.Count > intents));
            Assert.Contains("market://details?id=" + Application.identifier, AN_Activity.StartedIntents.Last().Data.OriginalString);

            misc.RemoveNotifs();
            misc.ScheduleNotification("Come back!", 60, "Club");
            Assert.True(game.WaitFor(() => UM_NotificationCenter.Client.PendingNotifications.Count == 1));
            misc.RemoveNotifs();
            Assert.Empty(UM_NotificationCenter.Client.PendingNotifications);
            Assert.Equal("v" + Application.version, misc.BuildVersion);
        }

        [Fact]
        public void GoogleDriveHelperReturnsAFilesJsonWithItsDriveId()
        {
            string folder = Path.Combine(Path.GetTempPath(), "drive-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            File.WriteAllText(Path.Combine(folder, "Configs", "Clubs.json"), "{\"m_ClubAtStart\":1}");
            GoogleDriveSettings.LocalFolder = folder;
            try
            {
                GoogleDriveResult result = null;
                string error = null;
                GoogleDriveHelper.GetJsonContentByPath("Configs/Clubs.json", r => result = r, e => error = e);
                Engine.RunUntil(() => result != null || error != null, 5f);
                Assert.Null(error);
                Assert.Equal("{\"m_ClubAtStart\":1}", result.value);
                Assert.Contains("\"driveId\"", result.AddFileIDToJsonFields());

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
            services.m_PingInterval = 0.1f;
            bool? changed = null;
            services.OnInternetAvailabilityChanged += online => changed = online;
            Assert.True(game.WaitFor(() => services.InternetAvailability));

            server.Dispose();
            Assert.True(game.WaitFor(() => !services.InternetAvailability));
            Assert.False(changed);
        }
    }
}
