/*
 * Wraps one position's economic record: its ID, name, tag, appearance skill category and factor
 * IDs. TeamEconomicCH finds a record by matching ID in GetPositionSpecsByID.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Team.sub
{
    [Serializable]
    public class PositionsEconomicsSubCHData
    {
        public int m_PositionsID;
        public int m_AppearanceSkillCategory;
        public string m_PositionsName;
        public string m_PositionsTag;
        public int[] m_FactorsIDs;
    }

    public class PositionsEconomicsSubCH : ModelSubCH<PositionsEconomicsSubCHData, TeamEconomicCH>
    {
        public int ID => Data.m_PositionsID;
        public int AppearanceSkillCategory => Data.m_AppearanceSkillCategory;
        public string Name => Data.m_PositionsName;
        public string Tag => Data.m_PositionsTag;
        /// <summary>
        /// Unlike the other array properties in these handlers, this returns the stored array
        /// itself, so changes made by a caller alter the config.
        /// </summary>
        public int[] FactorsIds => Data.m_FactorsIDs;

        public PositionsEconomicsSubCH(PositionsEconomicsSubCHData data, DataContext context, TeamEconomicCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }
}
