/*
 * Serialized configuration that stores external translations as a table. Each container row holds
 * a key and one string per language column. GetKeys finds a language's column by searching the
 * first row for the language's enum number written as text, so that row works as the header. It
 * then collects every non-empty cell of that column. GetLanguageMeta looks up the metadata entry
 * for a language.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.Localization.sub;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Localization
{
    [Serializable]
    public class LocalizationCHData : GameConfigurationData
    {
        public List<ExternalLanguageKeyContainer> m_Languages;
        public List<LanguageMetaSubCHData> m_AvailableLanguages;

        public List<ExternalLanguageKey> GetKeys(SystemLanguage language)
        {
            List<ExternalLanguageKey> results = new List<ExternalLanguageKey>();

            // The header row must contain the language's integer enum value as a string, and the
            // position of that string becomes the column index used for every row.
            int index = m_Languages[0].m_Translation.IndexOf(((int)language) + "");

            // A language with no header column yields an empty list, and LocalizationCH then keeps
            // its current external source.
            if (index == -1) return results;

            foreach (var languageKey in m_Languages)
            {
                // A row shorter than the column index is logged and skipped.
                if (languageKey.m_Translation.Count <= index)
                {
                    Debug.LogError("wrong key " + languageKey.m_Key);
                }
                else if (!string.IsNullOrEmpty(languageKey.m_Translation[index]))
                {
                    // Empty cells are skipped, so that key stays undefined in this source.
                    results.Add(new ExternalLanguageKey(languageKey.m_Key, languageKey.m_Translation[index]));
                }

            }

            return results;
        }

        public LanguageMetaSubCHData GetLanguageMeta(SystemLanguage language)
        {
            return m_AvailableLanguages.Find(l => l.m_LanguageIndex == language);
        }
    }

    [Serializable]
    public class ExternalLanguageKeyContainer
    {
        public string m_Key;
        public List<string> m_Translation = new List<string>();
    }
}
