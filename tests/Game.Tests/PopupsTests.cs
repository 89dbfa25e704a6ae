/*
 * Runs the popups and service hooks around Home: settings and their saved toggles, club reset,
 * language switch, GDPR consent, the notification permission popup and its scheduled reminders,
 * popup priority and app rating, the user level-up reward, and the offline ad error. Each test
 * starts a session, reaches Home by choosing a country where the flow needs it, taps controls by
 * name, and then checks screen text, the local user's state and what the platform layer recorded.
 * That record covers debug log history, mail dialogs shown, opened URLs, started intents and
 * pending notifications. The helpers OpenSettings and BuyForFtuePlayer throw a TimeoutException
 * holding the screen text when their wait fails, so a failure shows where the flow stopped.
 */
using System;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Sounds;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.Popups.NPPopup;
using SA.Android.App;
using SA.CrossPlatform.Notifications;
using SA.CrossPlatform.Social;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>Settings, language, GDPR, notifications, rating, popup priority, level-up, ad error, overlay, sound.</summary>
    public class PopupsTests
    {
        [Fact]
        public void SettingsSaveTheTogglesTheSoundFollowsAndHelpPrivacyAndCloseWork()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            // The log is cleared first so that the check below can tell whether opening settings
            // alone logs a music-switch event.
            Debug.History.Clear();
            OpenSettings(game);
            Assert.Contains("m_LanguageName: English\n  text   m_AppVersionText: v" + Application.version + "\n  text   m_RestartClubTitle: FC Hometown", game.Screen);
            Assert.DoesNotContain(Debug.History, l => l.Contains("settingsMusicSwitched"));
            SoundManagerView sound = UnityEngine.Object.FindObjectOfType<SoundManagerView>();
            // Before any toggle, every simple and looping sound effect has a volume above zero.
            Assert.All(sound.m_ConfigSfx.m_ConfigSimpleSfx.Concat(sound.m_ConfigSfx.m_ConfigLoopSfx), sfx => Assert.True(sfx.m_Volume > 0));

            game.Tap("m_SfxToggle");
            game.Tap("m_MusicToggle");
            Assert.False(game.LocalUser.HasSFX);
            Assert.False(game.LocalUser.HasMusic);
            // Turning sound effects off sets every configured effect's volume to 0, for looping
            // effects as well as simple ones.
            Assert.All(sound.m_ConfigSfx.m_ConfigSimpleSfx.Concat(sound.m_ConfigSfx.m_ConfigLoopSfx), sfx => Assert.Equal(0, sfx.m_Volume));
            // Counting the dialogs already shown makes the check look only for the one new mail
            // dialog that the help button opens.
            int mails = UM_SocialService.ShownMailDialogs.Count;
            game.Tap("m_ToHelpButton");
            Assert.True(game.WaitFor(() => UM_SocialService.ShownMailDialogs.Count == mails + 1));

            game.Tap("m_NotificationsToggle");
            // Turning the notifications toggle off here stores NeverAskAgain as the permission
            // popup state.
            Assert.Equal(NPPopupView.NPPopupStates.NeverAskAgain, game.LocalUser.Services.NPPopupStates);
            // The help mail goes to the support recipient and carries the app version in its body.
            Assert.Contains("support@example.com", UM_SocialService.ShownMailDialogs.Last().Recipients);
            Assert.Contains("Version: v" + Application.version, UM_SocialService.ShownMailDialogs.Last().Text);
            game.Tap("m_ToPrivacyButton");
            Assert.Equal("https://example.com/privacy", Application.OpenedUrls.Last());

            game.Tap("m_CloseSettingsButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(SettingsPopUpView)")));
            // The save file stores the settings as a JSON string inside JSON, so the flag appears
            // with escaped quotes.
            Assert.Contains("\\\"m_HasSFX\\\":false", System.IO.File.ReadAllText(System.IO.Path.Combine(game.SaveFolder, "PlayerPrefs.json")));
        }

        [Fact]
        public void ResettingTheClubAsksFirstAndConfirmingRestartsAtCountryChoice()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            OpenSettings(game);
            game.Tap("m_ResetGameButton");
            // Reset asks for confirmation first; cancelling keeps the French club, shown by its FR
            // country tag.
            Assert.True(game.WaitForScreen("m_Text: Do you really want to restart your club?"));
            game.Tap("m_CancelButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(ConfirmationPopUpView)")));
            Assert.Equal("FR", game.Global.m_ActiveClubsHandlers[0].CountryTag);

            game.Tap("m_ResetGameButton");
            // Confirming sends the game back to country choice with the club's player list empty.
            game.Tap("m_ConfirmButton");
            Assert.True(game.WaitForScreen("(CountryChoiceView)"));
            Assert.Empty(game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers);
        }

        [Fact]
        public void ChoosingALanguageAsksForConfirmationAndConfirmingSwitchesTheTexts()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            OpenSettings(game);
            game.Tap("m_Button");
            // The language list must be the top view, so the screen text starts with it.
            Assert.True(game.WaitFor(() => game.Screen.StartsWith("== LanguageSelection (LanguageSelectionView)")));
            game.Tap("Français");
            Assert.True(game.WaitForScreen("m_Text: Change the game's language?"));
            Assert.Contains("m_OldLanguageName: English\n  text   m_NewLanguageName: Français", game.Screen);
            game.Tap("m_CancelButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(LanguageSelectionConfirmationPopUpView)")));
            // Cancelling keeps English as the language shown in settings.
            Assert.Contains("m_LanguageName: English\n", game.Screen);

            game.Tap("Français");
            game.Tap("m_ConfirmButton");
            Assert.True(game.WaitForScreen("m_LanguageName: Français\n"));
            // Confirming stores the "fr" key, and the texts switch at once, as the French title in
            // the reset dialog shows.
            Assert.Equal("fr", game.LocalUser.LanguageKey);
            game.Tap("m_ResetGameButton");
            Assert.True(game.WaitForScreen("m_Title: Recommencer le club"));
        }

        [Fact]
        public void GdprRefusedAtLaunchIsAskedAgainBeforeAnAdAndAgreeingPlaysTheAd()
        {
            using GameSession game = GameSession.Start();
            // The consent view appears at launch, before country choice.
            Assert.True(game.WaitForScreen("(GDPRView)"));
            game.Tap("m_URL2Button");
            Assert.Equal("https://example.com/terms", Application.OpenedUrls.Last());
            game.Tap("m_DisagreeButton");
            // Refusing stores Refused and logs an opt-out line from the attribution service.
            Assert.Equal(GDPRState.Refused, game.LocalUser.GDPRState);
            Assert.Contains(Debug.History, l => l.StartsWith("[Tenjin] opt out params: ip_address"));
            game.ChooseCountry("France");

            // Watching an ad with consent refused asks again; agreeing stores Accepted and plays
            // the ad, whose reward shows up as the global boost no longer being over.
            game.Tap("m_AdsWatchButton");
            Assert.True(game.WaitForScreen("Personalised ads"), game.Screen);
            game.Tap("m_AgreeButton");
            Assert.Equal(GDPRState.Accepted, game.LocalUser.GDPRState);
            Assert.True(game.WaitFor(() => !game.Global.GlobalBoost.IsOver));
        }

        [Fact]
        public void TheNotificationPopupShowsOnceAfterARecruitAndOkAcceptsThroughTheNativePrompt()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.LocalUser.Services.NPPopupStates = NPPopupView.NPPopupStates.Refused;
            // A new session asks for the popup at launch, where it shows nothing: the recruit's popup still comes.
            Assert.True(game.WaitForSave(s => s.Contains("m_NPPopupStates\\\":" + (int)NPPopupView.NPPopupStates.Refused)));
            game.Restart();
            game.BuyFirstPlayer();
            Assert.True(game.WaitForScreen("(NPPopupView)"));
            // The popup counter is 1 after the recruit, and it stays 1 after OK, so accepting does
            // not count as another showing.
            Assert.Equal(1, game.LocalUser.Services.NbNPPopupShown);
            // The NeverAskAgain variant of the popup is not shown on this first showing.
            Assert.DoesNotContain("m_Animator: NeverAskAgain", game.Screen);
            game.Tap("m_ButtonOk");
            Assert.True(game.WaitFor(() => game.LocalUser.Services.NPPopupStates == NPPopupView.NPPopupStates.Accepted));
            Assert.Equal(1, game.LocalUser.Services.NbNPPopupShown);
        }

        [Fact]
        public void PausingWithNotificationsAcceptedSchedulesRemindersWithTheClubAndItsForecast()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            // Leaving the game pauses it, then quits.
            game.Run("quit");
            var pending = UM_NotificationCenter.Client.PendingNotifications;
            ServiceGlobalsCH config = game.Config<ServiceGlobalsCH>();
            long reminders = config.m_NotifHandler[0].TimerReminders.Length;
            // The daily limit is in milliseconds, so dividing by 24, 60, 60 and 1000 gives days;
            // for example, 259200000 ms gives 3 daily notifications.
            long daily = config.m_NotifHandler[1].TimeLimitScheduleDailyNotif / 24 / 60 / 60 / 1000;
            // The expected count is one per timer reminder plus one per day of the daily limit.
            Assert.Equal(reminders + daily, pending.Count);
            // The club reminders carry the club's title, and their body starts with a money
            // amount.
            Assert.Contains(pending, n => n.Content.Title == "FC Hometown 🇫🇷 needs you!" && n.Content.Body.StartsWith("$"));
            Assert.Contains(pending, n => n.Content.Body == "A daily event is waiting for your club!");
            // Resuming the app cancels every pending notification.
            Engine.SendApplicationPause(false);
            Assert.Empty(UM_NotificationCenter.Client.PendingNotifications);

            // Leaving at 23:30: a reminder due before the 9:00-21:00 range waits for the next morning, not a day more.
            game.LocalUser.DeltaCheatTime += (long)(DorrobexDate.Now.Date.AddHours(23.5) - DorrobexDate.Now).TotalMilliseconds;
            Engine.SendApplicationPause(true);
            var basic = UM_NotificationCenter.Client.PendingNotifications.Where(n => n.Content.Title == "FC Hometown 🇫🇷 needs you!").ToList();
            Assert.Equal(reminders, basic.Count);
            // Every club reminder must fire within 12.5 hours, which rules out a reminder pushed
            // back by a full day.
            Assert.All(basic, n => Assert.True(n.FireTime < DateTime.UtcNow.AddHours(12.5)));
        }

        [Fact]
        public void ThePopupWithTheLowestPriorityNumberShowsAndAppRatingYesThenSureOpensTheStore()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            // The extra money pays for the purchases that follow.
            game.Global.User.Currency.Add(CurrencyType.SC, 1000);
            game.BuyFirstPlayer();
            BuyForFtuePlayer(game);
            // Home's focus asks for a popup though none is requested: no cooldown may start from it.
            game.Router.m_ControllerMediators.GetMC<ServicesMC>().ShowPopup();
            // Refused makes the notification popup eligible again.
            game.LocalUser.Services.NPPopupStates = NPPopupView.NPPopupStates.Refused;
            // Raising the play time and moving the session start 1,000,000 ms back ages the
            // session as the popup checks see it.
            game.LocalUser.TotalTimePlayed += 1000;
            game.Global.UserInfos.SessionStartingTime -= 1000000;
            BuyForFtuePlayer(game);
            // With both popups possible, only the notification popup shows, not the app rating
            // one.
            Assert.True(game.WaitForScreen("(NPPopupView)"));
            Assert.DoesNotContain("(AppRatingView)", game.Screen);
            game.Tap("m_ButtonNo");
            // No keeps the Refused state.
            Assert.Equal(NPPopupView.NPPopupStates.Refused, game.LocalUser.Services.NPPopupStates);

            // Moving the clock past the cooldown of priority entry 1, plus one more second, lets
            // the next popup be chosen.
            game.LocalUser.DeltaCheatTime += game.Config<ServiceGlobalsCH>().m_PopupDisplayPrioritiesHandler[1].CooldownPopup + 1000;
            // An income popup appears first and is collected to clear it.
            Assert.True(game.WaitForScreen("m_IncomeGeneratedString: "));
            game.Tap("m_LetsCollectButton");
            game.Global.UserInfos.SessionStartingTime -= 1000000;
            BuyForFtuePlayer(game);
            Assert.True(game.WaitForScreen("(AppRatingView)"));
            int intents = AN_Activity.StartedIntents.Count;
            game.Tap("m_InitialStateYesButton");
            game.Tap("m_WantToRateStateSureButton");
            // Yes and then Sure start exactly one intent, which targets the store page for the
            // app's identifier, and the rating view then closes.
            Assert.True(game.WaitFor(() => AN_Activity.StartedIntents.Count > intents));
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(AppRatingView)")));
            Assert.Equal(intents + 1, AN_Activity.StartedIntents.Count);
            Assert.Contains("market://details?id=" + Application.identifier, AN_Activity.StartedIntents.Last().Data.OriginalString);
        }

        [Fact]
        public void UserLevelUpShowsTheRewardAnAdMultipliesItAndCollectPaysAndUnlocksXp()
        {
            using GameSession game = GameSession.Start();
            game.ChooseCountry("France");
            game.BuyFirstPlayer();
            EconomicGlobalCH levels = game.Config<EconomicGlobalCH>();
            // Adding exactly the xp needed from level 1 to 2 makes the level-up button available.
            game.Router.m_ControllerMediators.GetMC<UserManagementMC>().AddXp(levels.GetXpNeededToLevelUp(1));
            game.Tap("m_LevelUpButton");
            Assert.True(game.WaitForScreen("(UserLevellingPopUpView)"));
            Assert.Contains("m_PreviousLevelText: 1", game.Screen);
            Assert.Contains("m_LevelText: 2", game.Screen);
            double reward = game.Router.m_ControllerMediators.GetMC<ClubManagementMC>().CalculateUserXpLevelUpReward(1);
            // The ad multiplier is the one at index 0 of the level-up reward list.
            int multiplier = game.Config<Assets.Scripts.Game.Data.GameConfigurations.AdsService.AdsServiceCH>().m_ContextVariablesHandler.GetLevelUpRewardMultiplierByIndex(0);

            game.Tap("m_MultiplyAvailableButton");
            Assert.True(game.WaitForScreen("(OverlayView)"));
            SoundManagerView sound = UnityEngine.Object.FindObjectOfType<SoundManagerView>();
            // While the ad overlay is up, every simple sound effect is muted.
            Assert.All(sound.m_ConfigSfx.m_ConfigSimpleSfx, sfx => Assert.Equal(0, sfx.m_Volume));
            Assert.True(game.WaitForScreen("m_RewardText: " + game.Global.User.Currency.GetDisplayForm(reward * multiplier)));
            Assert.DoesNotContain("(OverlayView)", game.Screen);
            // Once the multiplied reward shows, the overlay is gone and the effect volumes are
            // restored.
            Assert.All(sound.m_ConfigSfx.m_ConfigSimpleSfx, sfx => Assert.True(sfx.m_Volume > 0));

            // Balances are read after the ad, so the collect alone must add the multiplied soft
            // reward and the level's hard-currency reward.
            double money = game.Global.User.Currency.GetAmount(CurrencyType.SC), gems = game.Global.User.Currency.GetAmount(CurrencyType.HC);
            game.Tap("m_LetsCollectButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(UserLevellingPopUpView)")));
            Assert.Equal(2, game.Global.User.Level);
            Assert.True(game.WaitForScreen("m_LevelTxt: 2"));
            // Collecting unlocks xp gain and moves the user to level 2, which the Home level text
            // also shows.
            Assert.False(game.Global.User.LockedXPGain);
            Assert.Equal(money + reward * multiplier, game.Global.User.Currency.GetAmount(CurrencyType.SC), 3);
            Assert.Equal(gems + levels.GetLevellingSpecsByLevel(2).LevelUpHCReward, game.Global.User.Currency.GetAmount(CurrencyType.HC));
        }

        [Fact]
        public void WithoutANetworkTheAdsAreOffAndAnAdAskedForShowsItsErrorWhereContactOpensTheSupportMail()
        {
            using GameSession game = GameSession.Start(offline: true);
            game.ChooseCountry("France");
            // Offline, the Home ad button is in its no-watch state.
            Assert.Contains("m_TransitionAnimator: NoWatch", game.Screen);
            game.Router.m_ControllerMediators.GetMC<UserManagementMC>().AddXp(game.Config<EconomicGlobalCH>().GetXpNeededToLevelUp(1));
            game.Tap("m_LevelUpButton");
            // The level-up popup shows its ads-disabled state, and collecting still closes it.
            Assert.True(game.WaitForScreen("m_Animator: AdsButDisabled"));
            game.Tap("m_LetsCollectButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(UserLevellingPopUpView)")));

            game.Tap("m_AdsWatchButton");
            Assert.True(game.WaitForScreen("(AdErrorView)"));
            // Asking for an ad shows the error view with the 509 no-ads message.
            Assert.Contains("m_ErrorText: An error occured while playing Rewarded Video: (509)(509) No ads to show", game.Screen);
            int mails = UM_SocialService.ShownMailDialogs.Count;
            game.Tap("m_ContactUsButton");
            Assert.Equal(mails + 1, UM_SocialService.ShownMailDialogs.Count);
            // Contact opens one more mail dialog, and retry closes the error view.
            game.Tap("m_RetryAgainButton");
            Assert.True(game.WaitFor(() => !game.Screen.Contains("(AdErrorView)")));
        }

        private static void OpenSettings(GameSession game)
        {
            game.Tap("m_SettingsButton");
            // The restart-club title marks the settings popup as built.
            if (!game.WaitForScreen("m_RestartClubTitle")) throw new TimeoutException(game.Screen);
        }

        /// <summary>Buys the first market player for an FTUE player's card on Home.</summary>
        private static void BuyForFtuePlayer(GameSession game)
        {
            // Taps the first FTUE player's card, buys the first offer, and then waits for the
            // market to close.
            game.Tap(game.Global.m_ActiveClubsHandlers[0].m_AvailablePlayers.First(p => p.IsFtuePlayer).ShortedName);
            game.Tap("m_BuyButton#1");
            if (!game.WaitFor(() => !game.Screen.Contains("(TransferView)"))) throw new TimeoutException(game.Screen);
        }
    }
}
