/*
 * Turns one dependency claim into loaded assets: the claim key is resolved through the global
 * linker, the link loads its data asynchronously, and the callback records assets and links in two
 * shared dictionaries before completing the report. A key no linker knows still completes with OK
 * and adds nothing. Callers should read the dictionaries only after the report completes, since
 * they are filled inside the load callback.
 */
using System.Collections.Generic;

using Assets.LorriTra.Core.Scripts.AssetManagement.Assets;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.AssetManagement.Links;
using Assets.LorriTra.Core.Scripts.Utils.Errors;

using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Bridge {
    public abstract class AssetManagementBridge {
        public Dictionary<string, Object>                                        m_ObtainedAssets = new Dictionary<string, Object>();
        public Dictionary<string, AssetLink>                                     m_ObtainedLinks  = new Dictionary<string, AssetLink>();
        protected              DependencyClaim                                   m_ClaimBase;
        protected              GlobalAssetLinker                                 m_Linker;
        
        /// <summary>
        /// Stores the claim untyped here; the generic subclass casts it back to its own claim type.
        /// </summary>
        protected AssetManagementBridge(GlobalAssetLinker linker, DependencyClaim claim) {
            m_Linker    = linker;
            m_ClaimBase = claim;
        }
        
        public abstract void Process(AsyncProcessReport report);
        
        
        
        public class Dictionary : AssetManagementBridge<DependencyClaim.Dictionary> {
            public Dictionary(GlobalAssetLinker linker, DependencyClaim.Dictionary claim) : base(linker, claim) { }
            
            public override void Process(AsyncProcessReport report) {
                AssetDictionaryLink link = m_Linker.GetDictionaryLinker(m_Claim.ID_Key);

                if (link == null) {
                    report.CompleteProcess(ErrorTypes.OK);
                    return;
                }

                // Everything after loading runs in this callback, so the report completes only
                // once the data is available.
                link.LoadDataIfNeededAsync(() => {
                    Dictionary<string, Object> dict   = link.Asset.GetEntries();
                    string                     prefix = link.Asset.m_ConcatDicKeyToAsset ? m_Claim.ID_Key + "_" : "";

                    // Add dictionary entries with prefix
                    foreach (KeyValuePair<string, Object> entry in dict) {
                        // Dictionary.Add throws on a repeated key: without the prefix, an entry
                        // named like the claim key, e.g. claim 'ui' holding entry 'ui', collides
                        // with the dictionary asset added below.
                        m_ObtainedAssets.Add(prefix + entry.Key, entry.Value);
                    }

                    // Add dictionary itself
                    m_ObtainedLinks.Add(m_Claim.ID_Key, link);
                    // The dictionary asset itself is stored under the bare claim key alongside its
                    // entries.
                    m_ObtainedAssets.Add(m_Claim.ID_Key, link.Asset);

                    report.CompleteProcess(ErrorTypes.OK);
                });
            }
        }
        
        public class Standalone : AssetManagementBridge<DependencyClaim.Standalone> {
            public Standalone(GlobalAssetLinker linker, DependencyClaim.Standalone claim) : base(linker, claim) { }

            public override void Process(AsyncProcessReport report) {
                AssetLink link = m_Linker.GetStandaloneLinker(m_Claim.ID_Key);

                if (link == null) {
                    report.CompleteProcess(ErrorTypes.OK);
                    return;
                }

                // The single asset and its link are both stored under the claim key.
                link.LoadDataIfNeededAsync(() => {
                    m_ObtainedAssets.Add(m_Claim.ID_Key, link.GetAsset());
                    m_ObtainedLinks.Add(m_Claim.ID_Key, link);

                    report.CompleteProcess(ErrorTypes.OK);
                });
            }
        }
    }
    
    public abstract class AssetManagementBridge<TClaim> : AssetManagementBridge where TClaim : DependencyClaim {
        protected AssetManagementBridge(GlobalAssetLinker linker, TClaim claim) : base(linker, claim) {
            // The base constructor has already stored the claim, and since it arrived as TClaim
            // the cast always succeeds.
            m_Claim = (TClaim)m_ClaimBase;
        }

        protected TClaim m_Claim;
    }
}
