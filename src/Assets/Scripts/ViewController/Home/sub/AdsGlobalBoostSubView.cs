/*
 * Displays the global-boost panel: remaining-time text and progress bar, boost factor, added
 * duration and watch buttons, switched between four states by animator triggers. The controller
 * writes values through the setters and calls ApplyState. OnEnable reports back so the controller
 * can recompute the state.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.ViewController.Home.sub
{
    public class AdsGlobalBoostSubView : SubView
    {
        [SerializeField] private DoubleProgressBar m_TimerBar;
        [SerializeField] private TextMeshProUGUI m_TimerTxt;
        [SerializeField] private TextMeshProUGUI m_DurationAddedTxt;
        [SerializeField] private TextMeshProUGUI m_ButtonTxt;
        [SerializeField] private TextMeshProUGUI m_ButtonIncrementTxt;
        [SerializeField] private TextMeshProUGUI m_FactorTxt;
        /// <summary>
        /// ApplyState fires a trigger named after the state through ToString, so the animator needs
        /// a trigger named exactly after each enum member, as these attributes list.
        /// </summary>
        [AnimatorNecessities(AdsGlobalBoostState.Watch, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(AdsGlobalBoostState.IncrementWatch, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(AdsGlobalBoostState.NoWatch, AnimatorControllerParameterType.Trigger, false)]
        [AnimatorNecessities(AdsGlobalBoostState.NoWatchButBoost, AnimatorControllerParameterType.Trigger, false)]
        [SerializeField] private Animator m_TransitionAnimator;
        [SerializeField] private Button m_AdsWatchButton;
        [SerializeField] private Button m_AdsWatchMoreButton;

        private long m_GlobalBoostDuration;
        private long m_GlobalBoostRemaining;
        public AdsGlobalBoostState m_State;
        private float m_BoostFactor;
        /// <summary>
        /// Set by the controller before ApplyState; shown, converted with DorrobexDate.ToMin, in
        /// the Watch and IncrementWatch texts.
        /// </summary>
        public int m_BoostAddDuration;
       
        public event Action OnViewEnable;
        
        /// <summary>
        /// Null when the button is not assigned, because of the null-conditional access.
        /// </summary>
        public UnityEvent OnWatchClicked => m_AdsWatchButton?.onClick;

        public UnityEvent OnWatchMoreClicked => m_AdsWatchMoreButton?.onClick;

        public void OnEnable()
        {
            // Lets the controller recompute the state each time the panel becomes active.
            OnViewEnable?.Invoke();
        }
        
        public enum AdsGlobalBoostState
        {
            Watch = 0,
            IncrementWatch,
            NoWatch,
            NoWatchButBoost
        }
        
        /// <summary>
        /// Write-only; formats the value as "+" followed by DorrobexDate.ToMin of it, with no unit
        /// text, unlike the "min" texts in ApplyState.
        /// </summary>
        public int DurationAdded
        {
            set
            {
                if (m_DurationAddedTxt)
                {
                    m_DurationAddedTxt.text = string.Concat("+",((DorrobexDate.ToMin(value))));
                }
            }
        }

        public float BoostFactor
        {
            set
            {
                // Kept for the Watch button text, which ApplyState writes later.
                m_BoostFactor = value;
                if (m_FactorTxt)
                {
                    m_FactorTxt.text = "x" + (value).ToString();
                }
            }
        }
        
        public long BoostTimeRemaining
        {
            set
            {
                m_GlobalBoostRemaining = value;

                if (m_TimerTxt)
                {
                    m_TimerTxt.text = DorrobexDate.LongToStringTime(value,2,1);
                }
                 
                RefreshSlider();
            }
        }

        public long GlobalBoostDuration
        {
            set
            {
                m_GlobalBoostDuration = value;
                RefreshSlider();
            }
        }
        
        /// <summary>
        /// Shows the elapsed share of the boost: with a duration of 600 and 150 remaining, the bar
        /// reads 1 - 0.25 = 0.75. A duration of 0 or less leaves the bar as it was, avoiding a
        /// division by zero.
        /// </summary>
        private void RefreshSlider()
        {
            if (m_GlobalBoostDuration > 0)
            {
                m_TimerBar.BackgroundBarValue = 1f - ((float)m_GlobalBoostRemaining / m_GlobalBoostDuration);
            }
        }
        
        public void ApplyState(AdsGlobalBoostState state)
        {
            // The trigger fires before m_State changes. For NoWatch and NoWatchButBoost no text is
            // rewritten, so those states rely on the animator alone.
            m_TransitionAnimator?.SetTrigger(state.ToString());
            m_State = state;
            
            switch (state)
            {
                case AdsGlobalBoostState.Watch:
                {
                    if (m_ButtonTxt)
                    {
                        m_ButtonTxt.text = $"x{m_BoostFactor}";
                    }

                    if (m_DurationAddedTxt)
                    {
                        m_DurationAddedTxt.text = $"{"HomeView_Duration".Translate()} {DorrobexDate.ToMin(m_BoostAddDuration)} min";
                    }
                    break;
                }

                case AdsGlobalBoostState.IncrementWatch:
                {
                    if (m_ButtonIncrementTxt)
                    {
                        m_ButtonIncrementTxt.text = $"+{DorrobexDate.ToMin(m_BoostAddDuration)} min";
                    }
                    break;
                }
            }
        }
    }
}
