/*
 * Serialized list of quote entries, which LoadingCH wraps one-to-one in LoadingQuotesSubCH
 * handlers.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Loading
{
    using System;
    using System.Collections.Generic;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;

    [Serializable]
    public class LoadingCHData : GameConfigurationData
    {
        public List<LoadingQuotesSubCHData> m_LoadingQuotes;
    }
}
