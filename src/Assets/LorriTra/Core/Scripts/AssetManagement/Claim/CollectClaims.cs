/*
 * Describes which assets a caller needs: each claim carries a normalized key and a kind,
 * standalone or dictionary, and a group bundles claims with a ready callback and a flag.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Claim {
    public class DependencyGroup {
        public Action OnDependencyReady { get; }
        public bool NeededBeforeOpen { get; }

        public List<DependencyClaim> m_ClaimList = new List<DependencyClaim>();

        public DependencyGroup(Action onDpendenceReady, bool neededBeforeOpen) {
            OnDependencyReady = onDpendenceReady;
            NeededBeforeOpen  = neededBeforeOpen;
        }

    }
    
    public abstract class DependencyClaim {
        public string ID_Key          { get; }
        public class Standalone : DependencyClaim {
            public Standalone(string key) : base(key) { }
        }

        public class Dictionary : DependencyClaim {
            public Dictionary(string key) : base(key) { }
        }
        
        /// <summary>
        /// Spaces are stripped, e.g. 'Main Menu' becomes 'MainMenu'; a null or empty key only logs
        /// an error and leaves ID_Key null.
        /// </summary>
        protected DependencyClaim(string key) {
            if (string.IsNullOrEmpty(key)) {
                Debug.LogError("There is no key to find asset");
                return;
            }
            ID_Key = key.Replace(" ", string.Empty);
        }

    }
}
