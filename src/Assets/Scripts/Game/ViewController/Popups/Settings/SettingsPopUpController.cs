/*
 * Controls the settings popup. It fills the view with the saved music, SFX and notification
 * settings, the build version, the current language and the first active club. Toggle changes are
 * written back to the local user save and reported to analytics. Reset and language selection
 * route to other controllers, and the help button opens the customer support email. It subscribes
 * to the static language-changed event, so the language label updates while the popup is open.
 * Destroy unhooks most handlers and persists the save.
 */
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.ViewController;
using Assets.Scripts.Game.ViewController.Popups.ConfirmationPopUp;
using System.Collections;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Misc;

namespace Assets.Scripts.Game.ViewController.Popups.Settings
{
    public class SettingsPopUpController : DelayViewController<SettingsPopUpView>
    {
        /// <summary>
        /// Supplied by the constructor and used for the music and SFX flags; the notification flag
        /// goes through GameSave directly.
        /// </summary>
        private LocalUserGSH m_LocalUser;
        private LocalizationCH m_LocalizationCH;
        /// <summary>
        /// Taken from index 0 of the active clubs, so that list must hold at least one entry when
        /// the view becomes ready.
        /// </summary>
        private ClubSubGSH m_SelectedClub;

        public SettingsPopUpController(LocalUserGSH localUser, LocalizationCH localizationConfig)
        {
            ViewID = "Settings";
            RouteLayerType = Route.OverHidden;
            m_LocalUser = localUser;
            m_LocalizationCH = localizationConfig;
        }

        public override void OnViewReady()
        {
            // Base setup runs first, then the Displayed animation state is played.
            base.OnViewReady();

            m_View.SetSettingsPopupState(SettingsPopUpView.SettingsPopupState.Displayed);

            m_View.OnCloseSettingsClicked.AddListener(CloseSettings);
            m_View.OnResetGameButtonClicked.AddListener(ResetGame);
            m_View.OnHelpButtonClicked.AddListener(OpenCustomerSupport);
            m_SelectedClub = GameSave.GetGSH<GlobalGSH>().m_ActiveClubsHandlers[0];

            m_View.IsMusicOn = m_LocalUser.HasMusic;
            m_View.IsSFXOn = m_LocalUser.HasSFX;
            // Only Accepted turns this toggle on; NotViewed, Refused and NeverAskAgain all show it
            // as off.
            m_View.IsNotificationsOn = GameSave.GetGSH<LocalUserGSH>().Services.NPPopupStates == Popups.NPPopup.NPPopupView.NPPopupStates.Accepted;

            // These are Action properties, so += reads the toggle's current delegate, combines it
            // and writes it back.
            m_View.OnMusicToggle += EnableMusic;
            m_View.OnSFXToggle += EnableSFX;
            m_View.OnNotificationsToggle += EnableNotifications;

            m_View.OnLanguageSelectionButtonClicked += OpenLanguageSelection;
            m_View.AppVersion = Services.Get<MiscTP>().BuildVersion;
            // The null-conditional guards a null club entry, not an empty list; index 0 must still
            // exist.
            m_View.RestartClubTitle = GameSave.GetGSH<GlobalGSH>().m_ActiveClubsHandlers[0]?.ClubName;

            // The event is static, so it must be removed in Destroy or it would keep calling this
            // controller after closing.
            LocalizationCH.OnLanguageChanged += RefreshCurrentLanguage;

            RefreshCurrentLanguage();
            SetClubDetails();
        }

        /// <summary>
        /// No loading happens here: the report completes at once with OK and the screen view is
        /// logged.
        /// </summary>
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            preLoadReport.CompleteProcess(ErrorTypes.OK);
            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.Settings);
            yield break;
        }

        private void EnableMusic(bool value)
        {
            m_LocalUser.HasMusic = value;
            Services.Get<AnalyticsTP>().EventMusicSwitched(value);
        }

        private void EnableSFX(bool value)
        {
            m_LocalUser.HasSFX = value;
            Services.Get<AnalyticsTP>().EventSFXSwitched(value);
        }

        private void EnableNotifications(bool value)
        {
            GameSave.GetGSH<LocalUserGSH>().HasNotifications = value;
            Services.Get<AnalyticsTP>().EventSettingsNotificationStatusUpdated(value);
        }

        private void RefreshCurrentLanguage()
        {
            // The language is looked up from the save's LanguageKey on each call, so a change made
            // in language selection appears when the event fires.
            var currentLanguageObject = m_LocalizationCH.GetLanguageHandler(GameSave.GetGSH<LocalUserGSH>().LanguageKey);
            m_View.CurrentLanguageFlagID = currentLanguageObject.FlagID;
            m_View.CurrentLanguageName = currentLanguageObject.Name;
        }

        /// <summary>
        /// The logo prefab content is copied first, then the club colors are applied; the
        /// ClubAppearance setter applies the same colors once more.
        /// </summary>
        private void SetClubDetails()
        {
            m_View.m_ClubLogo.CopyContent(m_SelectedClub.Appearance.ClubLogoPrefab);
            m_View.m_ClubLogo.ApplyColor(m_SelectedClub.Appearance.ClubColors);
            m_View.ClubAppearance = m_SelectedClub.Appearance;
        }

        private void CloseSettings()
        {
            Close(this, false);
        }

        /// <summary>
        /// Restarting goes through a confirmation popup given localization keys for its content and
        /// title; RestartSave is passed as its callback rather than called here.
        /// </summary>
        private void ResetGame()
        {
            GoTo(new ConfirmationPopUpController("Settings_RestartClub_ConfirmationPopup_Content", "Settings_RestartClub_ConfirmationPopup_Title", () => { Mediators.GetMC<UserManagementMC>().RestartSave(); }));
        }

        private void OpenLanguageSelection()
        {
            GoTo(new LanguageSelectionController());
        }

        private void OpenCustomerSupport()
        {
            Mediators.GetMC<ServicesMC>().ShareEmailCustomerSupport();
        }

        /// <summary>
        /// Save(true) runs during teardown, so toggle changes made while the popup was open are
        /// persisted when it closes.
        /// </summary>
        public override void Destroy()
        {
            m_View.OnCloseSettingsClicked.RemoveListener(CloseSettings);
            m_View.OnResetGameButtonClicked.RemoveListener(ResetGame);
            m_View.OnHelpButtonClicked.RemoveListener(OpenCustomerSupport);

            Mediators.GetMC<UserManagementMC>().Save(true);

            m_View.OnMusicToggle -= EnableMusic;
            m_View.OnSFXToggle -= EnableSFX;

            m_View.OnLanguageSelectionButtonClicked -= OpenLanguageSelection;

            LocalizationCH.OnLanguageChanged -= RefreshCurrentLanguage;

            base.Destroy();
        }
    }
}
