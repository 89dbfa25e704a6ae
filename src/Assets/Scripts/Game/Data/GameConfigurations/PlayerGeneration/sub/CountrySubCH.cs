/*
 * Wraps one country's configuration, exposing its tag and name and drawing an ethnic group from
 * its weighted list; PlayerGenerationCH builds these handlers in BuildSubHandlers and finds them
 * by CountryTag.
 */
using System;
using System.Collections.Generic;

using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration.sub
{
    public class CountrySubCH : ModelSubCH<CountrySubCHData, PlayerGenerationCH>
    {
        public CountrySubCH(CountrySubCHData data, DataContext context, PlayerGenerationCH mainHandler) :
            base(data, context, mainHandler)
        {
        }

        #region getter values
        public string CountryTag => Data.m_CountryTag;
        public string CountryName => Data.m_CountryName;
        #endregion

        #region getter ethnic group
        public EthnicGroup GetRandomEthnicGroupID()
        {
            // Each group's m_Weight is passed to Rand as its weight; the returned group supplies
            // the ethnic ID and name-generation ID used by GeneratePlayer.
            return Data.m_EthnicGroup.Rand(group => group.m_Weight);
        }
        #endregion
    }

    [Serializable]
    public class CountrySubCHData
    {
        public string m_CountryTag;
        public string m_CountryName;
        public List<EthnicGroup> m_EthnicGroup;
    }
}
