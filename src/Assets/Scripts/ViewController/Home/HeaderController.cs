/*
 * Keeps the home header in step with the saved game state. In OnViewReady it reads the global
 * save, takes the first active club and the user, and subscribes to SC and XP amount changes, XP
 * lock changes and club appearance changes; each handler is also called once so the view starts
 * current. The view keeps counts of SC and XP that are announced but still flying toward the
 * header. The controller subtracts these from the saved totals, so the shown figures rise only as
 * particles land. Destroy removes the subscriptions made in OnViewReady.
 */
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameSaves.sub.User;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.ViewController.Popups.UserLevelling;
using Assets.Scripts.ViewController.Popups.ClubDetails;
using UnityEngine;
using System;

namespace Assets.Scripts.ViewController.Home
{
    public class HeaderController : InstantViewController<HeaderView>
    {
        /// <summary>
        /// Sets the route layer and view ID that identify and place this header view.
        /// </summary>
        public HeaderController() 
        {
            RouteLayerType = Assets.LorriTra.Core.Scripts.Router.Route.Main;
            ViewID = "Header";
        }
        private UserSubGSH m_User;
        private ClubSubGSH m_SelectedClub;
        private FtueManagementMC m_FtueManagement;

        public override void AssignContext(RouterController.Context context)
        {
            base.AssignContext(context);
            // Fetched here so OnViewReady and OnGetFocus can ask whether club details are unlocked
            // yet.
            m_FtueManagement = Mediators.GetMC<FtueManagementMC>();
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            GlobalGSH save = GameSave.GetGSH<GlobalGSH>();

            // Only the first active club is shown, so there must be at least one active club.
            m_SelectedClub = save.m_ActiveClubsHandlers[0];
            UserSubGSH user = save.User;
            user.Currency.Get(CurrencyType.SC).OnAmountChange += UpdateCurrency;

            RevenueGenerationMC revenueGenMC = Mediators.GetMC<RevenueGenerationMC>();
            // The view's AmountConverter setter re-renders the SC text with the new formatter at
            // once.
            m_View.AmountConverter = revenueGenMC.GetDisplayForm;
            m_User = user;
            m_View.m_UserGSH = m_User;
            user.OnXPLocked += ConfirmLevelUpState;
            // Called directly so the level-up state is right before any lock event fires.
            ConfirmLevelUpState(m_User.LockedXPGain);

            // This is only the target; the view's Update eases the displayed number toward it.
            m_View.CurrencySC = user.Currency.GetAmount(CurrencyType.SC);
            m_View.OnLevelUpGetClicked += OpenLevelUpPopUp;
            m_View.InFrenzyMode += FrenzyStateChange;

            // Club details stay hidden until the FTUE content check reports them available.
            m_View.SetClubDetailsState(m_FtueManagement.IsContentAvailable(ContentAvailabilityTypes.ClubDetails) ? ClubDetailsState.Normal : ClubDetailsState.Hidden);
            m_View.OnClubDetailsClicked.AddListener(OpenClubDetails);

            m_SelectedClub.OnClubDetailsChange += OnClubDetailsChanged;
            OnClubDetailsChanged();

            user.Currency.Get(CurrencyType.XP).OnAmountChange += RefreshXPBar;
            RefreshXPBar(m_User.Currency.Get(CurrencyType.XP).Amount);

            m_View.OnSCWaitingChange += OnWaitingSCChanged;
            m_View.OnXPWaitingChange += OnWaitingXPChanged;
        }

        private void FrenzyStateChange(bool isInFrenzy)
        {
            // RemoveAllListeners drops every runtime listener on the button, not only
            // OpenClubDetails. Leaving frenzy adds OpenClubDetails back.
            if (isInFrenzy)
            {
                m_View.OnClubDetailsClicked.RemoveAllListeners();
                return;
            }

            m_View.OnClubDetailsClicked.AddListener(OpenClubDetails);

        }

        private void OpenClubDetails()
        {
            // Resetting to Normal clears a Highlighted state set by FTUE guidance before
            // navigating away.
            m_View.SetClubDetailsState(ClubDetailsState.Normal);
            GoTo(new ClubDetailsController(m_SelectedClub));
        }

