/*
 * Holds one serializable row of the update wait-time table, either from configuration or created
 * by interpolation.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    [Serializable]
    public class ClubUpdatesCostSubCHData
    {
        public int m_NumberOfUpdates;
        public int m_NumberOfSeconds;
        public int m_NbSecondsToDecreaseCost;

        public ClubUpdatesCostSubCHData()
        {
        }

        /// <summary>
        /// ClubEconomicCH calls this for interpolated rows, passing seconds already rounded to
        /// whole numbers.
        /// </summary>
        public ClubUpdatesCostSubCHData(int numberOfUpdates, int numberOfSeconds, int nbSecondsToDecreaseCost)
        {
            m_NumberOfUpdates = numberOfUpdates;
            m_NumberOfSeconds = numberOfSeconds;
            m_NbSecondsToDecreaseCost = nbSecondsToDecreaseCost;
        }
    }
}
