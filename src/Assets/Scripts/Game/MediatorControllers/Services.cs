/*
 * Decides which popup, if any, to show after a game event, shows it after a delay, and tracks
 * network reachability with a throttled web ping. The constructor builds a table that maps each
 * PopupEvent to candidate popups, each pairing an eligibility predicate, a display method and
 * priority settings from config. SendEvent stores the best eligible candidate as the pending
 * request, and ShowPopup must be called afterwards to display it. Display methods restart
 * cooldowns and update counters in the saved service data, which the predicates read back on later
 * events. It also forwards pause events to the ads service and composes support emails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.LorriTra.Addons.Scripts.Services.Ads;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Misc;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.GameConfigurations;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.ViewController.Popups.NPPopup;
using Assets.Scripts.Utils;
using Assets.Scripts.ViewController.Popups;
using SA.Foundation.Templates;
using UnityEngine;
using UnityEngine.Networking;
using static Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals.NPPopupSubCH;
using static Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals.PopupDisplayPrioritiesSubCH;
using static Assets.Scripts.Game.MediatorControllers.ServicesMC;

namespace Assets.Scripts.Game.MediatorControllers
{
    public class ServicesMC : MediatorController
    {
        /// <summary>
        /// Candidate popups for each event, checked in array order. Every PopupEvent value has an
        /// entry (None maps to an empty array), so the lookup in ChoosePopupToShow finds every
        /// event.
        /// </summary>
        Dictionary<PopupEvent, PopupProperties[]> m_PopupEventAssociation;
        /// <summary>
        /// Time each popup type was last counted as shown. The keys are AppRating and NPPopup, and
        /// both start at DateTime.MinValue, the earliest possible time.
        /// </summary>
        private Dictionary<PopupType, DateTime> m_Cooldowns;

        /// <summary>
        /// Count of permission-popup displays held only in memory, so it restarts at zero with each
        /// new controller; CanNpPopupBeShown caps it at MaxDisplaySession.
        /// </summary>
        public int m_NbNPPopupInSameSession;
        private ServicesSubGSH m_ServiceSubData;
        private ServiceGlobalsCH m_ServiceGlobalCH;

        /// <summary>
        /// Pending popup chosen by ChoosePopupToShow. It stays until ShowPopup runs, and a later
        /// event with no eligible candidate leaves it unchanged.
        /// </summary>
        private PopupRequest m_RequestedPopup;

        private UnityWebRequest m_PingRequest;
        /// <summary>
        /// Time.realtimeSinceStartup value, in seconds, when the last ping started; compared
        /// against m_PingInterval.
        /// </summary>
        public float m_LastPing;
        /// <summary>
        /// Replaced in the constructor by PingURL from the service config.
        /// </summary>
        private string m_PingURL = "http://google.com";
        public float m_PingInterval = 5;
        /// <summary>
        /// True while a Ping coroutine is in flight, so no second ping starts alongside it.
        /// </summary>
        private bool m_PingIsRunning = false;

        public enum PopupEvent
        {
            None,
            SpecialCollectionEvent,
            NewPlayerRecruited,
            UserLevelUp,
            ClubLevelUp,
            AppLaunch,
            SpecialCollectionEventDaily
        }

        /// <summary>
        /// Static, so the last known reachability is shared by all instances.
        /// </summary>
        public static bool m_IsOnline = false;
        public Action<bool> OnInternetAvailabilityChanged;

        public ServicesMC(ContextMC context) : base(context)
        {
            m_Cooldowns = new Dictionary<PopupType, DateTime>();
            m_Cooldowns.Add(PopupType.AppRating, DateTime.MinValue);
            m_Cooldowns.Add(PopupType.NPPopup, DateTime.MinValue);

            // Turning notifications on in settings asks the OS for permission, and turning them
            // off stores NeverAskAgain.
            GameSave.GetGSH<LocalUserGSH>().OnNotificationsStateChange += NotificationSettingChanged;

            m_ServiceSubData = GameSave.GetGSH<LocalUserGSH>().Services;
            m_ServiceGlobalCH = Config.GetCH<ServiceGlobalsCH>();
            m_PingURL = m_ServiceGlobalCH.PingURL;

            // Priority settings are indexed by the integer value of PopupType, so the config array
            // order must follow that enum.
            PopupDisplayPrioritiesSubCH MainPriorityData = m_ServiceGlobalCH.m_PopupDisplayPrioritiesHandler[(int)PopupType.AppRating];
            PopupProperties AppRatingProperties = new PopupProperties(CanAppRatingPopupBeShown, ShowAppRating, MainPriorityData);

            PopupDisplayPrioritiesSubCH NPPriorityData = m_ServiceGlobalCH.m_PopupDisplayPrioritiesHandler[(int)PopupType.NPPopup];
            // Each PopupProperties instance is shared by several events. Per-event delay and
            // timeout are read through GetDelayFor and GetTimeoutFor at display time.
            PopupProperties NPPopupColSpePropties = new PopupProperties(CanNpPopupBeShown, CustomPopup, NPPriorityData);

            m_PopupEventAssociation = new Dictionary<PopupEvent, PopupProperties[]>();
            // Array order matters only for ties: when priorities are equal, the first eligible
            // entry wins.
            m_PopupEventAssociation.Add(PopupEvent.NewPlayerRecruited, new[] { NPPopupColSpePropties, AppRatingProperties });
            m_PopupEventAssociation.Add(PopupEvent.SpecialCollectionEvent, new[] { AppRatingProperties, NPPopupColSpePropties });
            m_PopupEventAssociation.Add(PopupEvent.ClubLevelUp, new[] { AppRatingProperties });
            m_PopupEventAssociation.Add(PopupEvent.UserLevelUp, new[] { AppRatingProperties });
            m_PopupEventAssociation.Add(PopupEvent.AppLaunch, new[] { NPPopupColSpePropties });
            m_PopupEventAssociation.Add(PopupEvent.SpecialCollectionEventDaily, new[] { NPPopupColSpePropties, AppRatingProperties });
            m_PopupEventAssociation.Add(PopupEvent.None, new PopupProperties[] { });
            // Starts a first reachability ping, subject to the interval throttle.
            CheckInternetAvailability();
        }

        public override void OnApplicationPause(bool pauseStatus)
        {
            base.OnApplicationPause(pauseStatus);

            Services.Get<AdsTP>().OnApplicationPause(pauseStatus);
        }

        public void SendEvent(PopupEvent eventPopup)
        {
            ChoosePopupToShow(eventPopup);
        }

        /// <summary>
        /// Keeps the candidate with the lowest PriorityPopup whose predicate passes and whose
        /// cooldown has expired; 9999 stands for nothing chosen yet. Example: for
        /// NewPlayerRecruited with NP priority 2 and AppRating priority 1, both eligible, NP is
        /// taken first, then AppRating replaces it because 1 &lt; 2.
        /// </summary>
        void ChoosePopupToShow(PopupEvent eventPopup)
        {
            int priorityLevel = 9999;
            LogSystem.LogMessage("[Popup Choice] " + eventPopup.ToString(), "Popups");
            PopupProperties popupToShow = null;
            foreach (PopupProperties popup in m_PopupEventAssociation[eventPopup])
            {
                if (IsTestDevice)
                {
                    LogSystem.LogMessage("  " + popup.m_PopupSettings.PopupID + " : priority " + priorityLevel + " > " + popup.m_PopupSettings.PriorityPopup + " ? / " + "condition " + popup.m_Predicate() + " ? / " + "cooldown " + CheckCooldownPopup(popup) + " ? \n "
                        + "(" + m_Cooldowns[popup.m_PopupSettings.PopupID] + " + " + m_ServiceGlobalCH.m_PopupDisplayPrioritiesHandler[(int)popup.m_PopupSettings.PopupID].CooldownPopup + " <= "
                        + Assets.LorriTra.Core.Scripts.Utils.Time.DorrobexDate.Now + ")", "Popups");
                }

                // The priority test comes first, so the predicate and cooldown are skipped for
                // candidates that cannot win.
                if (priorityLevel > popup.m_PopupSettings.PriorityPopup && popup.m_Predicate() && CheckCooldownPopup(popup))
                {
                    priorityLevel = popup.m_PopupSettings.PriorityPopup;
                    popupToShow = popup;
                }
            }

            if (popupToShow != null)
            {
                m_RequestedPopup = new PopupRequest(eventPopup, popupToShow);
            }
        }

        /// <summary>
        /// Meant to follow SendEvent. With no pending request it does nothing, and because the
        /// display is delayed it returns before the popup appears.
        /// </summary>
        public void ShowPopup()
        {
            RoutineApparingPopup(m_RequestedPopup);
        }

        /// <summary>
        /// A type is off cooldown when its last-shown time, serialized to the same long form as
        /// NowLong, plus its configured CooldownPopup, is not later than now.
        /// </summary>
        private bool CheckCooldownPopup(PopupProperties popup)
        {
            return DorrobexDate.SerializeDate(m_Cooldowns[popup.m_PopupSettings.PopupID]) + m_ServiceGlobalCH.m_PopupDisplayPrioritiesHandler[(int)popup.m_PopupSettings.PopupID].CooldownPopup <= DorrobexDate.NowLong;
        }

        /// <summary>
        /// Restarts the cooldown of every popup type, not only the one shown, so any display blocks
        /// both kinds. It indexes by position so the loop never enumerates the dictionary while
        /// writing to it.
        /// </summary>
        private void AddCooldown()
        {
            for (int i = 0; i < m_Cooldowns.Count; i++)
            {
                m_Cooldowns[m_Cooldowns.Keys.ElementAt(i)] = DorrobexDate.Now;
            }
        }

        #region NPPopup
        /// <summary>
        /// Maps the triggering event to its configured behavior. Events without a setting of their
        /// own, such as NewPlayerRecruited, fall back to the in-game NPPopup.
        /// </summary>
        private NPPopupBehav ShowNPPopup(PopupEvent eventTrigger)
        {
            return eventTrigger switch
            {
                (PopupEvent.AppLaunch) => ShowPopupStart(),
                (PopupEvent.SpecialCollectionEventDaily) => ShowPopupDailyEvent(),
                (PopupEvent.SpecialCollectionEvent) => ShowPopupCollectionEvent(),
                _ => NPPopupBehav.NPPopup
            };
        }

        private NPPopupBehav ShowPopupStart()
        {
            return Config.GetCH<ServiceGlobalsCH>().m_NPPopupHandler.StartBehavior;
        }

        private NPPopupBehav ShowPopupCollectionEvent()
        {
            return Config.GetCH<ServiceGlobalsCH>().m_NPPopupHandler.CollectionEventBehavior;
        }

        private NPPopupBehav ShowPopupDailyEvent()
        {
            return Config.GetCH<ServiceGlobalsCH>().m_NPPopupHandler.DailyEventBehavior;
        }

        /// <summary>
        /// All terms must hold: no NeverAskAgain unless the refusal wait has passed, the session
        /// cap is not reached, permission is not Accepted, the install is older than
        /// MinCalendarTimePlayed, and the time since the last display exceeds a base gap that grows
        /// by a step per display. TimeSpans are turned into milliseconds to compare with NowLong.
        /// Example: base 60000, step 30000 and two past displays need more than 120000 ms.
        /// </summary>
        private bool CanNpPopupBeShown()
        {
            NPPopupSubCH NPPopupCH = Config.GetCH<ServiceGlobalsCH>().m_NPPopupHandler;

            return (m_ServiceSubData.NPPopupStates != NPPopupView.NPPopupStates.NeverAskAgain ||
                DorrobexDate.NowLong - m_ServiceSubData.LastimeNPPopupShown > NPPopupCH.MinCalendarTimePlayedSinceRefusal.Ticks / TimeSpan.TicksPerMillisecond) &&
                m_NbNPPopupInSameSession < NPPopupCH.MaxDisplaySession &&
                m_ServiceSubData.NPPopupStates != NPPopupView.NPPopupStates.Accepted &&
                NPPopupCH.MinCalendarTimePlayed.Ticks / TimeSpan.TicksPerMillisecond < DorrobexDate.NowLong - GameSave.GetGSH<LocalUserGSH>().InstallDate &&
                m_ServiceSubData.NbNPPopupShown * NPPopupCH.MinCumulativeTimeSinceLastNPPopupIncreaseValue + NPPopupCH.MinCumulativeTimeSinceLastNPPopup
                < DorrobexDate.NowLong - m_ServiceSubData.LastimeNPPopupShown;
        }

        /// <summary>
        /// Records the time before asking, so the backoff counts from this request. The OS answer
        /// arrives later in CheckAnswerPopup.
        /// </summary>
        public void ShowNativePermissionPopup()
        {
            m_ServiceSubData.LastimeNPPopupShown = DorrobexDate.NowLong;
            Services.Get<MiscTP>().ShowNative(CheckAnswerPopup);
        }

        /// <summary>
        /// Any behavior other than None counts as a display: cooldowns restart, and the saved total
        /// and the session count rise, which feeds the backoff and the cap. NPPopup opens the
        /// in-game popup, and Native asks the OS directly.
        /// </summary>
        private void CustomPopup(PopupRequest popupRequest)
        {
            NPPopupBehav ShowNPPopUp = ShowNPPopup(popupRequest.m_Event);
            if (ShowNPPopUp != NPPopupBehav.None)
            {
                AddCooldown();
                m_ServiceSubData.NbNPPopupShown++;
                m_NbNPPopupInSameSession++;
            }
            if (ShowNPPopUp == NPPopupBehav.NPPopup)
            {
                m_ServiceSubData.LastimeNPPopupShown = DorrobexDate.NowLong;
                GoTo(new NPPopupController());
            }

            if (ShowNPPopUp == NPPopupBehav.Native)
            {
                ShowNativePermissionPopup();
            }
        }

        /// <summary>
        /// Saves the OS answer and reports it to analytics. Accepted stops all further permission
        /// popups.
        /// </summary>
        private void CheckAnswerPopup(SA_Result result)
        {
            if (result.IsSucceeded)
            {
                m_ServiceSubData.NPPopupStates = NPPopupView.NPPopupStates.Accepted;
                Services.Get<AnalyticsTP>().EventNotificationStatusUpdated(true);
            }
            else
            {
                m_ServiceSubData.NPPopupStates = NPPopupView.NPPopupStates.Refused;
                Services.Get<AnalyticsTP>().EventNotificationStatusUpdated(false);
            }
        }

        /// <summary>
        /// True asks the OS again. False stores NeverAskAgain, which CanNpPopupBeShown lets through
        /// only after MinCalendarTimePlayedSinceRefusal.
        /// </summary>
        public void NotificationSettingChanged(bool value)
        {
            if (value)
            {
                ShowNativePermissionPopup();
            }
            else
            {
                m_ServiceSubData.NPPopupStates = NPPopupView.NPPopupStates.NeverAskAgain;
            }
        }
        #endregion

        #region AppRating
        /// <summary>
        /// Stores total play time rather than a clock date, because the next check measures play
        /// time since this point.
        /// </summary>
        public void ShowAppRating(PopupRequest popupRequest)
        {
            AddCooldown();
            m_ServiceSubData.NumberOfAppRatingDisplayed++;
            m_ServiceSubData.LastAppRatingPopupDisplayedTime = GameSave.GetGSH<LocalUserGSH>().TotalTimePlayed;
            GoTo(new AppRatingController());
        }

        /// <summary>
        /// Requires the popup to be enabled in saved data, AppRating content to be unlocked, enough
        /// play time since the last display, and a long enough current session. On test devices the
        /// debug block logs each term.
        /// </summary>
        private bool CanAppRatingPopupBeShown()
        {
            AppRatingSubCH AppRatingCH = Config.GetCH<ServiceGlobalsCH>().m_AppRatingHandler;
            string debugText = "[AppRating Check]";
            bool AppRatingCondition = m_ServiceSubData.IsAppRatingPopupActivated && Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.AppRating) &&
                m_ServiceSubData.LastAppRatingPopupDisplayedTime + GetMinTimePlayedSinceLastAppRatingPopup() <= GameSave.GetGSH<LocalUserGSH>().TotalTimePlayed &&
                GameSave.GetGSH<GlobalGSH>().UserInfos.TimePlayedInCurrentSession >= AppRatingCH.MinTimePlayedInCurrentSession;

            if (IsTestDevice)
            {
                debugText += " => " + (AppRatingCondition ? "AppRating FIRED" : "Don't show appRating.");
                debugText += "\n IsAppRatingPopupActivated : " + (m_ServiceSubData.IsAppRatingPopupActivated) + " \nIsContentAvailable : " + Mediators.GetMC<FtueManagementMC>().IsContentAvailable(ContentAvailabilityTypes.AppRating)
                      + " \nLastAppRatingPopupDisplayedTime : " + (m_ServiceSubData.LastAppRatingPopupDisplayedTime) + " + GetMinTimePlayedSinceLastAppRatingPopup : " + GetMinTimePlayedSinceLastAppRatingPopup()
                      + " = " + (m_ServiceSubData.LastAppRatingPopupDisplayedTime + GetMinTimePlayedSinceLastAppRatingPopup())
                      + " <= TotalTimePlayed : " + GameSave.GetGSH<LocalUserGSH>().TotalTimePlayed
                      + " ? " + (m_ServiceSubData.LastAppRatingPopupDisplayedTime + GetMinTimePlayedSinceLastAppRatingPopup() <= GameSave.GetGSH<LocalUserGSH>().TotalTimePlayed)
                      + "\nTimePlayedInCurrentSession : " + GameSave.GetGSH<GlobalGSH>().UserInfos.TimePlayedInCurrentSession + " >= MinTimePlayedInCurrentSession : " + (AppRatingCH.MinTimePlayedInCurrentSession)
                      + " ? " + (GameSave.GetGSH<GlobalGSH>().UserInfos.TimePlayedInCurrentSession >= AppRatingCH.MinTimePlayedInCurrentSession);
                LogSystem.LogMessage(debugText, "Popups");
                UnityEngine.Debug.Log(debugText);
            }
            return AppRatingCondition;
        }

        /// <summary>
        /// The required play time grows with each display. Example: base 600, increase 300 and two
        /// displays give 1200.
        /// </summary>
        private long GetMinTimePlayedSinceLastAppRatingPopup()
        {
            return m_ServiceGlobalCH.m_AppRatingHandler.MinTimePlayedSinceLastPopup + (m_ServiceSubData.NumberOfAppRatingDisplayed * m_ServiceGlobalCH.m_AppRatingHandler.IncreaseValueMinTimePlayerSinceLastPopup);
        }
        #endregion

        #region Network
        /// <summary>
        /// Waits the smaller of the event's delay and timeout, in milliseconds, then runs the
        /// display method and clears the pending request. Example: delay 2000 and timeout 1500 wait
        /// 1500 ms.
        /// </summary>
        private async void RoutineApparingPopup(PopupRequest requestedPopup)
        {
            if (requestedPopup != null)
            {
                long delay = requestedPopup.m_Popup.m_PopupSettings.GetDelayFor(requestedPopup.m_Event);
                long timeout = requestedPopup.m_Popup.m_PopupSettings.GetTimeoutFor(requestedPopup.m_Event);
                await Task.Delay((int)Math.Min(delay, timeout));

                requestedPopup.m_Popup.m_GoTOMethod(requestedPopup);
                m_RequestedPopup = null;
            }
        }

        /// <summary>
        /// Reading starts a throttled ping but returns the cached value at once, so a change shows
        /// only on a later read or through OnInternetAvailabilityChanged.
        /// </summary>
        public bool InternetAvailability
        {
            get
            {
                CheckInternetAvailability();
                return m_IsOnline;
            }
            set
            {
                // The event fires only on an actual change, not on every ping result.
                if (m_IsOnline != value)
                {
                    m_IsOnline = value;
                    OnInternetAvailabilityChanged?.Invoke(m_IsOnline);
                    Debug.Log("Internet availability changed: " + m_IsOnline);
                }
            }
        }

        /// <summary>
        /// Starts a ping only when none is running and more than m_PingInterval real seconds have
        /// passed since the last start. Because m_LastPing starts at 0, no ping starts until that
        /// many seconds after app startup.
        /// </summary>
        private void CheckInternetAvailability()
        {
            Debug.Log("Ping: " + m_PingIsRunning + " / " + Time.realtimeSinceStartup + " - " + m_LastPing + " > " + m_PingInterval);
            if (!m_PingIsRunning && Time.realtimeSinceStartup - m_LastPing > m_PingInterval)
            {
                m_LastPing = Time.realtimeSinceStartup;
                if (!m_PingIsRunning)
                {
                    Corouter.StartCoroutine(Ping());
                }
            }
        }

        private IEnumerator Ping()
        {
            Debug.Log("Ping...");
            m_PingIsRunning = true;
            m_PingRequest = new UnityWebRequest(m_PingURL);
            yield return m_PingRequest.SendWebRequest();
            Debug.Log("Ping Result: " + m_PingRequest.isNetworkError + " " + m_PingRequest.isHttpError + " " + m_PingRequest.isDone);
            // Only a network error counts as offline; an HTTP error status still means the host
            // answered.
            InternetAvailability = !m_PingRequest.isNetworkError;
            m_PingIsRunning = false;
        }
        #endregion

        #region CustomerSupport
        /// <summary>
        /// Leaves blank lines above a separator for the user's message, then appends the build
        /// version and the analytics player summary. The recipient comes from localization.
        /// </summary>
        public void ShareEmailCustomerSupport()
        {
            string emailBody = "\n\n\n\n\n\n --------------------------- ";
            emailBody += "Version: " + Services.Get<MiscTP>().BuildVersion + "\n " + Services.Get<AnalyticsTP>().CommonPlayerParamsRecap();
            Services.Get<MiscTP>().ShareEmail("", emailBody, LocalizationCH.GetTranslation("Settings_EmailAdress_CustomerSupport"));
        }
        #endregion

        /// <summary>
        /// Pairs an eligibility check, a display method and the config settings (priority,
        /// cooldown, delays) for one popup type.
        /// </summary>
        public class PopupProperties
        {
            public readonly Func<bool> m_Predicate;
            public readonly Action<PopupRequest> m_GoTOMethod;
            public readonly PopupDisplayPrioritiesSubCH m_PopupSettings;

            public PopupProperties(Func<bool> predicate, Action<PopupRequest> goToMethod, PopupDisplayPrioritiesSubCH popupSettings)
            {
                m_Predicate = predicate;
                m_GoTOMethod = goToMethod;
                m_PopupSettings = popupSettings;
            }
        }

        /// <summary>
        /// A chosen popup plus the event that picked it. The event selects the delay, the timeout
        /// and the permission-popup behavior.
        /// </summary>
        public class PopupRequest
        {
            public readonly PopupEvent m_Event;
            public readonly PopupProperties m_Popup;

            public PopupRequest(PopupEvent eventPopup, PopupProperties popup)
            {
                m_Event = eventPopup;
                m_Popup = popup;
            }
        }
    }
}
