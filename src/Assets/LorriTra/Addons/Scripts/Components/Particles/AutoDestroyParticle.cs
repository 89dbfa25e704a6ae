using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Components.Particles
{
    /// <summary>
    /// An AutoDestroy on a particle system, which it keeps at hand.
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    public class AutoDestroyParticle : AutoDestroy
    {
        protected ParticleSystem m_Ps;

        protected override void Awake()
        {
            // Set before base.Awake runs, so whatever it triggers already sees m_Ps.
            // RequireComponent keeps the lookup non-null.
            m_Ps = GetComponent<ParticleSystem>();
            base.Awake();
        }
    }
}
