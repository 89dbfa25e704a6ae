/*
 * Destroys its own GameObject m_Delay seconds after Awake by way of a coroutine, and subclasses
 * can override Dispose to replace or extend what runs when the time is up.
 */
using System.Collections;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Components
{
    public class AutoDestroy : MonoBehaviour
    {
        public float m_Delay = 1f;

        protected virtual void Awake()
        {
            StartCoroutine(WaitCoroutine());
        }

        private IEnumerator WaitCoroutine()
        {
            yield return new WaitForSeconds(m_Delay);
            Dispose();
        }

        protected virtual void Dispose()
        {
            Destroy(gameObject);
        }
    }
}
