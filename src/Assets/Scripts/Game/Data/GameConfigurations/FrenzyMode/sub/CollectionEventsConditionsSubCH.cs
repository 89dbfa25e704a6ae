/*
 * Exposes the timing conditions for collection events, plus a condition ID. Each time value is
 * multiplied by 1000f and kept as a float, so fractions survive: a stored 2.5 returns 2500.
 * ConditionID is returned unscaled. FrenzyModeCH builds a single instance of this from its data.
 */
using System;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    public class CollectionEventsConditionsSubCH : ModelSubCH<CollectionEventsConditionsSubCHData, FrenzyModeCH>
    {
        public CollectionEventsConditionsSubCH(CollectionEventsConditionsSubCHData data, DataContext context, FrenzyModeCH mainHandler) : base(data, context, mainHandler)
        {
        }

        /// <summary>
        /// Scaled on every read, so the result always reflects the current serialized value.
        /// </summary>
        public float MinTimeSinceLaunching => Data.m_MinTimeSinceLaunching * 1000f;
        public float MinTimeSinceLastEvent => Data.m_MinTimeSinceLastEvent * 1000f;
        public float CooldownOnEventMissed => Data.m_CooldownOnEventMissed * 1000f;
        public float MinTimeSinceLastUpgradePossible => Data.m_MinTimeSinceLastUpgradePossible * 1000f;
        public int ConditionID => Data.m_ConditionID;
    }
    
    [Serializable]
    public class CollectionEventsConditionsSubCHData
    {
        public float m_MinTimeSinceLaunching;
        public float m_MinTimeSinceLastEvent;
        public float m_CooldownOnEventMissed;
        public float m_MinTimeSinceLastUpgradePossible;
        public int m_ConditionID;
    }
}
