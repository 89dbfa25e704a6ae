/*
 * Drives the notification-permission popup from the services part of the local user save. When the
 * view is ready, the count of popups already shown is compared with a config threshold to decide
 * whether the "never ask again" choice appears. Each of the three view events leads to a save and
 * a close. OK requests the native permission popup. No and Never ask again record a state in the
 * save.
 */
using Assets.Scripts.Game.Data.GameConfigurations;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.MediatorControllers;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;

namespace Assets.Scripts.Game.ViewController.Popups.NPPopup
{
    public class NPPopupController : DelayViewController<NPPopupView>
    {
        private ServicesSubGSH m_ServiceSubData;

        public NPPopupController()
        {
            ViewID = "NPPopup";
            RouteLayerType = Route.Over;
        }

        public override void OnViewReady()
        {
            // Cached here, and UpdateState writes into it, so UpdateState only works after
            // OnViewReady has run.
            m_ServiceSubData = GameSave.GetGSH<LocalUserGSH>().Services;

            base.OnViewReady();
            // With a threshold of 2, a shown count of 2 displays the option, while a count of 1
            // hides it.
            m_View.ShowNeverAskAgain = m_ServiceSubData.NbNPPopupShown >=
                                       Config.GetCH<ServiceGlobalsCH>().m_NPPopupHandler.NbNPPopupBeforeNeverAskAgain;

            m_View.OnNoClicked += RefuseNotification;
            m_View.OnNeverAskAgainClicked += NeverAskAgain;
            m_View.OnOkClicked += AcceptNotification;
        }

        private void AcceptNotification()
        {
            Mediators.GetMC<ServicesMC>().ShowNativePermissionPopup();
            ClosePopup();
        }

        private void NeverAskAgain()
        {
            UpdateState(NPPopupView.NPPopupStates.NeverAskAgain);
            ClosePopup();
        }

        private void RefuseNotification()
        {
            UpdateState(NPPopupView.NPPopupStates.Refused);
            ClosePopup();
        }

        /// <summary>
        /// Persists the save before closing, so the recorded state survives even if the app quits
        /// right after.
        /// </summary>
        private void ClosePopup()
        {
            Mediators.GetMC<UserManagementMC>().Save(false);
            Close(this, false);
        }

        /// <summary>
        /// Writes only to the in-memory sub-save; the data is persisted when ClosePopup saves.
        /// </summary>
        public void UpdateState(NPPopupView.NPPopupStates state)
        {
            m_ServiceSubData.NPPopupStates = state;
        }

        /// <summary>
        /// Removes the handlers added in OnViewReady so the view cannot call back into a destroyed
        /// controller.
        /// </summary>
        public override void Destroy()
        {
            m_View.OnNoClicked -= RefuseNotification;
            m_View.OnNeverAskAgainClicked -= NeverAskAgain;
            m_View.OnOkClicked -= AcceptNotification;

            base.Destroy();
        }
    }
}