        private void OnClubDetailsChanged()
        {
            m_View.m_ClubLogo.CopyContent(m_SelectedClub.Appearance.ClubLogoPrefab);
            m_View.m_ClubLogo.ApplyColor(m_SelectedClub.Appearance.ClubColors);
            m_View.ClubAppearance = m_SelectedClub.Appearance;
        }

        private void ConfirmLevelUpState(bool xpLocked)
        {
            m_View.ConfirmLevelUpState = xpLocked;
        }

        public override void OnGetFocus()
        {
            base.OnGetFocus();
            m_View.SetClubDetailsState(m_FtueManagement.IsContentAvailable(ContentAvailabilityTypes.ClubDetails) ? ClubDetailsState.Normal : ClubDetailsState.Hidden);
        }

        private void RefreshXPBar(double xpValue)
        {
            EconomicGlobalCH economicGlobalCH = Config.GetCH<EconomicGlobalCH>();
            // Progress is measured against the threshold of the next level, Level + 1.
            UserLevellingSubCH specs = economicGlobalCH.GetLevellingSpecsByLevel(m_User.Level + 1);

            if (xpValue < specs.XpNeededToLevelUp)
            {
                // XP still in flight is left out. For example, 150 XP with 50 waiting and 200
                // needed gives 100 / 200 = 0.5.
                var xpAverage = xpValue - m_View.m_XPWaitToCollect;
                m_View.LevelProgression = (float)xpAverage / specs.XpNeededToLevelUp;
            }
            else
            {
                // At or past the threshold the bar shows full until the level changes.
                m_View.LevelProgression = 1f;
            }

            m_View.Level = m_User.Level;
        }

        private void OnWaitingXPChanged()
        {
            RefreshXPBar(m_User.Currency.Get(CurrencyType.XP).Amount);
        }

        private void UpdateCurrency(double newCurrencyAmount)
        {
            try
            {
                // If the waiting SC exceeds the saved amount, or is negative, it is cleared so the
                // shown value never drops below the real one. For example, 200 saved with 300
                // waiting resets waiting to 0 and shows 200. This write does not raise
                // OnSCWaitingChange.
                if (newCurrencyAmount - m_View.m_CurrencySCWaitToCollect < 0 || m_View.m_CurrencySCWaitToCollect < 0)
                {
                    m_View.m_CurrencySCWaitToCollect = 0;
                }
            }
            catch (Exception) { }

            // For example, 1000 saved with 300 still flying shows 700.
            m_View.CurrencySC = newCurrencyAmount - m_View.m_CurrencySCWaitToCollect;
        }

        private void OnWaitingSCChanged()
        {
            // Re-reads the saved SC so the display follows changes in the amount still flying.
            UpdateCurrency(m_User.Currency.Get(CurrencyType.SC).Amount);
        }

        private void OpenLevelUpPopUp()
        {
            // The user is read fresh from the save instead of from m_User.
            UserLevellingPopUpController levelUpPopUpController = new UserLevellingPopUpController(GameSave.GetGSH<GlobalGSH>().User, m_SelectedClub);
            GoTo(levelUpPopUpController);
        }

        public override void Destroy()
        {
            // Each handler added in OnViewReady is removed here before the base teardown.
            GameSave.GetGSH<GlobalGSH>().User.Currency.Get(CurrencyType.SC).OnAmountChange -= UpdateCurrency;
            m_SelectedClub.OnClubDetailsChange -= OnClubDetailsChanged;
            GameSave.GetGSH<GlobalGSH>().User.OnXPLocked -= ConfirmLevelUpState;
            m_User.Currency.Get(CurrencyType.XP).OnAmountChange -= RefreshXPBar;
            m_View.OnLevelUpGetClicked -= OpenLevelUpPopUp;
            m_View.OnClubDetailsClicked.RemoveAllListeners();
            m_View.InFrenzyMode -= FrenzyStateChange;
            m_View.OnSCWaitingChange -= OnWaitingSCChanged;
            m_View.OnXPWaitingChange -= OnWaitingXPChanged;

            base.Destroy();
        }
    }
}
