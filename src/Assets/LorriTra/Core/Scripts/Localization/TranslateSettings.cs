using Assets.LorriTra.Core.Scripts.AssetManagement.Links;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Localization
{
    [Serializable]
    public class TranslateSettings
    {
        public SystemLanguage m_DefaultLanguage;
        public List<SystemLanguage> m_LangAvailable = new List<SystemLanguage>();
        public List<FallBackLanguage> m_LanguageFallBack = new List<FallBackLanguage>();

        public bool m_UseDefaultLanguageWhenNoKey;

        /// <summary>
        /// Checks if the specified language is available in the game.
        /// </summary>
        /// <param name="language">The language to check for availability.</param>
        /// <returns><see langword="true"/> if the language is available, false otherwise.</returns>
        public bool IsLanguageExist(SystemLanguage language)
        {
            return m_LangAvailable.FindIndex(systemLanguage => systemLanguage == language) > -1;
        }

        /// <summary>
        ///  Returns the fallback language to be used if the requested language is not available.
        ///  If the requested language is already in the game, it is returned. If not, the fallback language for the requested language is returned.
        ///  If no fallback language is found, the default language of the game is used as the fallback language.
        /// </summary>
        /// <param name="language">The language to check for fallback.</param>
        /// <returns>The fallback language, the original language if it is available, or the game's default language if no fallback is defined.</returns>
        public SystemLanguage GetFallbackLanguage(SystemLanguage language)
        {
            // An available language is returned unchanged, and the fallback table is not
            // consulted.
            if (m_LangAvailable.FindIndex(systemLanguage => systemLanguage == language) > -1)
            {
                return language;
            }

            // Find takes the first entry whose ID matches, or returns null if none matches.
            var fallbackLanguage = m_LanguageFallBack.Find(backLanguage => backLanguage.ID == language);

            // Only one hop is made. The linked language is returned without checking
            // m_LangAvailable. Example: with only English available and Catalan linked to Spanish,
            // Catalan gives Spanish.
            return language = fallbackLanguage != null ? fallbackLanguage.Link : m_DefaultLanguage;
        }
    }

    [Serializable]
    public class FallBackLanguage : KeyValueSerializedPublic<SystemLanguage, SystemLanguage>
    {

    }
}
