/*
 * Describes one formation: its ID, prefab name, localized names and the position IDs of its slots,
 * plus a FormationPrefabUtil assigned from outside. Names are translated on each read through
 * LocalizedField, so they follow the current language. This is also what lets TeamEconomicCH
 * search formations by full name.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.Team.sub
{
    [Serializable]
    public class FormationInfosSubCHData
    {
        public int m_FormationID;
        public string m_PrefabID;
        public string m_FormationName;
        public string m_FormationSubName;
        public int[] m_PositionsID;
    }

    public class FormationInfosSubCH : ModelSubCH<FormationInfosSubCHData, TeamEconomicCH>
    {
        public int     ID => Data.m_FormationID;
        /// <summary>
        /// Prefixes the stored ID, so "X" becomes "Formation_X".
        /// </summary>
        public string  PrefabID => "Formation_" + Data.m_PrefabID;
        public string  FormationName => new LocalizedField(Data.m_FormationName).m_LocalizationKey.Translate();
        public string  FormationSubName => new LocalizedField(Data.m_FormationSubName).m_LocalizationKey.Translate();
        public string  FormationFullName => FormationName + " " + FormationSubName;
        public int[]   PositionsIDs => Data.m_PositionsID.ToArray();

        FormationPrefabUtil m_FormationPrefab;
        public FormationPrefabUtil FormationPrefab
        {
            set => m_FormationPrefab = value;
            get
            {
                // When nothing was assigned, the getter logs an error and returns a new empty
                // FormationPrefabUtil without storing it. Every such read therefore logs again and
                // gets a different instance.
                if (m_FormationPrefab != null)
                    return m_FormationPrefab;

                Debug.LogError("FormationInfosSubCH> FormationPrefab should not be null.");
                return new FormationPrefabUtil();  //Just to avoid nullRef
            }
        }
        
        public int GetPositionIdByJerseyNumber(int jerseyNumber)
        {
            // The jersey number is used as a zero-based index into the stored array, so a number
            // outside the array throws IndexOutOfRangeException.
            return Data.m_PositionsID[jerseyNumber];
        }
        
        public FormationInfosSubCH(FormationInfosSubCHData data, DataContext context, TeamEconomicCH mainHandler = null) : base(data, context, mainHandler)
        { }
    }
}
