/*
 * Maps string keys to dictionary links through a serialized list, returning the first entry whose
 * key equals the requested one.
 */
using System.Collections.Generic;

using Assets.LorriTra.Core.Scripts.AssetManagement.Links;

using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Assets.AssetLinkers {
    [CreateAssetMenu(fileName = "Dictionary AssetLinker", menuName = "Data/Asset Management/Links/Dictionary AssetLinker")]
    public class DictionaryAssetLinker : AssetLinker {
        public List<EntryLinkAssetDictionary> m_AssetDictionaries = new List<EntryLinkAssetDictionary>();

        /// <summary>
        /// Linear scan with exact, case-sensitive comparison; null means no entry matched, which
        /// the global linker treats as not found.
        /// </summary>
        public AssetDictionaryLink GetKeyInside(string key) {
            for (int i = 0; i < m_AssetDictionaries.Count; i++) {
                if (m_AssetDictionaries[i].GetKey() == key)
                    return m_AssetDictionaries[i].Link;
            }

            return null;
        }
    }

    [System.Serializable]
    public class EntryLinkAssetDictionary : EntryLink<AssetDictionaryLink> { }
}
