/*
 * Moves an animated hint hand across a list of UI points. A coroutine places the container on each
 * point in turn, plays the requested hand animation, hides it shortly before the clip ends, waits,
 * and moves on. The point list comes from a callback, which is called again whenever a full pass
 * ends or the list is empty. Starting a new phase cancels the running one, and stopping can be
 * immediate or deferred until the current display ends. A separate animator bool highlights money
 * and is cleared on every stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using UnityEngine;

namespace Assets.Scripts.Game.ViewController.Home.sub
{
    public class FtueHelpersSubView : SubView
    {
        //  Enums

        public enum FtueHandState
        {
            TapMe,
            CollectMe,
            Hidden,
            MoneyHighLight
        }

        /// <summary>
        /// These attributes are applied to m_Animator and list each hand state. Only MoneyHighLight
        /// is declared with a Bool parameter type, matching the SetBool calls.
        /// </summary>
        [AnimatorNecessities(FtueHandState.CollectMe, false)]
        [AnimatorNecessities(FtueHandState.TapMe, false)]
        [AnimatorNecessities(FtueHandState.Hidden, false)]
        [AnimatorNecessities(FtueHandState.MoneyHighLight, AnimatorControllerParameterType.Bool, false)]

        // Variables

        public Animator m_Animator;
        public int m_AnimLayer;

        public RectTransform m_HelperContainer;
        private Coroutine m_HelperCoroutine;

        private bool m_Stopper;

        // Methods

        public void PlayHelperPhase(float switchTime, FtueHandState state, Func<List<RectTransform>> refreshArrayMethod)
        {
            // A stop requested earlier is cleared so it cannot end the new phase after its first
            // display.
            m_Stopper = false;

            if (m_HelperCoroutine != null)
            {
                m_Animator.Play(FtueHandState.Hidden);
                StopCoroutine(m_HelperCoroutine);
            }
            m_HelperCoroutine = StartCoroutine(IterateOverPoints(switchTime, state, refreshArrayMethod));
        }

        public void PlayMoneyHighLight()
        {
            m_Animator.SetBool(FtueHandState.MoneyHighLight.ToString(), true);
        }

        private IEnumerator IterateOverPoints(float switchTime, FtueHandState state, Func<List<RectTransform>> refreshArrayMethod)
        {
            int index = 0;
            var interestPoints = refreshArrayMethod.Invoke();

            while (true)
            {
                // An empty list is polled every switchTime until it has points.
                if (interestPoints.Count == 0)
                {
                    yield return new WaitForSeconds(switchTime);
                    interestPoints = refreshArrayMethod.Invoke();
                    continue;
                }

                // The null check reads the point at the current index, before the increment below.
                if (m_HelperContainer == null || interestPoints[index % interestPoints.Count] == null)
                {
                    yield break;
                }

                // Pre-increment: with three points the hand visits indices 1, 2, 0, 1 and so on,
                // so the first display lands on the second point. Each time the index wraps to 0,
                // the list is refreshed.
                m_HelperContainer.position = interestPoints[++index % interestPoints.Count].position;

                if (index % interestPoints.Count == 0)
                {
                    interestPoints = refreshArrayMethod.Invoke();
                }

                m_Animator.Play(state);
                // Waits one frame so the state info reflects the clip just played before its
                // length is read.
                yield return null;
                float length = m_Animator.GetCurrentAnimatorStateInfo(m_AnimLayer).length;
                // Hides the hand 0.25 s before the clip ends.
                yield return new WaitForSeconds(length - 0.25f);
                m_Animator.Play(FtueHandState.Hidden);

                // Deferred stop: the loop ends only here, after the current display has been
                // hidden.
                if (m_Stopper)
                {
                    m_Stopper = false;
                    yield break;
                }
                yield return new WaitForSeconds(switchTime);
            }
        }

        public void StopCurrentHelper(bool immediate = false)
        {
            // Without immediate, or with no coroutine stored, the flag is set instead, and the
            // loop ends after its current display.
            if (m_HelperCoroutine != null && immediate)
            {
                m_Animator.Play(FtueHandState.Hidden);
                StopCoroutine(m_HelperCoroutine);
            }
            else
            {
                m_Stopper = true;
            }

            m_Animator.SetBool(FtueHandState.MoneyHighLight.ToString(), false);
        }
    }
}
