/*
 * Holds one club country's configuration: its tag, culture name, flag, availability and system
 * language, the fixed names for players below the FTUE start rank, and the country weights
 * PlayerGenerationCH uses to pick a player's country.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub {
    public class ClubCountrySubCH : ModelSubCH<ClubCountrySubCHData, PlayerGenerationCH> {
        public ClubCountrySubCH(ClubCountrySubCHData data, DataContext context, PlayerGenerationCH mainHandler) : base(data, context, mainHandler) {
        }


    }

    [Serializable]
    public class ClubCountrySubCHData {
        public string m_ClubCountryTag;
        public string m_CultureInfoName;
        public string m_ClubCountryEmojiFlag;
        public bool m_AvailableCountry;
        public SystemLanguage m_SystemLanguage;

        /// <summary>
        /// Indexed by the position argument of GeneratePlayer.
        /// </summary>
        public List<string> m_FtuePlayerNames = new List<string>();
        public List<CountryWeight> m_CountryWeight = new List<CountryWeight>();
    }
}
