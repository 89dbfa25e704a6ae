/*
 * Wraps one notification time range record, which NotificationConfigSubCH finds by TimeRangeID
 * through its main handler. All properties read from Data unchanged except the two range arrays.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;
using System.Linq;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{

    [Serializable]
    public class NotificationTimeRangesSubCHData
    {
        public int      m_TimeRangeID;
        public bool     m_IsLocalTime;
        public int      m_UTCOffset;
        public bool     m_IsCancelled;
        public float[]  m_StartTimeRange;
        public float[]  m_EndTimeRange;
    }

    public class NotificationTimeRangesSubCH : ModelSubCH<NotificationTimeRangesSubCHData, ServiceGlobalsCH>
    {
        public int      TimeRangeID     => Data.m_TimeRangeID;
        public bool     IsLocalTime     => Data.m_IsLocalTime;
        public int      UTCOffset       => Data.m_UTCOffset;
        public bool     IsCancelled     => Data.m_IsCancelled;
        /// <summary>
        /// Both range arrays come back as fresh copies from ToArray, so edits by callers never
        /// reach the config; a null array throws ArgumentNullException.
        /// </summary>
        public float[]  StartTimeRange  => Data.m_StartTimeRange.ToArray();
        public float[]  EndTimeRange    => Data.m_EndTimeRange.ToArray();

        public NotificationTimeRangesSubCH(NotificationTimeRangesSubCHData data, DataContext context, ServiceGlobalsCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }
}
