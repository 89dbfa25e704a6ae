/*
 * Loading screen view. Each frame it eases the progress bar toward LoadProgress with SmoothDamp,
 * shows it as a percentage and raises OnProgressReachEnd once after Display when the bar comes
 * within 0.01 of full. It also rotates quotes between two Quote widgets, drawing from a pile
 * refilled from ListQuotes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.Loading;
using TMPro;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.ViewControllers.PreLoad
{
    public class PreLoadView : MainView
    {
        [SerializeField] private DoubleProgressBar m_ProgressBar;
        [SerializeField] private TextMeshProUGUI   m_PercentageTxt;

        /// <summary>
        /// Target set through LoadProgress; the bar approaches it gradually in Update rather than
        /// jumping.
        /// </summary>
        private float m_TargetProgress;
        private float m_ProgressVelocity;
        /// <summary>
        /// Armed by Display and cleared after OnProgressReachEnd fires, so the event fires once per
        /// Display.
        /// </summary>
        private bool  m_ProcessInProgress;

        [SerializeField] private Quote m_QuoteA;
        [SerializeField] private Quote m_QuoteB;
        /// <summary>
        /// Chooses which widget shows the next quote and flips after each one, so one widget
        /// appears while the other disappears.
        /// </summary>
        private                  bool  m_IsTextA;

        public float LoadProgress
        {
            get => m_TargetProgress;
            set => m_TargetProgress = value;
        }

        /// <summary>
        /// Smoothing time in seconds passed to SmoothDamp; larger values make the bar lag further
        /// behind the target.
        /// </summary>
        public float m_ProgressSmoothSpeed = 0.3f;
        public event Action OnProgressReachEnd;

        public List<LoadingQuotesSubCH> ListQuotes
        {
            set => m_ListQuotes = value;
        }

        private List<LoadingQuotesSubCH>  m_ListQuotes;
        /// <summary>
        /// Draw pile: each shown quote is removed, and the pile is refilled from m_ListQuotes when
        /// empty, so every quote appears once before any repeats.
        /// </summary>
        private List<LoadingQuotesSubCH>  m_ListQuotesCopy = new List<LoadingQuotesSubCH>();

        public override void Display(bool instant = false)
        {
            base.Display(instant);
            m_ProcessInProgress = true;

            // Check if is not already destroyed
            if (m_ProgressBar) m_ProgressBar.BackgroundBarValue = m_TargetProgress;
        }

        private void Update()
        {
            // Check if is not already destroyed
            if (!m_ProgressBar) return;

            m_ProgressBar.BackgroundBarValue = Mathf.SmoothDamp(m_ProgressBar.BackgroundBarValue, m_TargetProgress, ref m_ProgressVelocity, m_ProgressSmoothSpeed);

            // Check if is not already destroyed
            if (m_PercentageTxt) m_PercentageTxt.text = Mathf.CeilToInt(m_ProgressBar.BackgroundBarValue * 100) + "%";

            // The 0.01 tolerance is needed because SmoothDamp approaches 1 without reliably
            // reaching it exactly.
            if (Math.Abs(m_ProgressBar.BackgroundBarValue - 1) < 0.01f && m_ProcessInProgress)
            {
                OnProgressReachEnd?.Invoke();
                m_ProcessInProgress = false;
            }
        }

        public void StartCoroutineQuote(bool ftue, float delay)
        {
            StartCoroutine(ShowQuote(ftue, delay));
        }
        /// <summary>
        /// New users (ftue) get quotes in list order; others get one from Rand using each quote's
        /// Weight. After the quote's Duration the coroutine starts itself again, so the rotation
        /// continues until the view's coroutines stop.
        /// </summary>
        private IEnumerator ShowQuote(bool ftue, float delay)
        {
            yield return new WaitForSeconds(delay);

            if (m_ListQuotesCopy.Count == 0)
            {
                // ListQuotes must be set to a non-empty list before the first call, or reading
                // entry 0 of the pile fails.
                m_ListQuotesCopy.AddRange(m_ListQuotes);
            }

            LoadingQuotesSubCH quoteToDisplay = ftue ? m_ListQuotesCopy[0] : m_ListQuotesCopy.Rand(ch => ch.Weight);
            m_ListQuotesCopy.Remove(quoteToDisplay);

            if (m_IsTextA)
            {
                m_QuoteA.QuoteName      = quoteToDisplay.NameID.Translate();
                m_QuoteA.QuoteText      = quoteToDisplay.QuoteTextID.Translate();
                m_QuoteA.QuoteNameColor = quoteToDisplay.ColorName;
                m_QuoteA?.Appear();
                m_QuoteB?.Disappear();
            }
            else
            {
                m_QuoteB.QuoteName      = quoteToDisplay.NameID.Translate();
                m_QuoteB.QuoteText      = quoteToDisplay.QuoteTextID.Translate();
                m_QuoteB.QuoteNameColor = quoteToDisplay.ColorName;
                m_QuoteB?.Appear();
                m_QuoteA?.Disappear();
            }

            m_IsTextA = !m_IsTextA;

            yield return new WaitForSeconds(quoteToDisplay.Duration);
            
            StartCoroutineQuote(ftue, 0.0f);

            
        }
    }
}
