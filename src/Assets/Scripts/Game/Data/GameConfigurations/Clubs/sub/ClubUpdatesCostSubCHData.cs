/*
 * Serializable plain data for one club update cost entry, holding an update count, a waiting time
 * in seconds and a long seconds value that ClubUpdatesCostSubCH exposes as read-only properties.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    [Serializable]
    public class ClubUpdatesCostSubCHData
    {
        public int m_NumberOfUpdates;
        public int m_NumberOfSeconds;
        public long m_NbSecondsToDecreaseCost;

        /// <summary>
        /// Leaves all three fields at zero until they are assigned.
        /// </summary>
        public ClubUpdatesCostSubCHData()
        {
        }

        public ClubUpdatesCostSubCHData(int numberOfUpdates, int numberOfSeconds, long nbSecondsToDecreaseCost)
        {
            m_NumberOfUpdates = numberOfUpdates;
            m_NumberOfSeconds = numberOfSeconds;
            m_NbSecondsToDecreaseCost = nbSecondsToDecreaseCost;
        }
    }
}
