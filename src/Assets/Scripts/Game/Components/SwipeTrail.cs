/*
 * Moves this object to the first touch on screen and controls a swipe trail and particles there.
 * The trail emits only after the touch has lasted m_TimeTouchBeforeActivation seconds. When a
 * touch begins, ClearDelay wipes the trail and particles so nothing streaks from the previous
 * position.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    public class SwipeTrail : MonoBehaviour
    {
        [SerializeField] private TrailRenderer m_TrailRenderer = null;
        [SerializeField] private ParticleSystem m_ParticleSystem = null;

        public Camera m_UICamera = null;
        public float m_TimeTouchBeforeActivation = .5f;

        private bool m_EmittingTrail = false;
        private bool m_IsSwipping = false;
        private float m_TimeTouch = 0;

        /// <summary>
        /// The trail is cleared only on an off-to-on change, so the new trail does not connect to
        /// old points.
        /// </summary>
        public bool EmittingTrail
        {
            set
            {
                if (value && !m_EmittingTrail)
                {
                    m_TrailRenderer.Clear();
                }
                m_EmittingTrail = value;
                if (m_TrailRenderer)
                    m_TrailRenderer.emitting = value;
            }
        }

        public bool EmittingParticles
        {
            set
            {
                if (m_ParticleSystem)
                {
                    if (value)
                    {
                        if (!m_ParticleSystem.isEmitting)
                            m_ParticleSystem.Play();
                    }
                    else
                        m_ParticleSystem.Stop();
                }
            }
        }

        private void Update() => CheckInput();

        private void CheckInput()
        {
            if (Input.touchCount > 0)
            {
                // The hold timer resets when no finger is down. Example: with 0.5 s activation at
                // 60 fps, the trail starts after about 30 frames of touch.
                m_TimeTouch += Time.deltaTime;

                m_TrailRenderer.emitting = m_TimeTouch >= m_TimeTouchBeforeActivation;
                var touch = Input.touches.First();
                // ConvertZ sets the screen point's depth to 10, so ScreenToWorldPoint places the
                // object 10 units in front of the UI camera.
                transform.position = m_UICamera.ScreenToWorldPoint(ConvertZ(touch.position));
            }
            else
            {
                m_TimeTouch = 0;
            }

            // This runs only when touching starts or stops. The position has already moved to the
            // new touch, so the clear below happens at the new location.
            if (m_IsSwipping != Input.touchCount > 0)
            {
                m_IsSwipping = Input.touchCount > 0;
                if (m_IsSwipping)
                    StartCoroutine(ClearDelay());
            }
        }

        /// <summary>
        /// The first part runs as soon as StartCoroutine is called. Particles resume one frame
        /// later and are cleared again, which drops any particle spawned along the jump between
        /// positions.
        /// </summary>
        private IEnumerator ClearDelay()
        {
            m_ParticleSystem.Pause(true);
            m_TrailRenderer.Clear();
            yield return null;
            m_ParticleSystem.Play(true);
            m_ParticleSystem.Clear(true);
        }
        Vector3 ConvertZ(Vector3 vector)
        {
            vector.z = 10f;
            return vector;
        }
    }
}
