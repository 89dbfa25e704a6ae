/*
 * Shows a level-up bonus percentage and triggers its display animation. Its two private methods
 * relay to public actions when they are invoked by name, such as from animation events.
 */
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Game.Components
{
    public class PlayerLevelUpBonusUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_BonusAmountText = null;
        [SerializeField, AnimatorNecessities("Display", AnimatorControllerParameterType.Trigger)] private Animator m_Animator = null;

        public Action OnExitAnimationFinished;
        public Action OnNewBonusOverlapAllowed;

        public double BonusInPercent 
        { 
            set 
            {
                if (m_BonusAmountText)
                {
                    // Formatting example: 5 becomes "+5%", 0 becomes "0%" and -3 becomes "-3%";
                    // only positive values get a plus sign.
                    if (value > 0)
                    {
                        m_BonusAmountText.text = "+" + value + "%";
                    }
                    else
                    {
                        m_BonusAmountText.text = value + "%";
                    }
                }
            }
        }


        public void Display()
        {
            m_Animator.SetTrigger("Display");
        }

        /// <summary>
        /// There is no caller in this class; these methods only forward to their actions, which may
        /// be null.
        /// </summary>
        private void FinishExitAnimation()
        {
            OnExitAnimationFinished?.Invoke();
        }

        private void AllowNewBonusOverlap()
        {
            OnNewBonusOverlapAllowed?.Invoke();
        }
    }
}
