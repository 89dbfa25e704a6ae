/*
 * Exposes one content-availability entry of FtueCH's config: its type plus four minimum
 * thresholds, each returned unchanged. FtueCH builds one instance per serialized entry and finds
 * it by Type.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub
{
    public class ContentAvailabilitySubCH : ModelSubCH<ContentAvailabilitySubCHData, FtueCH>
    {
        public ContentAvailabilitySubCH(ContentAvailabilitySubCHData data, DataContext context, FtueCH mainHandler) : base(data, context, mainHandler)
        {
        }

        public ContentAvailabilityTypes Type => Data.m_Type;
        public int MinPlayerSlot => Data.m_MinPlayerSlot;
        public int MinTimePlayed => Data.m_MinTimePlayed;
        public int MinPlayerRank => Data.m_MinPlayerRank;
        public int MinCalendarTimePlayed => Data.m_MinCalendarTimePlayed;
    }

    /// <summary>
    /// Serialized form of one entry. Any threshold not set in the asset stays at 0.
    /// </summary>
    [Serializable]
    public class ContentAvailabilitySubCHData
    {
        public ContentAvailabilityTypes m_Type;
        public int m_MinPlayerSlot;
        public int m_MinTimePlayed;
        public int m_MinPlayerRank;
        public int m_MinCalendarTimePlayed;
    }
}
