/*
 * Runs the club details popup, where the user edits the club name, logo, jersey and colors and
 * saves them. PreOpenProcess runs first: it reads the club economic config, fills the view with
 * the name options, the update cost and the user's SC amount, and stores the logo and jersey
 * handlers that OnViewReady then feeds into the scroll views. Color slot clicks open
 * ClubColorsController on the view's appearance and receive the result through callbacks. Saving
 * writes the chosen names, logo and jersey into that appearance, asks ClubManagementMC to apply
 * it, and closes when the save animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.Tooltip;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.ViewController.Popups.ClubDetails
{
    [OpenOnce]
    public class ClubDetailsController : DelayViewController<ClubDetailsView>
    {
        private readonly ClubSubGSH m_SelectedClub;

        private ClubCityNamesSubCH m_CityNamesInCountry;

        private ClubLogoAppearanceSubCH m_ConfigClubLogoAppearance;
        private ClubJerseyAppearanceSubCH m_ConfigClubJerseyAppearance;

        /// <summary>
        /// Set after the first successful save; from then on further save clicks do nothing, so the
        /// update cannot be applied twice while the animation plays.
        /// </summary>
        private bool m_IsPayed;

        public ClubDetailsController(ClubSubGSH club)
        {
            ViewID = "ClubDetails";
            m_SelectedClub = club;
            RouteLayerType = Route.OverHidden;
        }

        public override void OnViewReady()
        {
            // Depends on PreOpenProcess having set both handlers; these id lists are the ones
            // later indexed by each scroll view's SelectedIndex.
            m_View.m_ClubLogoScrollView.AssetsIds = m_ConfigClubLogoAppearance.LogoKeys.ToList();
            m_View.m_ClubJerseyScrollView.AssetsIds = m_ConfigClubJerseyAppearance.JerseyKeys.ToList();

            base.OnViewReady();
            for (var i = 0; i < m_View.m_ColorSelectionButtons.Count; i++)
            {
                var index = i;
                m_View.m_ColorSelectionButtons[i].OnClick.AddListener(() => { GoToColorSelection(index); });
            }

            // The general color button opens the color screen on slot 0.
            m_View.OnGeneralClubColorClicked.AddListener(() => { GoToColorSelection(0); });

            m_View.ApplyColors(m_SelectedClub.Appearance.ClubColors);

            m_View.OnSaveClicked.AddListener(SaveClubDetailsModifications);
            m_View.OnCancelClicked.AddListener(CloseClubDetails);

            // Counts every opening of this popup in the user's global save.
            GameSave.GetGSH<GlobalGSH>().UserInfos.ClubDetailsOpened++;

            Mediators.GetMC<FtueManagementMC>().ValidTrigger(FtueCheckTypes.ClubAppearance);

            // Closing after a save waits for the end of the save animation instead of happening in
            // SaveClubDetailsModifications.
            m_View.OnSavingAnimationEnd += CloseClubDetails;
            
            m_View.OnTooltipPreLaunched += FillTooltip;
        }

        private void FillTooltip(MainTooltipAppearance appearance)
        {
            Mediators.GetMC<TooltipFillerMC>().FillClubDetailsUpdateCostAppearance(appearance);
        }

        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            var config = Config.GetCH<ClubEconomicCH>();
            m_CityNamesInCountry = config.GetClubCityNamesByCountryCode(m_SelectedClub.CountryTag);

            m_ConfigClubLogoAppearance = config.m_ClubLogoAppearanceHandler;
            m_ConfigClubJerseyAppearance = config.m_ClubJerseyAppearanceHandler;
            

            m_View.m_Appearance = m_SelectedClub.Appearance;


            var nbSecondsRequiredToPayUpdate = 0;

            // Picks the cost tier for the number of modifications already made; the first change
            // uses tier 0 directly.
            var updateCost = config.GetCostByUpdateNumber(m_SelectedClub.ClubDetailsModificationDone);

            if (m_SelectedClub.ClubDetailsModificationDone >= 1)
            {
                // The decrease delay is scaled by 1000 before it is compared with the time elapsed
                // since the last update. Once that delay has passed, the previous tier's seconds
                // are charged instead. Example: with 2 updates done, if the elapsed time exceeds
                // tier 2's delay, tier 1's NumberOfSeconds is used, otherwise tier 2's.
                var nbSecondsToDecreaseCost = updateCost.NbSecondsToDecreaseCost * 1000L;
                nbSecondsRequiredToPayUpdate = nbSecondsToDecreaseCost < DorrobexDate.NowLong -
                    m_SelectedClub.LastTimeUpdateClubDetails
                    ? config.GetCostByUpdateNumber(m_SelectedClub.ClubDetailsModificationDone - 1).NumberOfSeconds
                    : updateCost.NumberOfSeconds;
            }
            else
                nbSecondsRequiredToPayUpdate = updateCost.NumberOfSeconds;

            // The cost is a number of seconds of income: 60 seconds at an income rate of 5 gives
            // 300.
            m_View.m_UpdateCost = nbSecondsRequiredToPayUpdate *
                Mediators.GetMC<RevenueGenerationMC>().IncomeRate; 
            m_View.m_UpdateCostString = Mediators.GetMC<RevenueGenerationMC>().GetDisplayForm(m_View.m_UpdateCost) ;

               m_View.m_CurrentUserSC = GameSave.GetGSH<GlobalGSH>().User.Currency.Get(CurrencyType.SC)
                .Amount;

            m_View.m_ClubDetailsUpdatesDone = m_SelectedClub.ClubDetailsModificationDone;

            // When the name is reversed, the type modifier offers city names and the city modifier
            // offers type names; SaveClubDetailsModifications maps the selections back the same
            // way.
            m_View.m_ClubTypeModifier.NameOptions =
                m_SelectedClub.Appearance.m_IsNameReverse ? m_CityNamesInCountry?.ClubCities.ToList() : m_CityNamesInCountry.ClubTypeNames.ClubTypes.ToList();
            m_View.m_ClubCityModifier.NameOptions =
                m_SelectedClub.Appearance.m_IsNameReverse ? m_CityNamesInCountry?.ClubTypeNames.ClubTypes.ToList() : m_CityNamesInCountry.ClubCities.ToList();
            m_View.m_IsNameInverted = m_SelectedClub.Appearance.m_IsNameReverse;

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.ClubDetails);
            Services.Get<AnalyticsTP>().EventClubDetailsScreenDisplayed();

            // Reports success at once, since the coroutine does no waiting.
            preLoadReport.CompleteProcess(ErrorTypes.OK);
            yield break;
        }

        private void GoToColorSelection(int colorIndex)
        {
            // Stores the logo and jersey currently picked in the scroll views, so the color screen
            // gets them instead of the last saved keys.
            m_View.m_Appearance.m_LogoKey =
                m_View.m_ClubLogoScrollView.AssetsIds[m_View.m_ClubLogoScrollView.SelectedIndex];
            m_View.m_Appearance.m_JerseyKey =
                m_View.m_ClubJerseyScrollView.AssetsIds[m_View.m_ClubJerseyScrollView.SelectedIndex];

            GoTo(new ClubColorsController(m_View.m_Appearance, colorIndex, OnCustomColorComplete,
                OnAppearanceUpdated));
        }

        /// <summary>
        /// Marks the colors as changed so the view re-evaluates whether there are modifications to
        /// save.
        /// </summary>
        private void OnAppearanceUpdated()
        {
            m_View.ColorChanged = true;
            m_View.CheckModification();
        }

        private void OnCustomColorComplete(ClubAppearance newAppearance)
        {
            // The callback can arrive after the view is gone, in which case nothing is updated.
            if (m_View == null)
                return;

            m_View.ApplyColors(newAppearance.ClubColors);
            m_View.m_Appearance = newAppearance;

            for (var i = 0; i < m_View.m_ColorSelectionButtons.Count; i++)
            {
                // Slot i's button takes the club color at index i, keeping buttons and color
                // indices aligned.
                m_View.m_ColorSelectionButtons[i].ButtonColor = newAppearance.GetClubColor(i);
            }
        }


        public void SaveClubDetailsModifications()
        {
            if (m_IsPayed)
                return;

            // With m_IsNameReverse true, the type name comes from the city modifier and the city
            // name from the type modifier.
            m_View.m_Appearance.m_TypeName = m_View.m_Appearance.m_IsNameReverse ? m_View.m_ClubCityModifier.SelectedValue : m_View.m_ClubTypeModifier.SelectedValue;
            m_View.m_Appearance.m_CityName = m_View.m_Appearance.m_IsNameReverse ? m_View.m_ClubTypeModifier.SelectedValue : m_View.m_ClubCityModifier.SelectedValue;
            m_View.m_Appearance.m_LogoKey =
                m_View.m_ClubLogoScrollView.AssetsIds[m_View.m_ClubLogoScrollView.SelectedIndex];
            m_View.m_Appearance.m_JerseyKey =
                m_View.m_ClubJerseyScrollView.AssetsIds[m_View.m_ClubJerseyScrollView.SelectedIndex];

            //Copie la nouvelle apparence du club
            if (Mediators.GetMC<ClubManagementMC>()
                    .UpdateClubDetails(m_View.m_Appearance, false))
            {
                // Only a successful update locks further saves, plays the save animation and logs
                // the edit; after a failed update the user can try again.
                m_IsPayed = true;
                m_View.PlaySaveAnim();
                Services.Get<AnalyticsTP>().EventClubDetailsEdited();
            }
        }

        public void CloseClubDetails()
        {
            Close(this, false);
        }

        public override void Destroy()
        {
            // Removes every listener, including the GoToColorSelection lambdas, which cannot be
            // removed one by one.
            for (var i = 0; i < m_View.m_ColorSelectionButtons.Count; i++)
            {
                m_View.m_ColorSelectionButtons[i].OnClick.RemoveAllListeners();
            }

            m_View.OnGeneralClubColorClicked.RemoveAllListeners();

            m_View.OnSaveClicked.RemoveListener(SaveClubDetailsModifications);
            m_View.OnCancelClicked.RemoveListener(CloseClubDetails);

            m_View.OnSavingAnimationEnd -= CloseClubDetails;

            base.Destroy();
        }
    }
}
