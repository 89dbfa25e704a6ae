/*
 * Plays a sound effect once for each particle when that particle reaches a set fraction of its
 * lifetime.
 */
using Assets.LorriTra.Core.Scripts.Sounds;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    [RequireComponent(typeof(ParticleSystem))]
    public class PlaySFXParticleSystem : MonoBehaviour
    {
        [SerializeField] private string m_KeySFX = null;
        [SerializeField] private ParticleSystem m_ParticleSystem = null;

        [SerializeField, Header("Time (lifetime) that particule will play Sfx"), Range(0,1)] private float m_TimePlaySfx;

        public void Update()
        {
            // The particle buffer is allocated every frame at the system's maximum size, so
            // GetParticles can fill it with every live particle.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[m_ParticleSystem.main.maxParticles];
            var resultParticlesCount = m_ParticleSystem.GetParticles(particles);

            for (int i = 0; i < resultParticlesCount; i++)
            {
                // Example: with m_TimePlaySfx 0.25 and a 2 s start lifetime, the threshold is 1.5
                // s remaining. The sound plays in the one frame where remaining time first drops
                // to 1.5 or below, having been above it a frame earlier.
                float threshold = (1 - m_TimePlaySfx) * particles[i].startLifetime;
                float remaining = particles[i].remainingLifetime;
                if (remaining > 0 && remaining <= threshold && remaining + Time.deltaTime > threshold)
                {
                    this.PlaySfx();
                }
            }
        }

        private void PlaySfx()
        {
            SoundManagerView.m_Instance.PlaySfx(m_KeySFX);
        }
    }
}
