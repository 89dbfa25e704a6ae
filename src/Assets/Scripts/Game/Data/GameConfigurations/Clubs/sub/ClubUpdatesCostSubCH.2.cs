/*
 * Read-only handler over one club update cost entry, plus the serializable data class holding its
 * three values. The data class can be filled through its constructor as well as by serialization.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    public class ClubUpdatesCostSubCH : ModelSubCH<ClubUpdatesCostSubCHData, ClubEconomicCH>
    {

        public ClubUpdatesCostSubCH(ClubUpdatesCostSubCHData data, DataContext context, ClubEconomicCH mainHandler) : base(data, context, mainHandler)
        {
        }

        public int NumberOfUpdates => Data.m_NumberOfUpdates;

        public int NumberOfSeconds => Data.m_NumberOfSeconds;

        /// <summary>
        /// This value is a long, while the other two are int.
        /// </summary>
        public long NbSecondsToDecreaseCost => Data.m_NbSecondsToDecreaseCost;


    }

    [Serializable]
    public class ClubUpdatesCostSubCHData
    {
        public int m_NumberOfUpdates;
        public int m_NumberOfSeconds;
        public long m_NbSecondsToDecreaseCost;

        public ClubUpdatesCostSubCHData(int numberOfUpdates, int numberOfSeconds, long nbSecondsToDecreaseCost)
        {
            m_NumberOfUpdates = numberOfUpdates;
            m_NumberOfSeconds = numberOfSeconds;
            m_NbSecondsToDecreaseCost = nbSecondsToDecreaseCost;
        }
    }
}
