/*
 * Supplies a fallback asset for a requested type: the configured sprite for Sprite, otherwise the
 * first list entry keyed by the type's short name.
 */
using System.Collections.Generic;

using Assets.LorriTra.Core.Scripts.AssetManagement.Assets.Assets_container;

using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Assets.AssetLinkers {
    [CreateAssetMenu(fileName = "Default AssetLinker", menuName = "Data/Asset Management/Default AssetLinker")]
    public class DefaultAssetLinker : AssetLinker {
        [SerializeField]
        public List<AssetDictionary.ObjectEntry> m_DefaultsAssets;
        
        [SerializeField]
        public Sprite m_DefaultSprite;

        /// <summary>
        /// Keys match type.Name, not the full name, so same-named types in different namespaces
        /// share one entry; null or destroyed values are skipped and the first live match wins.
        /// </summary>
        public Object GetKeyInside(System.Type type) {
            if (type == typeof(Sprite))
                return m_DefaultSprite;

            for (int i = 0; i < m_DefaultsAssets.Count; i++) {
                if (m_DefaultsAssets[i].key == type.Name && m_DefaultsAssets[i].value) {
                    // For MonoBehaviour types the stored value must be a GameObject, or the cast
                    // throws.
                    if (typeof(MonoBehaviour).IsAssignableFrom(type))
                        return ((GameObject)m_DefaultsAssets[i].value).GetComponent(type);

                    return m_DefaultsAssets[i].value;
                }
            }

            Debug.LogError("No default asset given for : " + type.Name);

            return null;
        }
    }
}
