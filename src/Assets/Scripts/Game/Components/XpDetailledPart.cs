/*
 * Layout child of an XP display that can play a LevelUp animator state, or be detached from its
 * layout to fly to a world position, after which it destroys its own GameObject.
 */
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    [RequireComponent(typeof(LayoutElement))]
    public class XpDetailledPart : MonoBehaviour
    {
        /// <summary>
        /// Declares the LevelUp state that the animator must have, the same constant LevelUp plays.
        /// </summary>
        [AnimatorNecessities(LevelUpState)]
        public Animator m_XpBAnimator;
        private LayoutElement m_LayoutElement = default;
        private const string LevelUpState = "LevelUp";

        public void Awake()
        {
            // Cached in Awake; RequireComponent guarantees the component exists.
            m_LayoutElement = GetComponent<LayoutElement>();
        }

        public void LevelUp()
        {
            m_XpBAnimator.Play(LevelUpState);
        }

        public void ReleaseToGlobalLevelUp(Vector3 worldPos, float duration, float delay, Action over)
        {
            // Ignoring layout stops the parent layout group from repositioning the object while
            // the coroutine moves it.
            m_LayoutElement.ignoreLayout = true;
            StartCoroutine(Lerp(worldPos, duration, delay, over));
        }

        private IEnumerator Lerp(Vector3 worldPos, float duration, float delay, Action over)
        {
            yield return new WaitForSeconds(delay);
            float elapsedT = 0;
            // The start position is read after the delay, so any move during the wait is taken
            // into account.
            Vector3 startPos = transform.position;
            while (elapsedT < duration)
            {
                // Linear interpolation in world space; a duration of 0 skips the loop entirely.
                transform.position = Vector3.Lerp(startPos, worldPos, elapsedT / duration);
                elapsedT += Time.deltaTime;
                yield return null;
            }

            // Snaps to the exact end, because the last frame's fraction is below 1.
            transform.position = worldPos;
            over?.Invoke();
            // Waits one frame after the callback before destroying the object.
            yield return null;
            Destroy(gameObject);
        }
    }
}
