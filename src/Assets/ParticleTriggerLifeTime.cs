/*
 * Caps the lifetime of particles entering a trigger and, for each one capped, reports the next
 * value from a revenue list through a callback.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ParticleTriggerLifeTime : MonoBehaviour
{
    private ParticleSystem ps;
    public float m_RemainingValue = 0.2f;
    List<ParticleSystem.Particle> concerned = new List<ParticleSystem.Particle>();
    public List<double> m_ParticlesRevenue = new List<double>();
    private int m_ParticleRevenueIndex = 0;

    public bool m_IsArrived = false;
    public System.Action<double> OnParticleReachDestination;

    void OnEnable()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void OnParticleTrigger()
    {
        // Fills the reused list with the particles that entered the trigger this call and returns
        // how many there are.
        int numTriggerEvents =  ps.GetTriggerParticles( ParticleSystemTriggerEventType.Enter, concerned);

        for (int i = 0; i < numTriggerEvents; i++)
        {
            ParticleSystem.Particle p = concerned[i];
            // Only particles with more life left than the threshold are capped and reported. A
            // particle already cut down is therefore not counted again on a later enter.
            if(p.remainingLifetime > m_RemainingValue)
            {
                p.remainingLifetime = m_RemainingValue;
                OnParticleReachDestination?.Invoke(DeliverCurrentParticleRevenue());
                m_IsArrived = true;
            }
            concerned[i] = p;
        }

        // Writes the edited copies back, because Particle is a struct and changes to it are
        // otherwise lost.
        ps.SetTriggerParticles(ParticleSystemTriggerEventType.Enter, concerned);
    }

    /// <summary>
    /// Returns current particle revenue and updates ParticleIndex.
    /// 
    /// </summary>
    /// <returns></returns>
    public double DeliverCurrentParticleRevenue()
    {
        // Out-of-range indices are clamped. With revenues [5, 10], successive calls return 5, then
        // 10, then 10 again. An empty list returns 0.
        double result = (m_ParticlesRevenue.Count > 0) ? m_ParticlesRevenue[Mathf.Max(0, Mathf.Min(m_ParticlesRevenue.Count - 1, m_ParticleRevenueIndex))] : 0;
        m_ParticleRevenueIndex = Mathf.Min(Mathf.Max(0, m_ParticlesRevenue.Count - 1), m_ParticleRevenueIndex + 1);
        return result;
    }
}
