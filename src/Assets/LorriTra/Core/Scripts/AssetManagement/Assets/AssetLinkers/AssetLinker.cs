/*
 * Empty ScriptableObject base that the default, dictionary and simple linkers extend.
 */
using Assets.LorriTra.Core.Scripts.AssetManagement.Assets.Assets_container;

using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Assets.AssetLinkers {
    public abstract class AssetLinker : ScriptableObject {
        
    }
}
