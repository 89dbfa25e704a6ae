/*
 * Holds translation keys that come from configuration data and answers lookups without regard to
 * letter case, through an index keyed by lowercased key. Assigning Keys rebuilds that index
 * through MapKeys, so HasKey and GetKey work only after an assignment. GetKey returns the
 * "NotDefined" sentinel for a null or empty key, an unknown key, or an entry whose content is
 * empty. ExternalLanguageKey pairs one key with its translated text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Localization
{
    [Serializable]
    public class ExternalLanguageDataBase : ILocalizationDataBase
    {
        List <ExternalLanguageKey> m_Keys;
       
        protected Dictionary<string, ExternalLanguageKey> m_KeyToObj;


        public List<ExternalLanguageKey> Keys
        { 
            get => m_Keys;
            set
            {
                m_Keys = value;
                MapKeys();
            }
        }



        public string GetKey(string pKey)
        {
            if (string.IsNullOrEmpty(pKey))
            {
                return "NotDefined";
            }

            pKey = pKey.ToLowerInvariant();

            // pKey is already lowercased here, and HasKey lowercases it again. An entry with empty
            // Content counts as missing, so LanguageDataBase falls through to its local source.
            if (HasKey(pKey) && m_KeyToObj[pKey].Content != "") return m_KeyToObj[pKey].Content;
            return "NotDefined";
        }

        public bool HasKey(string pKey)
        {
            return m_KeyToObj.ContainsKey(pKey.ToLowerInvariant());
        }

        public void MapKeys()
        {
            m_KeyToObj = new Dictionary<string, ExternalLanguageKey>();
            for (int i = 0; i < m_Keys.Count; i++)
            {
                // When keys differ only by case, the first one in list order wins. For example,
                // "Title" followed by "TITLE" keeps the content of "Title".
                if (!m_KeyToObj.ContainsKey(m_Keys[i].Key.ToLowerInvariant()))
                {
                    m_KeyToObj.Add(m_Keys[i].Key.ToLowerInvariant(), m_Keys[i]);
                }
            }
        }
    }

    [Serializable]

    public class ExternalLanguageKey : ILanguageKey
    {
        public ExternalLanguageKey(string key, string content)
        {
            Key = key;
            Content = content;
        }
        [field:SerializeField] public string Key { get; }
        [field: SerializeField] public string Content { get; }

    }


}
