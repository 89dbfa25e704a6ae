using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils;
using System;
using UnityEngine;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    /// <summary>
    /// Handler class to determine the waiting time for updates
    /// </summary>
    public class ClubUpdatesCostSubCH : ModelSubCH<ClubUpdatesCostSubCHData, ClubEconomicCH>
    {
        /// <summary>
        /// Number of updates
        /// </summary>
        public int NumberOfUpdates => Data.m_NumberOfUpdates;
        
        /// <summary>
        /// Number of seconds for waiting
        /// </summary>
        public int NumberOfSeconds => Data.m_NumberOfSeconds;
        
        /// <summary>
        /// Increasing speed value of updates
        /// </summary>
        public long NbSecondsToDecreaseCost => Data.m_NbSecondsToDecreaseCost;

        /// <summary>
        /// String format of time
        /// </summary>
        public string StringTime => TimeSpan.FromSeconds(NumberOfSeconds).FormatForPie(ExtensionsMethods.FormatType.Column, ExtensionsMethods.FormatConfig.NoMajWithJustSDateInStringFormat);

        public ClubUpdatesCostSubCH(ClubUpdatesCostSubCHData data, DataContext context, ClubEconomicCH mainHandler) : base(data, context, mainHandler)
        {
        }
    }
}
