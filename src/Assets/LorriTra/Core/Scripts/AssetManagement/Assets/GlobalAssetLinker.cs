/*
 * Aggregates several linker assets so a key can be resolved across all of them, returning the
 * first link found in list order.
 */
using System.Collections.Generic;

using Assets.LorriTra.Core.Scripts.AssetManagement.Assets.AssetLinkers;
using Assets.LorriTra.Core.Scripts.AssetManagement.Links;

using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Assets {
    [CreateAssetMenu(fileName = "Global AssetLinker", menuName = "Data/Asset Management/Links/Global AssetLinker")]
    public class GlobalAssetLinker : ScriptableObject {
        public DefaultAssetLinker                 m_Default;
        public List<SimpleAssetLinker>            m_StandaloneLinkers;
        public List<DictionaryAssetLinker>        m_DictionaryLinkers;


        /// <summary>
        /// Asks each simple linker in turn; the link's implicit bool check decides a hit, and null
        /// comes back when no linker knows the key.
        /// </summary>
        public AssetLink GetStandaloneLinker(string key) {
            foreach (SimpleAssetLinker linker in m_StandaloneLinkers) {
                AssetLink link = linker.GetKeyInside(key);

                if (link)
                    return link;
            }

            return null;
        }

        /// <summary>
        /// Same ordered search over the dictionary linkers.
        /// </summary>
        public AssetDictionaryLink GetDictionaryLinker(string key) {
            foreach (DictionaryAssetLinker linker in m_DictionaryLinkers) {
                AssetDictionaryLink link = linker.GetKeyInside(key);

                if (link)
                    return link;
            }

            return null;
        }
    }

    class SessionAssetContainer {
        
    }
}
