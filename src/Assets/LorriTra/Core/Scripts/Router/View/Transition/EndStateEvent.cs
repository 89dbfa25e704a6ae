/*
 * Animator state behaviour that raises OnEndState each time the animator leaves the state it is
 * attached to.
 */
using System;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.View.Transition
{
    public class EndStateEvent : StateMachineBehaviour
    {
        public event Action OnEndState;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnEndState?.Invoke();
        }
    }
}
