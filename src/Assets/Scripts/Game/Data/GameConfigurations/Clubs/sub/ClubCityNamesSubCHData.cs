/*
 * Holds one serializable row of city keys, matched by country code and linked to type names by
 * list index.
 */
using System;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    [Serializable]
    public class ClubCityNamesSubCHData
    {
        public string m_ClubCountryId;
        public int m_ClubTypeId;
        public string[] m_ClubCities;
    }
}
