/*
 * Wraps one frenzy-mode distribution: an ID and a float weight array. It also precomputes the sum
 * of those weights when the handler is built.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;
using System.Linq;

namespace Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode.sub
{
    public class DistribPerFrenzyModeSubCH: ModelSubCH<DistribPerFrenzyModeSubCHData, FrenzyModeCH>
    {
        public DistribPerFrenzyModeSubCH(DistribPerFrenzyModeSubCHData data, DataContext context, FrenzyModeCH mainHandler) : base(data, context, mainHandler)
        {
        }

        /// <summary>
        /// m_Weights must be non-null here, since ToList is called on it. WeightsSum is fixed at
        /// build time, so later edits to the array are not reflected until BuildData runs again.
        /// </summary>
        protected override void BuildData()
        {
            base.BuildData();
            
            // Reset before summing so a repeated build does not add onto the previous total. For
            // example, weights [1, 3] give 4.
            WeightsSum = 0f;
            Weights.ToList().ForEach(weight =>
            {
                WeightsSum += weight;
            });
        }

        public int DistribID => Data.m_DistribID;
        public float[] Weights => Data.m_Weights;
        public float WeightsSum { get; private set; }
    }
    
    [Serializable]
    public class DistribPerFrenzyModeSubCHData
    {
        public int m_DistribID;
        public float[] m_Weights;
    }
}
