/*
 * Collects dependency groups for AssetManager.ProcessDependency: BeginDependencyGroup opens a
 * group, DeclareDependency fills it, and EndDependencyGroup appends it to m_Dependencies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Claim
{
    public class AssetDependencyClaim
    {
        public List<DependencyGroup> m_Dependencies = new List<DependencyGroup>();
        protected object Claimer { get; }
        protected DependencyGroup current;

        public AssetDependencyClaim(object claimer)
        {
            Claimer = claimer;
        }

        public void BeginDependencyGroup(Action OnDependencyOK = null, bool neededBeforeOpen = true)
        {
            current = new DependencyGroup(OnDependencyOK, neededBeforeOpen);
        }

        public void EndDependencyGroup()
        {
            m_Dependencies.Add(current);
            current = null;
        }

        /// <summary>
        /// Needs an open group; called before BeginDependencyGroup or after EndDependencyGroup,
        /// current is null and this throws.
        /// </summary>
        public void DeclareDependency(DependencyClaim claim)
        {
            current.m_ClaimList.Add(claim);
        }
    }
}
