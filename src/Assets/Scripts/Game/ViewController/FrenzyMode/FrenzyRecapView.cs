/*
 * Shows the frenzy recap panel. SetTextByEvent fills the title and reward with translated text for
 * the event type and passes the collect text key to the ads buttons. The multiplier setter
 * forwards the factor to those buttons and shows an "xN" badge. Display hides the badge and hooks
 * a tap sound onto both button events, and Dispose unhooks it, so the two calls must come in
 * pairs.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.FrenzyMode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.FrenzyMode
{
    [RequireComponent(typeof(Animator))]
    public class FrenzyRecapView : AnimatedInOutView
	{
		[SerializeField]
		private TextMeshProUGUI m_TitleText;

        public string TitleText { set => m_TitleText.text = value; }

        [SerializeField]
        private TextMeshProUGUI m_RewardText;

        public string RewardText { set => m_RewardText.text = value; }

        [SerializeField]
        private AdsStatesButtons m_AdsStates;

        public AdsStatesButtons AdsStatesButtons => m_AdsStates;

        [SerializeField]
        private TextMeshProUGUI m_CollectText;

        /// <summary>
        /// The key is passed untranslated, and the ads buttons only receive it when the reference
        /// is assigned; otherwise the value is dropped.
        /// </summary>
        public string CollectTextId { set { if (m_AdsStates) m_AdsStates.CollectText = value; } }

		[SerializeField]
		private GameObject m_TotalMultiplierContainer;

        private int m_TotalMultiplyFactor = 1;

        public int TotalMultiplyFactor
        {
			get
			{
                return m_TotalMultiplyFactor;
			}
            // A value of 1 or less leaves the badge as it is rather than hiding it, and Display
            // hides it, so set the factor after Display; for example, 3 shows "x3".
            set
            {
                m_TotalMultiplyFactor = value;
                AdsStatesButtons.TotalMultiplyFactor = value;


                if (m_TotalMultiplyFactor > 1)
                {
                    m_TotalMultiplierContainer.SetActive(true);
                    m_TotalMultiplyText.text = "x" + m_TotalMultiplyFactor;
                }
            }
        }

		[SerializeField]
		private TextMeshProUGUI m_TotalMultiplyText;

        [SerializeField]
        private TextMeshProUGUI m_AmountIncomeFrenzy;

        public string AmountIncomeFrenzy { set => m_AmountIncomeFrenzy.text = value; }

        /// <summary>
        /// Any event value other than these three cases leaves every text unchanged.
        /// </summary>
        public void SetTextByEvent(SpecialCollectionEvent collectEvent)
        {
            switch (collectEvent)
            {
                case SpecialCollectionEvent.Business:
                    TitleText = "FrenzyRecap_Title_Business".Translate();
                    RewardText = "FrenzyRecap_Reward_Business".Translate();
                    CollectTextId = "FrenzyRecap_Collect_Business";
                    break;
                case SpecialCollectionEvent.Daily:
                    TitleText = "FrenzyRecap_Title_Daily".Translate();
                    RewardText = "FrenzyRecap_Reward_Daily".Translate();
                    CollectTextId = "FrenzyRecap_Collect_Daily";
                    break;
                case SpecialCollectionEvent.Matchday:
                    TitleText = "FrenzyRecap_Title_MatchDay".Translate();
                    RewardText = "FrenzyRecap_Reward_MatchDay".Translate();
                    CollectTextId = "FrenzyRecap_Collect_MatchDay";
                    break;
            }
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(Data.Sounds.KeySounds.Tap_Open);
        }

        public override void Display(bool instant = false)
        {
            base.Display(instant);

            // The badge is reset on each display, so one from an earlier recap stays hidden until
            // a factor above 1 is set.
            m_TotalMultiplierContainer.SetActive(false);
            // A second Display with no Dispose in between adds the handler again, and the sound
            // then plays once for each registration.
            AdsStatesButtons.OnCollectClicked.AddListener(PlayOpenSfx);
            AdsStatesButtons.OnMultiplyClicked.AddListener(PlayOpenSfx);
        }

        public override void Dispose(bool propagation = false)
        {
            AdsStatesButtons.OnCollectClicked.RemoveListener(PlayOpenSfx);
            AdsStatesButtons.OnMultiplyClicked.RemoveListener(PlayOpenSfx);
            base.Dispose(propagation);
        }
    }
}
