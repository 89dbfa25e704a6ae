/*
 * Wraps the frenzy-mode configuration and builds typed sub-handlers from each serialized list,
 * plus one collection-events conditions handler. The lookup methods read across those handlers.
 * Most gather one column, taking the same index from every handler's weight table.
 * GetWeightsByIconGenerationID instead returns the row of the first matching handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode
{
    [CreateAssetMenu(fileName = "FrenzyModeCH", menuName = "Data/GameConfiguration/FrenzyModeCH")]
    public class FrenzyModeCH : ModelCH<FrenzyModeCHData>
    {
        public List<IconsParamsSubCH> m_IconsParamsHandlers;
        
        public List<IconsWeightSubCH> m_IconsWeightHandlers;
        public List<IconsWeightPerPositionSubCH> m_IconsWeightPerPositionHandlers;
        
        public List<DistribPerFrenzyModeSubCH> m_DistribPerFrenzyModeHandlers;
        public List<FrenzyModeParamsPerDistribSubCH> m_FrenzyModeParamsPerDistribHandlers;
        
        /// <summary>
        /// A single handler rather than a list, built from the one conditions block in the data.
        /// </summary>
        public CollectionEventsConditionsSubCH m_CollectionEventsConditionsHandler; 
        
        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();

            m_IconsWeightHandlers = Data.m_IconsWeight.Select(data => new IconsWeightSubCH(data, Context, this).BuildData<IconsWeightSubCH>()).ToList();
            m_IconsParamsHandlers = Data.m_IconsParams.Select(data => new IconsParamsSubCH(data, Context, this).BuildData<IconsParamsSubCH>()).ToList();
            
            m_IconsWeightPerPositionHandlers = Data.m_IconsWeightPerPosition.Select(data => new IconsWeightPerPositionSubCH(data, Context, this).BuildData<IconsWeightPerPositionSubCH>()).ToList();
            
            m_DistribPerFrenzyModeHandlers = Data.m_DistribPerFrenzyMode.Select(data => new DistribPerFrenzyModeSubCH(data, Context, this).BuildData<DistribPerFrenzyModeSubCH>()).ToList();
            m_FrenzyModeParamsPerDistribHandlers = Data.m_FrenzyModeParamsPerDistrib.Select(data => new FrenzyModeParamsPerDistribSubCH(data, Context, this).BuildData<FrenzyModeParamsPerDistribSubCH>()).ToList();

            m_CollectionEventsConditionsHandler = new CollectionEventsConditionsSubCH(Data.m_CollectionEventsConditions, Context, this).BuildData<CollectionEventsConditionsSubCH>();
        }

        /// <summary>
        /// Takes the positionID-th weight from each per-position handler in list order. Every
        /// handler's PositionsWeight must have an entry at positionID.
        /// </summary>
        public List<float> GetWeightsByPositionID(int positionID)
        {
            List<float> weights = new List<float>();
            
            m_IconsWeightPerPositionHandlers.ForEach(weightsPositionCH =>
            {
                weights.Add(weightsPositionCH.PositionsWeight[positionID]);
            });

            return weights;
        }
        
        /// <summary>
        /// Returns a copy of the first matching handler's weights, so changing it does not affect
        /// the config. Returns an empty list when no handler matches.
        /// </summary>
        public List<float> GetWeightsByIconGenerationID(int iconConfigID)
        {
            foreach (var iconsWeightSubCH in m_IconsWeightHandlers)
            {
                if (iconsWeightSubCH.IconGenerationConfigID == iconConfigID)
                {
                    return iconsWeightSubCH.IconsWeight.ToList();
                }
            }
            return new List<float>();
        }
        
        /// <summary>
        /// Builds a column from the icon-weight handlers. With two handlers holding [0.2, 0.8] and
        /// [0.5, 0.5], iconID 1 gives [0.8, 0.5].
        /// </summary>
        public List<float> GetWeightsForIconID(int iconID)
        {
            List<float> weightsList = new List<float>();
            
            m_IconsWeightHandlers.ForEach(handler =>
            {
                weightsList.Add(handler.IconsWeight[iconID]);
            });

            return weightsList;
        }
        
        /// <summary>
        /// Gathers index frenzyModeConfigID of each distribution's Weights array. An index past any
        /// array's length throws IndexOutOfRangeException.
        /// </summary>
        public List<float> GetWeightsForConfigID(int frenzyModeConfigID)
        {
            List<float> weightsList = new List<float>();
            
            m_DistribPerFrenzyModeHandlers.ForEach(handler =>
            {
                weightsList.Add(handler.Weights[frenzyModeConfigID]);
            });

            return weightsList;
        }
    }

    [Serializable]
    public class FrenzyModeCHData : GameConfigurationData
    {
        public List<IconsParamsSubCHData> m_IconsParams;
        public List<IconsWeightSubCHData> m_IconsWeight;
        public List<IconsWeightPerPositionSubCHData> m_IconsWeightPerPosition;
        public List<DistribPerFrenzyModeSubCHData> m_DistribPerFrenzyMode;
        public List<FrenzyModeParamsPerDistribSubCHData> m_FrenzyModeParamsPerDistrib;
        public CollectionEventsConditionsSubCHData m_CollectionEventsConditions;
    }
}
