/*
 * Holds the serializable club configuration lists that ClubEconomicCH converts entry by entry into
 * sub-handlers.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs
{
    [Serializable]
    public class ClubEconomicCHData : GameConfigurationData
    {
        public List<ClubEconomicSpecsSubCHData> m_ClubEconomic;
        public List<ClubTypeNamesSubCHData> m_ClubTypeNames;
        public List<ClubCityNamesSubCHData> m_ClubCityNames;
        public ClubLogoAppearanceSubCHData m_ClubLogoAppearance;
        public ClubJerseyAppearanceSubCHData m_ClubJerseyAppearance;
        /// <summary>
        /// Update cost rows must be in ascending NumberOfUpdates order for interpolation to find
        /// neighbours.
        /// </summary>
        public List<ClubUpdatesCostSubCHData> m_ClubUpdatesCost;
    }
}
