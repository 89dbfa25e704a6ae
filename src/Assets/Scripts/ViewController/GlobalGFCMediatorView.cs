/*
 * Shared global view that other code uses as a meeting point. Its public Action fields carry
 * currency collection, header, FTUE, frenzy-mode and focus signals. It keeps a per-currency
 * registry of a collider and its particle force fields that visual effects can look up. Awake
 * turns the swipe trail off, so it must be assigned in the scene.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.Scripts.Game.Components;
using UnityEngine;

namespace Assets.Scripts.ViewController
{
	public class GlobalGFCMediatorView : GlobalMediatorView
	{
		#region Globals
        /// <summary>
        /// Public Action fields rather than events, so any holder can assign, combine or invoke
        /// them. They are null until something subscribes.
        /// </summary>
        public Action<double> OnCollectSC;
		public Action<double> OnCollectXP;
		public Action<double> OnCollectParticleSC;
		public Action<double> OnCollectParticleXP;
        #endregion

		#region References
        /// <summary>
        /// One entry per currency type. The collider is paired with the particle force fields that
        /// pull collected particles toward it.
        /// </summary>
        private readonly Dictionary<CurrencyType, Tuple<Collider, List<ParticleSystemForceField>>> m_CurrencyAttractorColliders
            = new Dictionary<CurrencyType, Tuple<Collider, List<ParticleSystemForceField>>>();

        public SwipeTrail m_SwipeTrail;
        
        #endregion
        
        #region Events

        public Action<string> OnNewSCBonusArrival;
        public Action<bool> OnHeaderLayerSwitch;

        public Action OnClubDetailsFtueAvailable;
        public Action OnClubDetailsFtueGuided;

        public Action OnFrenzyModeStart;
        public Action OnFrenzyModeEnd;
        public Action OnHomeViewLostFocus;
        #endregion
        
        protected virtual void Awake() {
            m_SwipeTrail.enabled = false;
        }

        #region Accessors
        /// <summary>
        /// Returns null for a currency that has not been registered, so callers must check for
        /// null.
        /// </summary>
        public Tuple<Collider, List<ParticleSystemForceField>> GetCurrencyColliderAndAttractors(CurrencyType currencyType)
        {
            return m_CurrencyAttractorColliders.ContainsKey(currencyType) ? m_CurrencyAttractorColliders[currencyType] : null;
        }

        /// <summary>
        /// A repeated key replaces the earlier pair instead of throwing, so re-registering after a
        /// view reload is allowed.
        /// </summary>
        public void AddCurrencyColliderAndAttractors(CurrencyType key, Tuple<Collider, List<ParticleSystemForceField>> value) {
            if (m_CurrencyAttractorColliders.ContainsKey(key))
                m_CurrencyAttractorColliders[key] = value;
            else
                m_CurrencyAttractorColliders.Add(key, value);
        }
        #endregion
    }
}
