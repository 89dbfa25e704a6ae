/*
 * Drives the first-time country selection screen. Before opening, it pairs the configured country
 * tags with culture names, preselects a tag from the chosen language, and hands both to the view
 * to build its flag list. Once the view is ready, it scrolls to the device's country and listens
 * for the validate button. Validating writes the chosen tag into the first active club, generates
 * that club's players, applies the configured formation, club appearance and starting currencies,
 * marks the FTUE step done, saves and closes. Destroying the controller routes to the home screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.Home;
using UnityEngine;

namespace Assets.Scripts.Game.ViewController.FTUE.CountryChoice
{
    public class CountryChoiceController : DelayViewController<CountryChoiceView>
    {
        private PlayerGenerationCH m_PlayerConfig;
        /// <summary>
        /// Set on the first validation so that later clicks on the validate button return early
        /// while the screen closes.
        /// </summary>
        private bool m_Closed;

        public CountryChoiceController()
        {
            ViewID = "CountryChoice";
            RouteLayerType = Route.Main;
        }

        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            m_PlayerConfig = Config.GetCH<PlayerGenerationCH>();
            List<string> countryTag = m_PlayerConfig.GetClubCountryAvailable();
            List<string> cultureInfoName = m_PlayerConfig.GetCultureInfoNameAvailable();
            // SelectedTag must be set before InitializeContext, which switches on the flag whose
            // tag matches it. CultureInfoTag is compared there against the culture-name values to
            // find the device's flag.
            m_View.SelectedTag = m_PlayerConfig.GetCountryTagBySystemLanguage(Config.GetCH<LocalizationCH>().SelectedLanguage);
            m_View.CultureInfoTag = m_PlayerConfig.GetCountryTagToCompareWith(CultureInfo.CurrentCulture.Name);

            m_View.InitializeContext(AssociateTagAndCultureName(countryTag, cultureInfoName));
            Services.Get<AnalyticsTP>().SimpleEventWithTimePlayed(AnalyticsTP.EventType.countrySelectionScreenDisplayed);
            return base.PreOpenProcess(preLoadReport);
        }

        public override void OnViewReady()
        {
            // Relies on InitializeContext having already run in PreOpenProcess, because that is
            // where the device flag is found.
            m_View.SetPositionOnDeviceCountry();
            m_View.OnValidateCountry.AddListener(OnUserSelectCountry);
            base.OnViewReady();
        }

        private Dictionary<string, string> AssociateTagAndCultureName(List<string> tags, List<string> cultureName)
        {
            // The two lists are paired by index, so a length mismatch is logged and null is
            // returned. A tag listed twice makes Dictionary.Add throw.
            if (tags.Count != cultureName.Count)
            {
                UnityEngine.Debug.LogError(string.Format("{0} & {1} have not the same size !", tags, cultureName));
                return null;
            }

            Dictionary<string, string> result = new Dictionary<string, string>();
            for (int i = 0; i < tags.Count; i++)
            {
                result.Add(tags[i], cultureName[i]);
            }
            return result;
        }

        private void OnUserSelectCountry()
        {
            if (m_Closed)
                return;

            m_Closed = true;

            FtueCH coreConfiguration = Config.GetCH<FtueCH>();
            GlobalGSH globalSave = GameSave.GetGSH<GlobalGSH>();
            // Only the first active club handler receives the country, and its tag is written
            // before GeneratePlayers and the formation change run.
            globalSave.m_ActiveClubsHandlers.First().CountryTag = m_View.SelectedTag;

            globalSave.m_ActiveClubsHandlers.First().GeneratePlayers();
            Mediators.GetMC<ClubManagementMC>().ChangeFormation(coreConfiguration.FormationID, globalSave.m_ActiveClubsHandlers[0]);
            Mediators.GetMC<ClubManagementMC>().UpdateClubDetails(coreConfiguration.ClubAppearance, true);
            globalSave.User.Currency.Add(CurrencyType.SC, coreConfiguration.InitialSC);
            globalSave.User.Currency.Add(CurrencyType.HC, coreConfiguration.InitialHC);
            globalSave.User.Currency.Add(CurrencyType.XP, coreConfiguration.InitialXP);
            globalSave.Ftue.ValidateStep(FtueCheckTypes.CountrySelection);

            // Runs after every change to the save above: club, formation, appearance, currencies
            // and FTUE step.
            Services.Get<GameDataUpdateTP>().SaveAllUnsavedStates();
            Services.Get<AnalyticsTP>().EventCountrySelectionValidated(m_View.SelectedTag);
            Close(this, false);
        }


        public override void Destroy()
        {
            // Routing to the home screen happens here, so it follows whenever this controller is
            // destroyed.
            GoTo(new HomeController());
            m_View.OnValidateCountry.RemoveListener(OnUserSelectCountry);

            base.Destroy();
        }
    }
}
