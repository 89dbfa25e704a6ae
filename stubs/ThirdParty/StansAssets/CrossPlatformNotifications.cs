// Stand-in for Stan's Assets Ultimate Mobile local notifications (the client the game schedules and clears with).
// Not Stan's Assets' code. Scheduled requests are kept in memory for the run: pending until their time comes (wall clock), delivered after.
// Removing all pending or delivered notifications clears them here and in AN_NotificationManager (the same device).
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Android.App;
using SA.Foundation.Events;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.CrossPlatform.Notifications
{
    public static class UM_NotificationCenter
    {
        public static UM_iNotificationsClient Client { get; } = new UM_iNotificationsClient();
    }

    public sealed class UM_iNotificationsClient
    {
        private readonly List<UM_NotificationRequest> m_Scheduled = new List<UM_NotificationRequest>();

        internal UM_iNotificationsClient() { }

        /// <summary>The notification the app was opened from; null unless a test sets it.</summary>
        public UM_NotificationRequest LastOpenedNotification { get; set; }

        public SA_Event<UM_NotificationRequest> OnNotificationReceived { get; } = new SA_Event<UM_NotificationRequest>();

        public SA_Event<UM_NotificationRequest> OnNotificationClick { get; } = new SA_Event<UM_NotificationRequest>();

        /// <summary>Scheduled requests whose time has not come yet.</summary>
        public List<UM_NotificationRequest> PendingNotifications => m_Scheduled.Where(r => r.FireTime > DateTime.UtcNow).ToList();

        /// <summary>Schedules the request (a request with the same id is replaced) and answers success on the main thread.</summary>
        public void AddNotificationRequest(UM_NotificationRequest request, Action<SA_Result> callback)
        {
            m_Scheduled.RemoveAll(r => r.Identifier == request.Identifier);
            request.FireTime = DateTime.UtcNow.AddSeconds(request.Trigger.Seconds);
            m_Scheduled.Add(request);
            Debug.Log("[Stan's Assets] notification " + request.Identifier + " scheduled in " + request.Trigger.Seconds + "s: "
                + request.Content.Title + " / " + request.Content.Body);
            SA.Foundation.StandInMainThread.Post(() => callback?.Invoke(new SA_Result()));
        }

        public void RemoveAllPendingNotifications()
        {
            DateTime now = DateTime.UtcNow;
            int removed = m_Scheduled.RemoveAll(r => r.FireTime > now) + AN_NotificationManager.RemoveScheduled(true, now);
            Debug.Log("[Stan's Assets] removed " + removed + " pending notification(s)");
        }

        public void RemoveAllDeliveredNotifications()
        {
            DateTime now = DateTime.UtcNow;
            int removed = m_Scheduled.RemoveAll(r => r.FireTime <= now) + AN_NotificationManager.RemoveScheduled(false, now);
            Debug.Log("[Stan's Assets] removed " + removed + " delivered notification(s)");
        }
    }

    public sealed class UM_Notification
    {
        public string Title { get; private set; } = "";
        public string Body { get; private set; } = "";

        public void SetTitle(string title) => Title = title ?? "";

        public void SetBody(string body) => Body = body ?? "";
    }

    public sealed class UM_TimeIntervalNotificationTrigger
    {
        public UM_TimeIntervalNotificationTrigger(long seconds)
        {
            Seconds = seconds;
        }

        public long Seconds { get; }
    }

    public sealed class UM_NotificationRequest
    {
        public UM_NotificationRequest(int identifier, UM_Notification content, UM_TimeIntervalNotificationTrigger trigger)
        {
            Identifier = identifier;
            Content = content;
            Trigger = trigger;
        }

        public int Identifier { get; }
        public UM_Notification Content { get; }
        public UM_TimeIntervalNotificationTrigger Trigger { get; }

        /// <summary>When the notification is due (UTC), set when it is scheduled.</summary>
        public DateTime FireTime { get; internal set; }
    }
}
