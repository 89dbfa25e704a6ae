/*
 * MonoBehaviour whose StartCoroutine and StopCoroutine hide the inherited ones and forward to
 * them, running coroutines on this component's GameObject.
 */
using System.Collections;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.RouterBase
{
    public class Corouter : MonoBehaviour
    {
        public new Coroutine StartCoroutine(IEnumerator coroutine)
        {
            return base.StartCoroutine(coroutine);
        }

        public new void StopCoroutine(Coroutine coroutine)
        {
            base.StopCoroutine(coroutine);
        }
    }
}
