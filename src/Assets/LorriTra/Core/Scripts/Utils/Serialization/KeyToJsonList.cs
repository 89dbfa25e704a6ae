/*
 * Serializable list of key/JSON pairs. GetJson returns the JSON of the first entry whose key
 * matches exactly; when none does, it logs the key and returns the empty object "{}".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Utils.Serialization
{
    [Serializable]
    public class KeyToJsonList
    {
        public List<KeyToJson> m_JsonList = new List<KeyToJson>();

        public string GetJson(string key)
        {
            // Linear scan, so duplicate keys resolve to the earliest entry.
            for (int i = 0; i < m_JsonList.Count; i++)
            {
                if (m_JsonList[i].key == key)
                {
                    return m_JsonList[i].json;
                }
            }
            Debug.Log("No json key founded " + key);
            return "{}";
        }
    }

    [Serializable]
    public class KeyToJson
    {
        /// <summary>
        /// Entries not given a key carry Key.UndefinedKey.
        /// </summary>
        public string key = Key.UndefinedKey;
        public string json;
    }

    /// <summary>
    /// Just for easy Access
    /// firstKey/secondKey => KeyToJsonList => KeyToJson[] => key
    /// </summary>
    public class Key
    {
        public const string UndefinedKey = "NotDefined";
    }
}
