/*
 * Holds keyed object and sprite entries in two serialized lists and exposes them through a
 * ScriptableObject asset. Lookups take the first entry with a matching key. GetEntries flattens
 * both lists into one dictionary for the bridge, logging and dropping repeated keys.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Assets.Assets_container {
    [Serializable]
    public class AssetDictionary {
        public List<ObjectEntry> m_ObjectEntries;
        public List<SpriteEntry> m_SpriteEntries;


        public class _Entry<T> {
            public string key;
            public T      value;
            public bool   IsEmpty => value == null;
        }

        [Serializable] public class ObjectEntry : _Entry<UnityEngine.Object> { }

        [Serializable] public class SpriteEntry : _Entry<UnityEngine.Sprite> { }

        /// <summary>
        /// List.Find returns the first match or null, and the null-conditional turns a missing
        /// entry into a null result.
        /// </summary>
        public Object GetObject(string assetID) {
            return m_ObjectEntries.Find(entry => entry.key == assetID)?.value;
        }

        public Sprite GetSprite(string assetID) {
            return m_SpriteEntries.Find(entry => entry.key == assetID)?.value;
        }

        public bool ContainsKey(string assetID) {
            return GetSprite(assetID) != null || GetObject(assetID) != null;
        }
    }


    [CreateAssetMenu(fileName = "Dictionary of Assets", menuName = "Data/Asset Management/Asset Container/Dictionary of Assets")]
    public class AssetDictionaryObject : ScriptableObject {
        public AssetDictionary                m_Dictionary = new AssetDictionary();
        
        /// <summary>
        /// When set, the dictionary bridge prefixes each entry key with the claim key and an
        /// underscore.
        /// </summary>
        public bool m_ConcatDicKeyToAsset;

        /// <summary>
        /// Object entries win: the sprite list is consulted only when the object lookup returns
        /// null, and 'as T' yields null when the found asset is not a T.
        /// </summary>
        public T GetAsset<T>(string assetID) where T : Object {
            return (m_Dictionary.GetObject(assetID) ?? m_Dictionary.GetSprite(assetID)) as T;
        }

        public Dictionary<string, Object> GetEntries() {
            Dictionary<string, Object> dataDic = new Dictionary<string, Object>();

            // Object entries are added first, so for a key shared by both lists the object entry
            // is kept and the sprite entry is logged and skipped.
            foreach (AssetDictionary.ObjectEntry entry in m_Dictionary.m_ObjectEntries) {
                if (!dataDic.ContainsKey(entry.key)) {
                    dataDic.Add(entry.key, entry.value);
                } else {
                    Debug.LogError("Same asset key registered inside the assets : " + entry.key + " in : " + name);
                }
            }

            foreach (AssetDictionary.SpriteEntry dat in m_Dictionary.m_SpriteEntries) {
                if (!dataDic.ContainsKey(dat.key)) {
                    dataDic.Add(dat.key, dat.value);
                } else {
                    Debug.LogError("Same asset key registered inside the assets : " + dat.key + " in : " + name);
                }
            }

            return dataDic;
        }
    }
}
