using UnityEngine;

namespace Assets.Scripts.Game.Data.Sounds
{
    /// <summary>
    /// Adds a cooldown range, from m_MinCoolDown to m_MaxCoolDown, to a simple sound effect.
    /// </summary>
    [System.Serializable]
    public class ConfigCoolDownSfx : ConfigSimpleSfx
    {
        /// <summary>
        /// The maximum value of the cooldown
        /// </summary>
        [Header("The maximum value of the cooldown")]
        public float m_MaxCoolDown;
        /// <summary>
        /// The minimum value of the cooldown
        /// </summary>
        [Header("The minimum value of the cooldown")]
        public float m_MinCoolDown;
    }
}
