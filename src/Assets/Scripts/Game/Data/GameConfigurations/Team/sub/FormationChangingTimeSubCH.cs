/*
 * Holds one minimum and maximum time pair for formation changes. TeamEconomicCH picks between
 * these entries by list position, based on the sign of a distance, so each entry's place in the
 * list decides when it is used.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Team.sub
{
    [Serializable]
    public class FormationChangingTimeSubCHData
    {
        public float m_MinTime;
        public float m_MaxTime;
    }

    public class FormationChangingTimeSubCH : ModelSubCH<FormationChangingTimeSubCHData, TeamEconomicCH>
    {
        public float MinTime => Data.m_MinTime;
        public float MaxTime => Data.m_MaxTime;

        public FormationChangingTimeSubCH(FormationChangingTimeSubCHData data, DataContext context, TeamEconomicCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }
}
