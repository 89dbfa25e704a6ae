/*
 * Drives the popup that confirms a language switch. When the view is ready, it shows the current
 * language, read from the local user save, next to the proposed one and wires the cancel, close
 * and confirm buttons. Confirm runs the callback the caller passed in and then closes the popup.
 * Cancel and close only close it. Destroy removes the same listeners that OnViewReady added.
 */
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Localization.sub;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.Scripts.Game.Data.GameSaves;
using System;

namespace Assets.Scripts.Game.ViewController.Popups.Settings
{
    public class LanguageSelectionConfirmationPopUpController : DelayViewController<LanguageSelectionConfirmationPopUpView>
    {
        /// <summary>
        /// Stored only to be invoked from Confirm, so dismissing the popup by cancel or close never
        /// triggers it.
        /// </summary>
        private event Action OnConfirm;
        private LanguageMetaDataSubCH NewLanguage { get; }
        private string TextKey { get; }

        public LanguageSelectionConfirmationPopUpController(string textKey, LanguageMetaDataSubCH newLanguage, Action onConfirm)
        {
            ViewID = "LanguageSelectionConfirmationPopUp";
            RouteLayerType = Route.OverHidden;
            NewLanguage = newLanguage;
            TextKey = textKey;
            OnConfirm = onConfirm;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            // The null-conditional guards cover views whose button is not assigned, because the
            // view's event property yields null in that case.
            m_View.OnCancelButtonClicked?.AddListener(Cancel);
            m_View.OnCloseButtonClicked?.AddListener(Cancel);
            m_View.OnConfirmButtonClicked?.AddListener(Confirm);

            var local = GameSave.GetGSH<LocalUserGSH>();

            var languageHandler = Config.GetCH<LocalizationCH>().GetLanguageHandler(local.LanguageKey);

            // If the saved language key resolves to no handler, the old flag and name stay unset
            // and only the new language is shown.
            if (languageHandler != null)
            {
                m_View.OldFlagID   = languageHandler.FlagID;
                m_View.OldLanguageName = languageHandler.Name;
            }

            m_View.NewFlagID = NewLanguage.FlagID;
            m_View.NewLanguageName = NewLanguage.Name;
            m_View.TextKey = TextKey;
        }

        private void Cancel()
        {
            Close(this);
        }

        private void Confirm()
        {
            // The callback runs before this popup closes, so any routing it does happens while the
            // popup is still open.
            OnConfirm?.Invoke();
            Close(this);
        }

        public override void Destroy()
        {
            m_View.OnCancelButtonClicked?.RemoveListener(Cancel);
            m_View.OnCloseButtonClicked?.RemoveListener(Cancel);
            m_View.OnConfirmButtonClicked?.RemoveListener(Confirm);
            base.Destroy();
        }
    }
}
