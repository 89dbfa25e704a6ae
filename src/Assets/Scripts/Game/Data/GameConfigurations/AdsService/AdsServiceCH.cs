/*
 * Game configuration asset for ads. On BuildSubHandlers it wraps each serialized context entry in
 * an AdContextSubCH and wraps the shared variables in an AdContextVariablesSubCH. GetContext then
 * looks up a context by placement, using the enum's integer value as the list index, so the order
 * of m_Contexts must follow the AdPlacement values.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.Scripts.Game.Data.GameConfigurations.AdsService.sub;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.AdsService
{
    [CreateAssetMenu(fileName = nameof(AdsServiceCH), menuName = "Data/GameConfiguration/" + nameof(AdsServiceCH))]
    public class AdsServiceCH : ModelCH<AdsServiceCHData>
    {
        #region ADS CONTEXT CONFIGURATION
        /// <summary>
        /// Explicit values double as indices into m_ContextHandlers; changing or reordering them
        /// changes which config entry each placement reads.
        /// </summary>
        public enum AdPlacement
        {
            RV_AFKPopup = 0,
            RV_GlobalBoost = 1,
            RV_UserLevelUp = 2,
            RV_DailyEvent = 3,
            RV_TransferBatch = 4,
            RV_DailyEventRecap = 5,
            RV_SpecialCollectionEvent = 6,
            RV_SpecialCollectionEventRecap = 7,
        }

        public List<AdContextSubCH> m_ContextHandlers;
        #endregion

        #region CONTEXT VARIABLES
        public AdContextVariablesSubCH m_ContextVariablesHandler;
        #endregion

        /// <summary>
        /// The handler lists are rebuilt from Data each time this runs, replacing any earlier
        /// instances.
        /// </summary>
        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();

            m_ContextHandlers = Data.m_Contexts.Select(data => new AdContextSubCH(data, Context, this)).ToList();
            m_ContextVariablesHandler = new AdContextVariablesSubCH(Data.m_ContextVariables, Context, this);
        }

        public AdContextSubCH GetContext(AdPlacement placementId)
        {
            int id = (int)placementId;
            // Only the upper bound is checked. Example: with 5 entries, RV_DailyEventRecap (5)
            // throws, while RV_TransferBatch (4) returns the last entry.
            if (m_ContextHandlers.Count > id)
            {
                return m_ContextHandlers[id];
            }
            throw new Exception($"No config for this ID : {id}");
        }
    }

    [Serializable]
    public class AdsServiceCHData : GameConfigurationData
    {
        #region ADS CONTEXT CONFIGURATION
        public List<AdContextSubCHData> m_Contexts;
        #endregion



        #region CONTEXT VARIABLES
        public AdContextVariablesSubCHData m_ContextVariables;
        #endregion


    }
}
