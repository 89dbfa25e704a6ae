/*
 * Holds the team economy configuration as a Unity asset and builds typed handlers over its five
 * data lists. BuildSubHandlers wraps each serialized record in its sub-handler, passing this
 * object as the main handler. It must run before any accessor, because the accessors read only the
 * handler lists. Position and formation specs are searched by ID field and return null when
 * missing. Skill appearances, position factors and changing times are picked by list index, so the
 * order of those lists in the data matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Game.Data.GameConfigurations.Team
{
    [Serializable]
    public class TeamEconomicCHData:GameConfigurationData
    {
        public List<SkillAppearanceSubCHData>     m_SkillsAppearances;
        public List<FormationInfosSubCHData>      m_PositionsFormations;
        public List<PositionsEconomicsSubCHData>  m_PositionsEconomic;
        public List<PositionsFactorsSubCHData>    m_PositionsFactors;
        public List<FormationChangingTimeSubCHData> m_FormationChangingTime;
    }

    [CreateAssetMenu(fileName = "TeamEconomicCH", menuName = "Data/GameConfiguration/TeamEconomicCH")]
    public class TeamEconomicCH : ModelCH<TeamEconomicCHData>
    {
        //Sub Config Handler
        public List<SkillAppearanceSubCH> m_SkillAppearancesHandlers;
        public List<FormationInfosSubCH>  m_PositionsFormationsHandlers;
        public List<PositionsEconomicsSubCH>  m_PositionsEconomicHandlers;
        public List<PositionsFactorsSubCH>  m_PositionsFactorsHandlers;
        public List<FormationChangingTimeSubCH>  m_FormationChangingTimeHandlers;
        
        public override void BuildSubHandlers()
        {
            // Base setup runs before the lists are built; a null data list makes Select throw
            // ArgumentNullException.
            base.BuildSubHandlers();
            
            // BuildData<T>() is called on each new handler, and its return value is what goes into
            // the list.
            m_SkillAppearancesHandlers = Data.m_SkillsAppearances
                                             .Select(data => new SkillAppearanceSubCH(data, Context, this).BuildData<SkillAppearanceSubCH>())
                                             .ToList();
            m_PositionsFormationsHandlers = Data.m_PositionsFormations
                                             .Select(data => new FormationInfosSubCH(data, Context, this).BuildData<FormationInfosSubCH>())
                                             .ToList();
            m_PositionsEconomicHandlers = Data.m_PositionsEconomic
                                                .Select(data => new PositionsEconomicsSubCH(data, Context, this).BuildData<PositionsEconomicsSubCH>())
                                                .ToList();
            m_PositionsFactorsHandlers = Data.m_PositionsFactors
                                             .Select(data => new PositionsFactorsSubCH(data, Context, this).BuildData<PositionsFactorsSubCH>())
                                             .ToList();
            m_FormationChangingTimeHandlers = Data.m_FormationChangingTime
                                             .Select(data => new FormationChangingTimeSubCH(data, Context, this).BuildData<FormationChangingTimeSubCH>())
                                             .ToList();
        }

        #region Accessor
        public PositionsEconomicsSubCH GetPositionSpecsByID(int positionId)
        {
            return m_PositionsEconomicHandlers.Find(ch => ch.ID == positionId);
        }
        
        public FormationInfosSubCH GetFormationSpecsByID(int formationId)
        {
            return m_PositionsFormationsHandlers.Find(ch => ch.ID == formationId);
        }
        
        /// <summary>
        /// Compares against FormationFullName, which is translated on every access. The argument
        /// must therefore match the current localized name exactly, case-sensitive and with the
        /// space between name and sub name.
        /// </summary>
        public FormationInfosSubCH GetFormationIdByName(string formationFullName)
        {
            return m_PositionsFormationsHandlers.Find(ch => ch.FormationFullName.Equals(formationFullName));  
        }

        public SkillAppearanceSubCH GetAppearanceBySkillID(int skillID, int appearanceCategory)
        {
            // The index is skillID plus six per category, so skill 2 in category 1 reads entry 8.
            int appearanceIndex = skillID + 6 * appearanceCategory;
            // Logging does not stop the method: an index past the end still reaches the indexer
            // and throws ArgumentOutOfRangeException.
            if(appearanceIndex >= m_SkillAppearancesHandlers.Count)
                Debug.LogError("There is no skill for id "+skillID + " at category : "+appearanceCategory);

            return m_SkillAppearancesHandlers[appearanceIndex];
        }

        public PositionsFactorsSubCH GetPositionFactorsByID(int skillID)
        {
            // Indexes by list position, not by any field of the handler.
            return m_PositionsFactorsHandlers[skillID];
        }
        
        public FormationChangingTimeSubCH GetChangingTimeByDistance(int distance)
        {
            // Any positive distance reads entry 1, and zero or a negative distance reads entry 0,
            // so a positive distance needs at least two entries.
            return m_FormationChangingTimeHandlers[distance > 0 ? 1 : 0];
        }
        #endregion
    }
}
