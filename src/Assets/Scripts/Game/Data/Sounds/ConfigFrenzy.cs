using UnityEngine;

namespace Assets.Scripts.Game.Data.Sounds
{
    /// <summary>
    /// Cooldown sound settings extended with two frenzy timing values.
    /// </summary>
    [System.Serializable]
    public class ConfigFrenzy : ConfigCoolDownSfx
    {
        /// <summary>
        /// Time before appearing
        /// </summary>
        [Header("Time Before Appearing")]
        public float m_TimeBeforeAppearing;
        /// <summary>
        /// Time Remaining frenzy
        /// </summary>
        [Header("Time Remaining Frenzy")]
        public float m_TimeRemainingFrenzy;
    }
}
