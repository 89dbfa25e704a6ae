/*
 * Resolves a string key to a single-asset link, searching the list of object links and then the
 * list of sprite links.
 */
using System.Collections.Generic;

using Assets.LorriTra.Core.Scripts.AssetManagement.Links;

using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Assets.AssetLinkers {
    [CreateAssetMenu(fileName = "Simple AssetLinker", menuName = "Data/Asset Management/Links/Simple AssetLinker")]
    public class SimpleAssetLinker : AssetLinker {
        public List<EntryLinkObject>  m_StandaloneAssets;
        public List<EntryLinkSprite> m_StandaloneSprites;

        /// <summary>
        /// Object entries are scanned before sprite entries, so when both lists hold the same key
        /// the object link is returned; null means neither list has it.
        /// </summary>
        public AssetLink GetKeyInside(string key) {
            for (int i = 0; i < m_StandaloneAssets.Count; i++) {
                if (m_StandaloneAssets[i].GetKey() == key)
                    return m_StandaloneAssets[i].Link;
            }

            for (int j = 0; j < m_StandaloneSprites.Count; j++) {
                if (m_StandaloneSprites[j].GetKey() == key)
                    return m_StandaloneSprites[j].Link;
            }

            return null;
        }
    }
    
    [System.Serializable]
    public class EntryLinkObject : EntryLink<ObjectLink> {}

    [System.Serializable]
    public class EntryLinkSprite : EntryLink<SpriteLink> {}
}
