/*
 * Runs the app rating popup, layered over the current route. Before opening, it decides whether
 * the never-ask-again option may appear and logs the display to analytics. Once the view is ready,
 * it subscribes to the view's four events. These send the user to the platform rating prompt,
 * close the popup, store an opt-out, or record the user's yes/no answer. Destroy removes the same
 * handlers.
 */
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Misc;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using System.Collections;

namespace Assets.Scripts.ViewController.Popups
{
    public class AppRatingController : DelayViewController<AppRatingView>
    {
        public AppRatingController()
        {
            ViewID = "AppRating";
            RouteLayerType = Route.Over;
        }
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            // Compares with a strict greater-than, so with a minimum of 2 a stored count of 3
            // allows the option and a count of 2 does not.
            m_View.NeverAskAgainAllow = GameSave.GetGSH<LocalUserGSH>().Services.NumberOfAppRatingDisplayed > Config.GetCH<ServiceGlobalsCH>().m_AppRatingHandler.MinNumberPopupDisplayed;
            // The wont-leave-game text is never enabled from here, so the view keeps it hidden in
            // every state.
            m_View.WontLeaveGameAllow = false;

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.AppRating);
            Services.Get<AnalyticsTP>().SimpleEventWithTimePlayed(AnalyticsTP.EventType.appRatingDisplayed);

            // This method does not yield itself, so the flags and analytics calls above run as
            // soon as it is called, before the base coroutine starts.
            return base.PreOpenProcess(preLoadReport);
        }
        public override void OnViewReady()
        {
            base.OnViewReady();

            m_View.OnSwitchingToSDKRating += OpenSDKRatingPopup;
            m_View.OnClosePopup += ClosePopup;
            m_View.OnNeverAskAgainClicked += NeverAskAgainClicked;
            m_View.OnAppRatingChosen += AppRatingChosen;
        }

        /// <summary>
        /// Asks the misc service for the platform rating prompt, then closes this popup.
        /// </summary>
        private void OpenSDKRatingPopup()
        {
            Services.Get<MiscTP>().ShowAppRating();
            ClosePopup();
        }
        private void ClosePopup()
        {
            Close(this, false);
        }
        /// <summary>
        /// Turns the popup flag off and saves at once, so the opt-out is kept even if the app quits
        /// right after.
        /// </summary>
        private void NeverAskAgainClicked()
        {
            GameSave.GetGSH<LocalUserGSH>().Services.IsAppRatingPopupActivated = false;
            Mediators.GetMC<UserManagementMC>().Save(true);
            ClosePopup();
        }
        /// <summary>
        /// Only records analytics; the view has already switched its own state, and the popup stays
        /// open.
        /// </summary>
        private void AppRatingChosen(bool choice)
        {
            if (choice)
            {
                Services.Get<AnalyticsTP>().SimpleEventWithTimePlayed(AnalyticsTP.EventType.appRatingAccepted);
            }
            else
            {
                Services.Get<AnalyticsTP>().SimpleEventWithTimePlayed(AnalyticsTP.EventType.appRatingRefused);
            }
        }

        /// <summary>
        /// Unsubscribes all four handlers before the base teardown.
        /// </summary>
        public override void Destroy()
        {
            m_View.OnSwitchingToSDKRating -= OpenSDKRatingPopup;
            m_View.OnClosePopup -= ClosePopup;
            m_View.OnNeverAskAgainClicked -= NeverAskAgainClicked;
            m_View.OnAppRatingChosen -= AppRatingChosen;
            base.Destroy();
        }
    }
}
