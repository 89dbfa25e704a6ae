/*
 * Configures a burst of collectable money particles drawn toward a collider and force fields. It
 * also splits the amount to collect into a revenue entry per arriving particle and stores them on
 * the ParticleTriggerLifeTime component. If the system is disposed before arrival, Dispose hands
 * the undelivered revenue to the reach callback.
 */
using Assets.LorriTra.Addons.Scripts.Components.Particles;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    [RequireComponent(typeof(ParticleSystem))]
    [RequireComponent(typeof(ParticleTriggerLifeTime))]
    public class MoneyAttractParticleLifeCycle : AutoDestroyParticle
    {
        public int m_BurstCycle = 3;
        public Vector2Int m_ParticleNumbDelta;

        public void Initialize(Collider attractCollider, List<ParticleSystemForceField> attractForcesFields, float factorJuicy, double amountToCollect, Action<double> onParticleReach = null)
        {
            // factorJuicy is clamped to 0..1 and picks a particle count between
            // m_ParticleNumbDelta.x and .y.
            factorJuicy = Mathf.Clamp01(factorJuicy);
            if (attractCollider != null)
                m_Ps.trigger.SetCollider(0, attractCollider);

            var burst = m_Ps.emission.GetBurst(0);

            // Example: with a range of (5, 20) and a factor of 0.6, particleNumb is 14. cycleCount
            // is min(14, 3) = 3, count is 14 / 3 = 4, and 12 particles arrive. The remainder of
            // the integer division is never emitted.
            int particleNumb = Mathf.RoundToInt(Mathf.Lerp(m_ParticleNumbDelta.x, m_ParticleNumbDelta.y, factorJuicy));
            burst.cycleCount = particleNumb < m_BurstCycle ? particleNumb : m_BurstCycle;
            burst.count = particleNumb / burst.cycleCount;
            m_Ps.emission.SetBurst(0, burst);
            var arrivingParticleCount = burst.cycleCount * (particleNumb / burst.cycleCount);

            var particleTrigger = GetComponent<ParticleTriggerLifeTime>();
            // With 120 to collect over 12 particles, each entry is 10. The last entry takes
            // whatever remains of amountToCollect after the earlier subtractions, so the entries
            // add up to the full amount even after floating-point rounding.
            double revenuePerParticle = amountToCollect / arrivingParticleCount;
            for (int i = 0; i < arrivingParticleCount; i++)
            {
                particleTrigger.m_ParticlesRevenue.Add(i < arrivingParticleCount - 1 ? revenuePerParticle : amountToCollect);
                amountToCollect -= revenuePerParticle;
            }
            particleTrigger.OnParticleReachDestination = onParticleReach;

            if (attractForcesFields != null)
            {
                for (int i = 0; i < attractForcesFields.Count; i++)
                {
                    if (attractForcesFields[i])
                        m_Ps.externalForces.AddInfluence(attractForcesFields[i]);
                }
            }
        }

        protected override void Dispose()
        {
            var particleTrigger = GetComponent<ParticleTriggerLifeTime>();
            // If the particles have not yet arrived, the revenue not yet delivered is still
            // reported through the reach callback before the object is disposed.
            if (!particleTrigger.m_IsArrived)
                particleTrigger.OnParticleReachDestination?.Invoke(particleTrigger.DeliverCurrentParticleRevenue());
            base.Dispose();
        }

        void OnValidate()
        {

            // These clamps keep both ends of the range at least 1 in normal use, so cycleCount and
            // the per-particle division above never get 0 from them.
            m_ParticleNumbDelta.x = Mathf.Clamp(m_ParticleNumbDelta.x, 1, m_ParticleNumbDelta.y);
            m_ParticleNumbDelta.y = Math.Max(1, m_ParticleNumbDelta.y);
        }
    }
}
