/*
 * Exposes the timing and behaviour rules for the NP popup from service globals, converting raw int
 * fields into typed values on every read. Behaviour fields become NPPopupBehav values, day counts
 * become TimeSpan values, and cumulative-time fields are scaled by 1000 into long values. The
 * remaining counters pass through unchanged. Nothing is cached, so each property access recomputes
 * from Data.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals
{

    [Serializable]
    public class NPPopupSubCHData
    {
        public int m_StartBehavior;
        public int m_DailyEventBehavior;
        public int m_CollectionEventBehavior;
        public int m_NPPopupLifetime;
        public int m_MinCalendarTimePlayed;
        public int m_MinCumulativeTimeSinceLastNPPopup;
        public int m_MinCumulativeTimeSinceLastNPPopupIncreaseValue;
        public int m_MaxDisplaySession;
        public int m_NbNPPopupBeforeNeverAskAgain;
        public int m_MinCalendarTimePlayedSinceRefusal;
        public int m_MinCumulativeTimePlayedSinceRefusal;
    }

    public class NPPopupSubCH : ModelSubCH<NPPopupSubCHData, ServiceGlobalsCH>
    {
        /// <summary>
        /// A plain cast maps 0 to None, 1 to Native and 2 to NPPopup; any other int still casts
        /// without error, to an undefined enum value.
        /// </summary>
        public NPPopupBehav StartBehavior => (NPPopupBehav) Data.m_StartBehavior;
        public NPPopupBehav DailyEventBehavior => (NPPopupBehav) Data.m_DailyEventBehavior;
        public NPPopupBehav CollectionEventBehavior => (NPPopupBehav) Data.m_CollectionEventBehavior;
        public int NPPopupLifetime => Data.m_NPPopupLifetime;
        public int MaxDisplaySession => Data.m_MaxDisplaySession;
        public int NbNPPopupBeforeNeverAskAgain => Data.m_NbNPPopupBeforeNeverAskAgain;
        /// <summary>
        /// The int is taken as whole days, so a stored 3 becomes a TimeSpan of three days.
        /// </summary>
        public TimeSpan MinCalendarTimePlayed => new TimeSpan(Data.m_MinCalendarTimePlayed, 0, 0, 0);
        /// <summary>
        /// Multiplied by 1000, so a stored 90 is returned as 90000.
        /// </summary>
        public long MinCumulativeTimeSinceLastNPPopup => Data.m_MinCumulativeTimeSinceLastNPPopup * 1000;
        public long MinCumulativeTimeSinceLastNPPopupIncreaseValue => Data.m_MinCumulativeTimeSinceLastNPPopupIncreaseValue * 1000;
        public TimeSpan MinCalendarTimePlayedSinceRefusal => new TimeSpan(Data.m_MinCalendarTimePlayedSinceRefusal, 0, 0, 0);
        public long MinCumulativeTimePlayedSinceRefusal => Data.m_MinCumulativeTimePlayedSinceRefusal * 1000;

        public enum NPPopupBehav
        {
            None,
            Native,
            NPPopup
        }

        public NPPopupSubCH(NPPopupSubCHData data, DataContext context, ServiceGlobalsCH mainHandler = null) : base(
            data, context, mainHandler)
        {
        }
    }
}
