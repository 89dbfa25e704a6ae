/*
 * Shows the level-up popup. Write-only properties push the levels, reward text and multiplier into
 * their text fields and skip any field that is not assigned. The multiplier is also passed on to
 * the ads button group. Display plays the popup sound, hides the multiplier badge and adds a tap
 * sound to the collect and multiply buttons.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.Sounds;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.ViewController.Popups.UserLevelling
{
    public class UserLevellingPopUpView : AnimatedInOutView
    {
        [SerializeField]
        private TextMeshProUGUI m_LevelText = default;
        [SerializeField]
        private TextMeshProUGUI m_PreviousLevelText = default;
        [SerializeField]
        private TextMeshProUGUI m_RewardText = default;

        [SerializeField]
        private AdsStatesButtons m_AdsStates = default;
        public AdsStatesButtons AdsStatesButtons => m_AdsStates;
        [SerializeField]
        private TextMeshProUGUI m_AdMultiplierText = default;
        [SerializeField]
        private Transform m_AdMultiplierTextContainer = default;

        /// <summary>
        /// The controller fills this with the club logo and colors before the base OnViewReady
        /// runs.
        /// </summary>
        public UIRenderedContainer m_ClubLogo;
        public int Level
        {
            set
            {
                if (m_LevelText)
                    m_LevelText.text = value.ToString();
            }
        }
        public int PreviousLevel
        {
            set
            {
                if (m_PreviousLevelText)
                    m_PreviousLevelText.text = value.ToString();
            }
        }
        public string Reward
        {
            set
            {
                if (m_RewardText)
                    m_RewardText.text = value;
            }
        }

        /// <summary>
        /// The label is updated for any value, including "x1", but the container is only turned on
        /// above one and never turned off here.
        /// </summary>
        public int TotalMultiplyFactor
        {
            set
            {
                AdsStatesButtons.TotalMultiplyFactor = value;

                if (m_AdMultiplierText)
                    m_AdMultiplierText.text = "x" + value;

                if (m_AdMultiplierTextContainer)
                {
                    if (value > 1)
                        m_AdMultiplierTextContainer.gameObject.SetActive(true);
                }
            }
        }
        /// <summary>
        /// The popup sound plays after the base display starts.
        /// </summary>
        public override void Display(bool instant = false)
        {
            base.Display(instant);
            Sounds.PlaySfx(KeySounds.UserLevelUp_PopupAppear);
            // Hidden on every Display, so the badge only shows once the controller sets a factor
            // above one.
            m_AdMultiplierTextContainer.gameObject.SetActive(false);

            // The same tap sound is used for both buttons, layered on top of the controller's own
            // listeners.
            AdsStatesButtons.OnCollectClicked.AddListener(PlayOpenSfx);
            AdsStatesButtons.OnMultiplyClicked.AddListener(PlayOpenSfx);
        }
        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Open);
        }

    }
}
