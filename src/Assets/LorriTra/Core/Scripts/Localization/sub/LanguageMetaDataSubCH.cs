using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem;
using System;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Localization.sub
{
    /// <summary>
    /// A read-only view over LanguageMetaSubCHData. Each property reads the current Data.
    /// </summary>
    public class LanguageMetaDataSubCH : ModelSubCH<LanguageMetaSubCHData, LocalizationCH>
    {
        public LanguageMetaDataSubCH(LanguageMetaSubCHData data, GlobalDataManager.DataContext context, LocalizationCH mainHandler) : base(data, context, mainHandler)
        {
        }

        public string Key => Data.m_Key;
        /// <summary>
        /// The value is a SystemLanguage enum member, not a position in a list.
        /// </summary>
        public SystemLanguage LanguageIndex => Data.m_LanguageIndex;
        public string Name => Data.m_Name;
        public string FlagID => Data.m_FlagID;
        public bool Available => Data.m_Available;
    }

    /// <summary>
    /// Represents meta data about a language
    /// </summary>
    [Serializable]
    public class LanguageMetaSubCHData
    {
        /// <summary>
        /// Key of the language
        /// </summary>
        public string m_Key;

        /// <summary>
        /// The language index
        /// </summary>
        public SystemLanguage m_LanguageIndex;

        /// <summary>
        /// The name of the language
        /// </summary>
        public string m_Name;

        /// <summary>
        /// The ID of the language flag
        /// </summary>
        public string m_FlagID;

        /// <summary>
        /// Indicates whether the language is available
        /// </summary>
        public bool m_Available;
    }
}
