/*
 * Plans local reminder notifications, hands them to the platform notification service, and records
 * each scheduled id with its type in a JSON file. That record lets a later launch or click report
 * which kind of notification opened the app. Two planners fill separate in-memory lists: basic
 * reminders at configured delays, from the first notification config entry, and daily reminders at
 * fixed hours, from the second. ScheduleNotifications runs after the planners; it sends every
 * future entry from both lists and overwrites the save file. On pause, gated by the NP popup state
 * and by FtueManagementMC content availability, pending and delivered notifications are cleared
 * and the lists are rebuilt and sent. On initialization the class reports any launch from a
 * notification and subscribes to receive and click events.
 */
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.ViewController.Popups.NPPopup;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Misc;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using SA.CrossPlatform.Notifications;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.MediatorControllers
{
    public class LocalNotificationMC : MediatorController
    {

        /*===========================================================================================================*/

        private GlobalGSH m_GlobalGSH;
        /// <summary>
        /// Holds the notification handler list; index 0 configures basic reminders and index 1
        /// configures daily ones.
        /// </summary>
        private ServiceGlobalsCH m_ServiceGlobalsCH;

        /// <summary>
        /// Each planner clears only its own list, so the other list keeps whatever was planned
        /// before; ScheduleNotifications sends the contents of both.
        /// </summary>
        private List<Notifications> m_BasicReminders;
        private List<Notifications> m_DailyReminders;

        /// <summary>
        /// Incremented for each notification handed to the scheduler and decremented in the
        /// scheduling callback.
        /// </summary>
        private int m_NotifsPlanned;

        private const string m_PlayerPrefsKey_NotifIdsList = "KeyNotifIdsList";
        /// <summary>
        /// File name under Application.persistentDataPath for the record that maps ids to types.
        /// </summary>
        private const string m_LocalNotificationSaveFileName = "notifs.save";

        /*===========================================================================================================*/

        public LocalNotificationMC(ContextMC context) : base(context)
        {
            GUIName = "Notifications";
            EnabledGUI = true;

            m_GlobalGSH = GameSave.GetGSH<GlobalGSH>();
            m_ServiceGlobalsCH = Config.GetCH<ServiceGlobalsCH>();

            m_BasicReminders = new List<Notifications>();
            m_DailyReminders = new List<Notifications>();
        }

        public override void Initialize()
        {
            base.Initialize();
            SubscribeToTheNotificationEvents();
        }

        public void SubscribeToTheNotificationEvents()
        {
            var client = UM_NotificationCenter.Client;

            // Checked before the wipe below, so an app launch caused by a notification is reported
            // to analytics while its id can still be resolved from the saved file.
            UM_NotificationRequest lastNotificationRequest = client.LastOpenedNotification;

            if (lastNotificationRequest != null)
            {
                AppOpenedFromNotification(lastNotificationRequest.Identifier);
            }


            client.OnNotificationReceived.AddListener(OnNotificationReceived);
            client.OnNotificationClick.AddListener(OnNotificationClicked);

            // Clears everything at startup. In this class, new notifications are scheduled only
            // from OnApplicationPause or from the debug GUI buttons.
            client.RemoveAllPendingNotifications();
            client.RemoveAllDeliveredNotifications();
        }

        public void ScheduleNotifications()
        {
            try
            {
                // Restarts at zero on each run, so entries scheduled by earlier runs are not
                // counted.
                m_NotifsPlanned = 0;

                IEnumerable<Notifications> allNotifications = m_BasicReminders.Concat(m_DailyReminders);

                string debugLog = "<color=orange>[Local Notifs]</color> Scheduled notifs:\n";

                List<NotifTypeId> notifsToSave = new List<NotifTypeId>();

                foreach (var notification in allNotifications)
                {
                    Notifications temp = notification;
                    // Only future times are sent; entries whose time has passed stay in the lists
                    // but are skipped.
                    if (temp.m_TimeToBeSend > DorrobexDate.Now)
                    {
                        // The service takes a delay rather than a date, so the delay is computed
                        // from the shared clock; the cast below truncates any fraction of a
                        // second.
                        TimeSpan timeInterval = temp.m_TimeToBeSend - DorrobexDate.Now;

                        // If Device is a Test Device of App is in Editor, we want LOGs.
                        if (IsTestDevice || Application.isEditor)
                        {
                            // Log
                            DateTime fireTime = System.DateTime.Now + timeInterval;
                            debugLog += $" - {temp.m_NotificationType} in {timeInterval.TotalSeconds}s ({fireTime}): {temp.m_Title} / {temp.m_Text}\n";

                        }

                        // The returned id is stored with the type name so that FindNotifTypeFromId
                        // can map a notification that was opened or clicked back to Basic or
                        // Daily.
                        var notifId = Services.Get<MiscTP>().ScheduleNotification(temp.m_Text, (long)timeInterval.TotalSeconds, temp.m_Title, OnNotifScheduled);

                        notifsToSave.Add(new NotifTypeId { id = notifId, type = temp.m_NotificationType.ToString() });
                        m_NotifsPlanned++;
                    }
                }

                // Log
                if (IsTestDevice || Application.isEditor)
                {
                    Debug.Log($"{debugLog}\n => {m_NotifsPlanned} notifs planned.");
                }

                LocalNotificationsSave notificationsSave = new LocalNotificationsSave();
                notificationsSave.m_Notifications = notifsToSave;
                // The save file is overwritten with only this run's ids, so ids from earlier runs
                // can no longer be looked up afterwards.
                WriteLocalNotifSave(notificationsSave);
            }
            catch (Exception e)
            {
                // Any exception, including a failed file write, is logged and not rethrown, so the
                // caller's pause handling continues.
                Debug.LogError("An exception occured while scheduling notifications: " + e);
            }
        }

        private void OnNotifScheduled(bool success)
        {
            // Decrements whether or not scheduling succeeded.
            m_NotifsPlanned--;
        }

        public void PlanificationBasicReminders()
        {
            m_BasicReminders.Clear();

            // Each value in TimerReminders is a delay in seconds from now, and each produces at
            // most one basic reminder, which is then fitted into an allowed hour window.
            var conf = m_ServiceGlobalsCH.m_NotifHandler[0];
            if (conf.IsNotificationEnable)
            {
                
                for (int i = 0; i < conf.TimerReminders.Length; i++)
                {
                    var now = DorrobexDate.Now;
                    DateTime reminderTime = now.AddSeconds(conf.TimerReminders[i]);
                    
                    string msg;
                    string title = "";


                    // Windows are tried in order. The first window that contains the reminder time
                    // accepts it unchanged; otherwise the time is moved to a window start, as
                    // traced below.
                    for (int j = 0; j < conf.m_NotifTimeRange.StartTimeRange.Length; j++)
                    {
                        // The title and body are rebuilt for each window tried. The FTUE text
                        // variants are used while the club has not been updated. The body shows
                        // the revenue that RevenueGenerationMC computes up to the reminder time.
                        if (!m_GlobalGSH.m_ActiveClubsHandlers[0].AsBeenUpdated())
                        {
                            title =   conf.m_NotifLayout.TextTopIDFTUE
                                .Translate(m_GlobalGSH.m_ActiveClubsHandlers[0].ClubName, m_GlobalGSH.m_ActiveClubsHandlers[0]
                                .CountryFlagEmoji) ?? "";
                            
                            msg =   conf.m_NotifLayout.TextBotIDFTUE.Translate(Mediators.GetMC<RevenueGenerationMC>()
                                    .GetDisplayForm(Mediators.GetMC<RevenueGenerationMC>().GenerateRevenueProcess(reminderTime, false))) ?? "";
                        }
                        else
                        {
                            title =   conf.m_NotifLayout.TextTopID.Translate(m_GlobalGSH.m_ActiveClubsHandlers[0].ClubName,
                                m_GlobalGSH.m_ActiveClubsHandlers[0].CountryFlagEmoji) ?? "";
                            
                            msg =   conf.m_NotifLayout.TextBotID.Translate(Mediators.GetMC<RevenueGenerationMC>()
                                    .GetDisplayForm(Mediators.GetMC<RevenueGenerationMC>().GenerateRevenueProcess(reminderTime, false))) ?? "";
                        }
                        
                        if (CheckGoodTimeRange(conf.m_NotifTimeRange.StartTimeRange[j], conf.m_NotifTimeRange.EndTimeRange[j], reminderTime))
                        {

                            m_BasicReminders.Add(new Notifications(msg, title, reminderTime,
                                NotificationsType.Basic));
                            break;
                        }
                        else 
                        {
                            // When IsCancelled is set, a time outside a window is not moved, so a
                            // time that falls outside every window produces no reminder.
                            if (!conf.m_NotifTimeRange.IsCancelled)
                            {
                                // With windows 9 to 12 and 18 to 22: 7:30 moves to 9:00 the same
                                // day. 13:00 skips window 0 and moves to 18:00. 23:00 reaches the
                                // last window and moves to 9:00 the next day. Minutes are dropped
                                // because only the whole start hour is added to the date.
                                if (reminderTime.Hour < (int)conf.m_NotifTimeRange.StartTimeRange[j])
                                {
                                    reminderTime = reminderTime.Date
                                        .AddHours((int)conf.m_NotifTimeRange.StartTimeRange[j]);
                                }
                                else if (j < conf.m_NotifTimeRange.StartTimeRange.Length - 1)
                                {
                                    continue;
                                }
                                else
                                {
                                    reminderTime = reminderTime.Date.AddDays(1)
                                        .AddHours((int)conf.m_NotifTimeRange.StartTimeRange[0]);
                                }
                            
                                m_BasicReminders.Add(new Notifications(msg, title, reminderTime,
                                    NotificationsType.Basic));
                                break;
                            }
                        }
                    }

                }
            }
        }

        public void PlanificationDailyReminders()
        {
            // For each configured start hour, one daily reminder is planned for each day of the
            // schedule limit.
            m_DailyReminders.Clear();

            var conf = m_ServiceGlobalsCH.m_NotifHandler[1];
            if (conf.IsNotificationEnable)
            {
                var now = DorrobexDate.Now;
                
                for (int i = 0; i < conf.m_NotifTimeRange.StartTimeRange.Length; i++)
                {
                    // An entry whose whole hour is 0 is skipped, so it produces no daily
                    // reminders.
                    if ((int)conf.m_NotifTimeRange.StartTimeRange[i] != 0)
                    {
                        // Today's date at the start hour. AddDays runs before each Add, so the
                        // first reminder falls tomorrow.
                        var nowPlusDay = new DateTime(now.Year, now.Month, now.Day, (int)conf.m_NotifTimeRange.StartTimeRange[i], 0, 0);
                        
                        string msg;
                        string title = "";

                        // The limit is converted from milliseconds to days. For example,
                        // 259,200,000 gives 3, so each start hour gets reminders on the next three
                        // days.
                        for (int j = 0; j < conf.TimeLimitScheduleDailyNotif / 24 / 60 / 60 / 1000; j++)
                        {
                            if (!m_GlobalGSH.m_ActiveClubsHandlers[0].AsBeenUpdated())
                            {
                                title = conf.m_NotifLayout.TextTopIDFTUE.Translate(m_GlobalGSH.m_ActiveClubsHandlers[0]
                                        .CityName.Translate()) ?? "";
                                
                                // Only the title uses club data, through the translated city name;
                                // both body variants receive the same literal argument.
                                msg = conf.m_NotifLayout.TextBotIDFTUE.Translate("[DAILY EVENT NAME]") ?? "";
                            }
                            else
                            {
                                title = conf.m_NotifLayout.TextTopID.Translate(m_GlobalGSH.m_ActiveClubsHandlers[0]
                                    .CityName.Translate()) ?? "";
                                
                                msg = conf.m_NotifLayout.TextBotID.Translate("[DAILY EVENT NAME]") ?? "";
                            }

                            nowPlusDay = nowPlusDay.AddDays(1);
                            m_DailyReminders.Add(new Notifications(msg, title,nowPlusDay, NotificationsType.Daily));
                        }
                    }
                }
            }
        }

        public bool CheckGoodTimeRange(float startTime, float endTimes, DateTime date)
        {
            float hourOfDay;
            // Hour as a fraction of the day, e.g. 14:30 gives 14.5; seconds are ignored.
            hourOfDay = date.Hour + (date.Minute / 60f);
            // Both bounds must lie between 0 and 23 with the end after the start, so a window that
            // crosses midnight never matches. Both bounds are exclusive, so exactly 9:00 is
            // outside a 9 to 12 window.
            if (startTime >= 0 && startTime <= 23
                && endTimes >= 0 && endTimes <= 23
                && endTimes > startTime
                && hourOfDay < endTimes && hourOfDay > startTime)
            {
                return true;
            }
            return false;
        }
        
        public override void OnGUI(MediatorControllerGUI infos)
        {
            // Debug buttons placed side by side. Each one replans one list and reschedules, and
            // the other list is sent again with whatever it already holds.
            Rect rect = new Rect(infos.m_UniversalMargin, new Vector2(infos.m_IdealSize.x / 3, Screen.height / 10));
            if (GUI.Button(rect, "Basic", infos.boxStyle))
            {
                PlanificationBasicReminders();
                ScheduleNotifications();
            }
            rect.x += rect.width;

            if (GUI.Button(rect, "Daily", infos.boxStyle))
            {
                PlanificationDailyReminders();
                ScheduleNotifications();
            }

            base.OnGUI(infos);
        }

        public override void OnApplicationPause(bool pauseStatus)
        {
            try
            {
                // Nothing is cleared or scheduled unless the NP popup state is Accepted.
                if (GameSave.GetGSH<LocalUserGSH>().Services.NPPopupStates == NPPopupView.NPPopupStates.Accepted)
                {
                    var client = UM_NotificationCenter.Client;

                    // Clearing runs on both pause and resume, so reminders planned at pause are
                    // removed when the app comes back.
                    client.RemoveAllPendingNotifications();
                    client.RemoveAllDeliveredNotifications();
                    
                    if (pauseStatus)
                    {
                        if (Mediators.GetMC<FtueManagementMC>().IsContentAvailable(Data.GameConfigurations.FTUE.sub
                            .ContentAvailabilityTypes.LocalNotifs_BasicReminders))
                        {
                            PlanificationBasicReminders();
                        }
                        if (Mediators.GetMC<FtueManagementMC>().IsContentAvailable(Data.GameConfigurations.FTUE.sub
                            .ContentAvailabilityTypes.LocalNotifs_DailyReminders))
                        {
                            PlanificationDailyReminders();
                        }

                        ScheduleNotifications();
                    }
                }

                // Runs inside the try block, so it is skipped if planning throws first.
                base.OnApplicationPause(pauseStatus);
            }
            catch (Exception e)
            {
                Debug.LogError("An exception occured while OnApplicationPause > Schedule notifications : " + e);
            }
        }

        /// <summary>
        /// Yields one frame at a time until the scheduling callbacks bring m_NotifsPlanned down to
        /// zero, then runs the base pause handling.
        /// </summary>
        private IEnumerator WaitForNotifSent(bool pauseStatus)
        {
            Debug.Log("Début coroutine");
            int i = 0;
            while (m_NotifsPlanned > 0)
            {
                Debug.Log("Frame " + (++i) + " => notifs pas encore envoyées : " + m_NotifsPlanned);
                yield return null;
            }

            Debug.Log("Frame " + (i++) + " => fin coroutine : " + m_NotifsPlanned);
            base.OnApplicationPause(pauseStatus);
        }

        /*===========================================================================================================*/
        #region Other Methods

        public void OnNotificationReceived(UM_NotificationRequest request)
        {
            if (request == null)
            {
                return;
            }

            Debug.Log("Received notif " + request.Identifier + " while app was running");
        }

        public void OnNotificationClicked(UM_NotificationRequest request)
        {
            if (request == null)
            {
                return;
            }
            Debug.Log("Clicked on a notif " + request.Identifier + " while app was running");

            // Clicks are reported through the same analytics path as launches from a notification.
            AppOpenedFromNotification(request.Identifier, true);
        }

        public void AppOpenedFromNotification(int notifId, bool whileRunning = false)
        {
            // The type is looked up in the file written at scheduling time; an id that is not
            // found is reported as "unknown".
            string notifType = FindNotifTypeFromId(notifId);
            Services.Get<AnalyticsTP>().EventAppOpenedFromNotif(notifType);
        }

        #endregion

        private string FindNotifTypeFromId(int notifId)
        {
            string notifType = "unknown";
            try
            {
                LocalNotificationsSave localNotifSave = GetLocalNotifSave();

                if(localNotifSave != null)
                {
                    if (localNotifSave.m_Notifications != null)
                    {
                        foreach (var notif in localNotifSave.m_Notifications)
                        {
                            // The loop has no break, so if an id appears more than once the last
                            // match wins.
                            if (notif.id == notifId)
                            {
                                notifType = notif.type;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On a read or parse failure the error is logged and "unknown" is returned.
                Debug.LogError("An exception occured while trying to retrieve the Notif types from IDs: " + e);
            }

            return notifType;
        }


        private LocalNotificationsSave GetLocalNotifSave()
        {
            string jsonString = "";

            string filePath = GetLocalNotifSaveFilePath();

            if (File.Exists(filePath))
            {
                jsonString = File.ReadAllText(filePath);
            }

            // A missing or empty file yields an empty record instead of null.
            if (!string.IsNullOrEmpty(jsonString))
            {
                return JsonUtility.FromJson<LocalNotificationsSave>(jsonString);
            }

            return new LocalNotificationsSave { m_Notifications = new List<NotifTypeId>() };
        }

        private void WriteLocalNotifSave(LocalNotificationsSave notificationsSave)
        {
            string jsonString = JsonUtility.ToJson(notificationsSave);
            // Overwrites any earlier record at the same path.
            File.WriteAllText(GetLocalNotifSaveFilePath(), jsonString);
        }

        private string GetLocalNotifSaveFilePath() => Application.persistentDataPath + $"/{m_LocalNotificationSaveFileName}";
        /*===========================================================================================================*/

        public struct Notifications
        {
            public string m_Text;
            public string m_Title;
            /// <summary>
            /// Absolute fire time from the shared clock; ScheduleNotifications turns it into a
            /// delay.
            /// </summary>
            public DateTime m_TimeToBeSend;
            /// <summary>
            /// The ToString name of this value is what gets stored in the save file and later sent
            /// to analytics.
            /// </summary>
            public NotificationsType m_NotificationType;
            public Notifications(string s, string title, DateTime time, NotificationsType type)
            {
                m_Text = s;
                m_Title = title;
                m_TimeToBeSend = time;
                m_NotificationType = type;
            }
        }

        public enum NotificationsType
        {
            Basic,
            Daily
        }


        /// <summary>
        /// Serializable so that JsonUtility can write and read the list of id and type pairs.
        /// </summary>
        [Serializable]
        public class LocalNotificationsSave
        {
            public List<NotifTypeId> m_Notifications;
        }

        [Serializable]
        public class NotifTypeId
        {
            /// <summary>
            /// Id returned by the scheduling service and matched against the notification's
            /// Identifier.
            /// </summary>
            public int id;
            public string type;
        }

    }

}
