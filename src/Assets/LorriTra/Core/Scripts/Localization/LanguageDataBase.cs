/*
 * Merges two translation sources for one language, and the external source takes priority over the
 * local one. Both start as empty sources, and LocalizationCH swaps them in and out as languages
 * load and unload.
 */
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Localization
{
    public sealed class LanguageDataBase: ILocalizationDataBase
    {

        public ILocalizationDataBase m_External = null;
        public ILocalizationDataBase m_Local = null;
        public LanguageDataBase(SystemLanguage language)
        {
            Language = language;
            m_Local = new EmptyLanguageDataBase();
            m_External = new EmptyLanguageDataBase();
        }
        public SystemLanguage Language { get; }
        public string GetKey(string pKey)
        {
            string query = m_External.GetKey(pKey);
            if (query == "NotDefined")
            {
                query = m_Local.GetKey(pKey);
            }
            // Found text has each literal backslash-n pair turned into a real newline, so stored
            // text "A\nB" comes back on two lines.
            return query != "NotDefined" ? query.Replace(@"\n", "\n") : "NotDefined";
        }

        public bool HasKey(string pKey)
        {
            var query = m_External.HasKey(pKey);
            if (!query)
            {
                query = m_Local.HasKey(pKey);
            }
            return query;
        }
    }
}
