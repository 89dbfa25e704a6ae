/*
 * Shows a popup with how long the player was offline and the income earned in that time, and can
 * show a reward multiplier badge. The offline time and income are write-only properties that go
 * straight into their text fields. The multiplier is stored, passed on to the ads button group,
 * and shows the badge when above one. Display hides the badge and adds a tap sound to the collect
 * and multiply buttons, and Dispose removes those sound listeners before calling the base.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.Sounds;
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.ViewController.Popups
{
    public class AFKReturnView : AnimatedInOutView
    {
        [SerializeField] private AdsStatesButtons m_AdsStates = default;

        [SerializeField] private TextMeshProUGUI m_TimeOfflineText = default;
        public TextMeshProUGUI m_IncomeGeneratedString = default;
        [SerializeField] private GameObject m_TotalMultiplierContainer = default;
        [SerializeField] private TextMeshProUGUI m_TotalMultiplyText = default;

        /// <summary>
        /// Starts at 1, meaning no bonus, so the badge stays hidden until a larger factor is
        /// assigned.
        /// </summary>
        private int m_TotalMultiplyFactor = 1;

        public AdsStatesButtons AdsStatesButtons => m_AdsStates;

        public TimeSpan TimeOffline { set { m_TimeOfflineText.text = DorrobexDate.GetStringTimeSpan(value); } }
        public string IncomeGenerated { set { m_IncomeGeneratedString.text = value; } }
        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Open);
        }

        public int TotalMultiplyFactor
        {
            get => m_TotalMultiplyFactor;
            set
            {
                m_TotalMultiplyFactor = value;
                AdsStatesButtons.TotalMultiplyFactor = value;
                // Only turns the badge on, never off; for example, setting 3 shows "x3". Setting 1
                // afterwards leaves a badge that is already visible on screen.
                if (m_TotalMultiplyFactor > 1)
                {
                    m_TotalMultiplierContainer.SetActive(true);
                    m_TotalMultiplyText.text = "x" + m_TotalMultiplyFactor;
                }
            }
        }
        public override void Display(bool instant = false)
        {
            base.Display(instant);
            // Hidden on every Display, so a badge only appears once a factor above one is set
            // after opening.
            m_TotalMultiplierContainer.SetActive(false);
            (GlobalMediator as GlobalGFCMediatorView)?.OnHeaderLayerSwitch?.Invoke(false);

            AdsStatesButtons.OnCollectClicked.AddListener(PlayOpenSfx);
            AdsStatesButtons.OnMultiplyClicked.AddListener(PlayOpenSfx);
        }
        public override void Dispose(bool propagation = false)
        {
            // Removes the listeners Display added; otherwise each later Display would add another
            // copy and the sound would play several times per click.
            AdsStatesButtons.OnCollectClicked.RemoveListener(PlayOpenSfx);
            AdsStatesButtons.OnMultiplyClicked.RemoveListener(PlayOpenSfx);
            base.Dispose(propagation);
        }
    }
}
