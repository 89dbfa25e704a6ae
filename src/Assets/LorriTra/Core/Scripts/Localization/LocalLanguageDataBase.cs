/*
 * Localization key store for one language as a ScriptableObject. Lookups go through a
 * lowercase-keyed dictionary that is rebuilt from the serialized key list whenever the asset is
 * enabled or edited in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Localization
{
    [CreateAssetMenu(fileName = "LocalLanguageDataBase", menuName = "Data/Localization/LocalLanguageDataBase")]
    public class LocalLanguageDataBase : ScriptableObject, ILocalizationDataBase
    {
        [HideInInspector]
        public List<LocalLanguageKey> m_Keys = new List<LocalLanguageKey>();
        /// <summary>
        /// Unity does not serialize dictionaries, so this map is empty after load until MapKeys
        /// rebuilds it.
        /// </summary>
        protected Dictionary<string, LocalLanguageKey> m_KeyToObj = new Dictionary<string, LocalLanguageKey>();
        [HideInInspector]
        public SystemLanguage m_Language = SystemLanguage.English;

        public List<string> m_LocalizationLocalPath = new List<string> { "RALRILIA-GameConfiguration/Localization/Local/Localization-Local.json" };


        /// <summary>
        /// Lookup ignores case. "NotDefined" is returned for a null or empty key, an unknown key,
        /// or a key whose content is empty.
        /// </summary>
        public string GetKey(string pKey)
        {
            if (string.IsNullOrEmpty(pKey))
            {
                return "NotDefined";
            }
            pKey = pKey.ToLowerInvariant();
            if (HasKey(pKey) && m_KeyToObj[pKey].Content != "")
            {
                return m_KeyToObj[pKey].Content;
            }
            return "NotDefined";
        }

        /// <summary>
        /// A null key throws here, which is why GetKey checks for empty input before calling this.
        /// </summary>
        public bool HasKey(string pKey)
        {
            return m_KeyToObj.ContainsKey(pKey.ToLowerInvariant());
        }

        public void MapKeys()
        {
            m_KeyToObj = new Dictionary<string, LocalLanguageKey>();

            for (int i = 0; i < m_Keys.Count; i++)
            {
                // Keys that differ only by case collapse together, and the first one in the list
                // wins.
                if (!m_KeyToObj.ContainsKey(m_Keys[i].Key.ToLowerInvariant()))
                {
                    m_KeyToObj.Add(m_Keys[i].Key.ToLowerInvariant(), m_Keys[i]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the map on load and after inspector changes so lookups match the current list.
        /// </summary>
        private void OnEnable()
        {
            MapKeys();
        }


        private void OnValidate()
        {
            MapKeys();
        }

    }

    [Serializable]
    public class LocalLanguageKey : ILanguageKey
    {
        public string Key => m_Key;
        public string Content => m_Content;

        public string m_Content;
        public LanguageKeyGroup m_Group;
        public string m_Key;
    }
}
