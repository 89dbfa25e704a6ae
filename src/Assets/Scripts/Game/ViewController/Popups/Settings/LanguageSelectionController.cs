/*
 * Builds the language list screen, with one option per available language from the localization
 * config, marking the one matching the saved user language. Picking another option opens a
 * confirmation popup. Confirming in that popup switches the language through the user-management
 * mediator, closes this screen and logs an analytics event. The close-button listener added in
 * OnViewReady is removed in Destroy.
 */
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using System;
 using Assets.LorriTra.Addons.Scripts.Services.Analytics;

 namespace Assets.Scripts.Game.ViewController.Popups.Settings
{
    public class LanguageSelectionController : DelayViewController<LanguageSelectionView>
    {
        public LanguageSelectionController()
        {
            ViewID = "LanguageSelection";
            RouteLayerType = Route.OverHidden;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            var local = GameSave.GetGSH<LocalUserGSH>();

            var localizationCh = Config.GetCH<Assets.LorriTra.Core.Scripts.Localization.LocalizationCH>();
            var availableLanguages = localizationCh.GetAvailableLanguagesHandlers();

            for (int i = 0; i < availableLanguages.Count; i++)
            {
                var lang = availableLanguages[i];
                // Selection is decided by comparing handler references: the option is selected
                // when it is the same handler that the saved language key resolves to.
                bool isSelected = lang == localizationCh.GetLanguageHandler(local.LanguageKey);
                Action onClick = null;
                // The current language gets no click action, so tapping it does nothing.
                if (!isSelected)
                {
                    // lang is declared inside the loop body, so each closure captures its own
                    // language rather than the last one.
                    onClick = () => OnLanguageSelected(lang);
                }

                m_View.AddLanguageOption(lang.Name, lang.FlagID, onClick, isSelected);
            }
            m_View.OnCloseButtonClicked.AddListener(Close);

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.LanguageSelection);
        }

        private void OnLanguageSelected(Assets.LorriTra.Core.Scripts.Localization.sub.LanguageMetaDataSubCH language)
        {
            // The popup receives "NotDefined" as its text key. Its confirm callback switches the
            // language, closes this list screen and then records the chosen key.
            var confirmationPopUp = new LanguageSelectionConfirmationPopUpController("NotDefined", language, () => 
            {
                Mediators.GetMC<UserManagementMC>().SwitchLanguage(language);

                Close(this);

                Services.Get<AnalyticsTP>().EventLanguageChanged(language.Key);
            });

            GoTo(confirmationPopUp);
        }

        private void Close()
        {
            Close(this);
        }

        public override void Destroy()
        {
            m_View.OnCloseButtonClicked.RemoveListener(Close);
            base.Destroy();
        }
    }
}
