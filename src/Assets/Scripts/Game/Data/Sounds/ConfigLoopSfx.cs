/*
 * Inspector settings for a looping sound: volume curves for fading in and out over m_Duration
 * seconds, and whether it repeats.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Data.Sounds
{
    [System.Serializable]
    public class ConfigLoopSfx : ConfigSimpleSfx
    {
        [Header("Curve Volume Fade in")]
        public AnimationCurve m_CurveFadeIn;
        [Header("Curve Volume Fade Out")]
        public AnimationCurve m_CurveFadeOut;
        /// <summary>
        /// Temps de la courbe en seconde
        /// </summary>
        [Header("Duration Curve")]
        public float m_Duration = 1;
        [Header("Is Looping")]
        public bool m_IsLooping = true;

    }
}
