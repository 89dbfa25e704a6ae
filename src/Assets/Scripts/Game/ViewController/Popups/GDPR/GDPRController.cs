/*
 * Shows a consent popup whose icon, texts and links come from a config entry chosen by the popup
 * state's integer value. When the player agrees or disagrees, the choice is written to the local
 * user save and persisted. The optional callback then learns whether consent was given, and the
 * popup closes. Analytics events are sent when the popup opens and for each choice. The four view
 * listeners added in OnViewReady are removed in Destroy.
 */
using System;
using System.Collections;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.Scripts.Game.Data.GameConfigurations;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers;
using UnityEngine;

namespace Assets.Scripts.Game.ViewController.Popups.GDPR
{
    public class GDPRController : DelayViewController<GDPRView>
    {
        /// <summary>
        /// Values are cast to int and used as config IDs, so FirstLaunch loads entry 0 and RvAds
        /// entry 1; reordering them changes which texts appear.
        /// </summary>
        public enum PopupState
        {
            FirstLaunch,
            RvAds
        }

        private PopupState m_StatePopup;
        /// <summary>
        /// Receives true only when the player accepted; may stay null, which the invoke tolerates.
        /// </summary>
        public Action<bool> OnGDPRPopupClosed;

        public GDPRController(PopupState statePopup, Action<bool> onGDPRPopupClosed = null)
        {
            RouteLayerType = Route.Over;
            ViewID = "GDPR";
            OnGDPRPopupClosed = onGDPRPopupClosed;
            m_StatePopup = statePopup;
        }

        /// <summary>
        /// Sends the screen-shown and displayed events before the base preload runs, so both are
        /// logged even if preloading later reports an error.
        /// </summary>
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.GDPRPopup);
            Services.Get<AnalyticsTP>().SimpleEventWithTimePlayed(AnalyticsTP.EventType.gdprScreenDisplayed);
            return base.PreOpenProcess(preLoadReport);
        }

        public override void OnViewReady()
        {
            // GoToURL1 and GoToURL2 repeat this same lookup, so the opened links always come from
            // the entry whose texts are displayed.
            var subCH = Config.GetCH<ServiceGlobalsCH>().GetGDPRByID((int) m_StatePopup);
            
            m_View.ImageID = subCH.IconID;
            m_View.GDPRTitle = subCH.TitleID.Translate();
            m_View.GDPRMainText = subCH.ContentID.Translate();
            m_View.GDPRURLText = subCH.URLID1.Translate();
            // With NbLinks of 1 the second link button is deactivated; with 2 or more it gets the
            // second label.
            if (subCH.NbLinks > 1)
                m_View.GDPRURL2Text = subCH.URLID2.Translate();
            else
                m_View.DesactivateButtonURL2();
            
            m_View.DisagreeButtonText = subCH.DisagreeID.Translate();
            m_View.AgreeButtonText = subCH.AgreeID.Translate();
            m_View.AgreeButtonText = subCH.AgreeID.Translate();

            m_View.OnURLClicked.AddListener(GoToURL1);
            m_View.OnURL2Clicked.AddListener(GoToURL2);
            m_View.OnDisagreeClicked.AddListener(RefusedGDPR);
            m_View.OnAgreeClicked.AddListener(AcceptGDPR);

            // The view picks its animation from the same state that selected the config entry.
            m_View.PlayAnimationState(m_StatePopup);

            base.OnViewReady();
        }

        public void RefusedGDPR()
        {
            SaveAndClose(GDPRState.Refused);
            Services.Get<AnalyticsTP>().SimpleEventWithTimePlayed(AnalyticsTP.EventType.gdprScreenRefused);
        }

        private void AcceptGDPR()
        {
            SaveAndClose(GDPRState.Accepted);
            Services.Get<AnalyticsTP>().SimpleEventWithTimePlayed(AnalyticsTP.EventType.gdprScreenValidated);
        }

        /// <summary>
        /// Order matters: the state is saved and persisted before the callback, so a callback that
        /// reads GDPRState already sees the new choice, and Close runs last.
        /// </summary>
        private void SaveAndClose(GDPRState state)
        {
            GameSave.GetGSH<LocalUserGSH>().GDPRState = state;
            Mediators.GetMC<UserManagementMC>().Save(false);
            // Accepted yields true and Refused yields false.
            OnGDPRPopupClosed?.Invoke(state == GDPRState.Accepted);
            Close(this, false);
        }

        private void GoToURL1()
        {
            // The link is itself a translation key, so the address opened follows the current
            // language.
            Application.OpenURL(Config.GetCH<ServiceGlobalsCH>().GetGDPRByID((int) m_StatePopup).LinkURLID1
                .Translate());
        }

        private void GoToURL2()
        {
            Application.OpenURL(Config.GetCH<ServiceGlobalsCH>().GetGDPRByID((int) m_StatePopup).LinkURLID2
                .Translate());
        }

        /// <summary>
        /// Unhooks the view listeners first so no click reaches this controller after it is torn
        /// down.
        /// </summary>
        public override void Destroy()
        {
            m_View.OnURLClicked.RemoveListener(GoToURL1);
            m_View.OnURL2Clicked.RemoveListener(GoToURL2);
            m_View.OnDisagreeClicked.RemoveListener(RefusedGDPR);
            m_View.OnAgreeClicked.RemoveListener(AcceptGDPR);

            base.Destroy();
        }
    }
}
