/*
 * Describes one notification: its enable flag, scheduling limit and reminder list, plus links to a
 * time range and a layout. The record stores only the two IDs, and BuildData turns them into the
 * matching NotificationTimeRangesSubCH and NotificationLayoutSubCH objects fetched from the owning
 * ServiceGlobalsCH.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;
using System.Linq;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{

    [Serializable]
    public class NotificationConfigSubCHData
    {
        public int      m_NotificationID;
        public int      m_TimeRangeID;
        public int      m_NotificationLayoutID;
        public bool     m_IsNotificationEnable;
        public long     m_TimeLimitScheduleDailyNotif;
        public int[]    m_TimeReminders;
    }

    public class NotificationConfigSubCH : ModelSubCH<NotificationConfigSubCHData, ServiceGlobalsCH>
    {
        public NotificationTimeRangesSubCH  m_NotifTimeRange;
        public NotificationLayoutSubCH      m_NotifLayout;

        public int      NotificationID                  => Data.m_NotificationID;
        public int      TimeRangeID                     => Data.m_TimeRangeID;
        public int      NotificationLayoutID            => Data.m_NotificationLayoutID;
        public bool     IsNotificationEnable            => Data.m_IsNotificationEnable;
        /// <summary>
        /// Scaled by 1000, so a stored 45 becomes 45000.
        /// </summary>
        public long     TimeLimitScheduleDailyNotif     => Data.m_TimeLimitScheduleDailyNotif * 1000;
        /// <summary>
        /// ToArray hands out a fresh copy on each call, so callers cannot change the stored
        /// reminders; a null array throws ArgumentNullException.
        /// </summary>
        public int[]    TimerReminders                  => Data.m_TimeReminders.ToArray();

        public NotificationConfigSubCH(NotificationConfigSubCHData data, DataContext context, ServiceGlobalsCH mainHandler = null) : base(data, context, mainHandler)
        { }

        protected override void BuildData()
        {
            // Base setup runs first. The two lookups after it can only find time ranges and
            // layouts that the main handler already holds at that point.
            base.BuildData();
            m_NotifTimeRange    = MainHandler.GetNotifTimeByID(TimeRangeID);
            m_NotifLayout       = MainHandler.GetNotifLayoutByID(NotificationLayoutID);
        }
    }
}
