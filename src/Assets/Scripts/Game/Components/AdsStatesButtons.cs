/*
 * Drives a popup's ad-related buttons (collect, multiply income, no-ad and loading labels) by
 * firing Animator triggers named after AdsButtonStates and filling the labels with translated
 * text. Callers push state through the set-only properties: CurrentStatus or SetGraphicalState
 * switch the visual state, while CanWatchAd and TotalMultiplyFactor together pick the multiply
 * label. Start translates every label once and hooks a tap sound onto both buttons, and OnDestroy
 * removes those listeners.
 */
using Assets.LorriTra.Core.Scripts.Sounds;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.Sounds;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Components
{
    public class AdsStatesButtons : MonoBehaviour
    {
        /// <summary>
        /// Each member's name is used verbatim as an Animator trigger name, so renaming a member
        /// requires renaming the matching trigger in the controller.
        /// </summary>
        public enum AdsButtonStates
        {
            NoAds,
            AdsButDisabled,
            LoadingAds,
            Ads
        }

        [AnimatorNecessities(AdsButtonStates.Ads, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(AdsButtonStates.AdsButDisabled, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(AdsButtonStates.NoAds, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(AdsButtonStates.LoadingAds, AnimatorControllerParameterType.Trigger)]
        [SerializeField] private Animator m_Animator;
        /// <summary>
        /// Set-only: it fires the trigger and keeps no copy of the state. It does the same as
        /// SetGraphicalState, and does nothing when no Animator is assigned.
        /// </summary>
        public AdsButtonStates CurrentStatus { set => m_Animator?.SetTrigger(value.ToString()); }


        [SerializeField] private TMPro.TextMeshProUGUI m_NextMultiplyFactorText;
        /// <summary>
        /// Prefixes the value with "x", so 3 shows as "x3".
        /// </summary>
        public int NextMultiplyFactor { set => m_NextMultiplyFactorText.text = "x" + value; }


        [Header("Button - Collect")]
        [SerializeField] private string m_CollectButtonTextID = "AFKPopup_Collect";
        [SerializeField] private Button m_LetsCollectButton;
        [SerializeField] private TMPro.TextMeshProUGUI m_CollectButtonText;

        /// <summary>
        /// When the button is unassigned, this returns a new empty event on every access, so
        /// AddListener and RemoveListener do not throw, but those listeners are never raised.
        /// </summary>
        public UnityEvent OnCollectClicked => m_LetsCollectButton?.onClick ?? new Button.ButtonClickedEvent();
        public string CollectText
        {
            set
            {
                // The ID is stored as well as shown, so Start re-translates from it and a value
                // set before Start is kept.
                m_CollectButtonTextID = value;
                m_CollectButtonText.text = m_CollectButtonTextID.Translate();
            }
        }

        #region MULTIPLY INCOME BUTTON

        [Header("Button - Multiply")]
        [SerializeField] private string m_MultiplyButtonTextID_First = "AFKPopup_Multiply";
        [SerializeField] private string m_MultiplyButtonTextID_Again = "AFKPopup_Again";
        [SerializeField] private Button m_MultiplyAvailableButton;
        [SerializeField] private TMPro.TextMeshProUGUI m_MultiplyButtonText;
        public UnityEvent OnMultiplyClicked => m_MultiplyAvailableButton?.onClick ?? new Button.ButtonClickedEvent();
        /// <summary>
        /// Starts at 1, meaning no multiplication has been applied yet. CanWatchAd compares it
        /// against 1 to choose between the first and repeat labels.
        /// </summary>
        private int m_TotalMultiplyFactor = 1;        
        public bool CanWatchAd
        {
            set
            {
                // True only swaps the label text and leaves the Animator state alone. False forces
                // the NoAds visual state. Example: with TotalMultiplyFactor 2, true shows the
                // translated "Again" text.
                if (value)
                {
                    if (m_TotalMultiplyFactor > 1)
                    {
                        m_MultiplyButtonText.text = m_MultiplyButtonTextID_Again.Translate();
                    }
                    else
                    {
                        m_MultiplyButtonText.text = m_MultiplyButtonTextID_First.Translate();
                    }
                }
                else
                {
                    SetGraphicalState(AdsButtonStates.NoAds);
                }
            }
        }

        [Header("Button - No Ad Available")]
        [SerializeField] private string m_NoAdButtonTextID = "RVAd_Button_NoVideo";        
        [SerializeField] private TMPro.TextMeshProUGUI m_NoAdButtonText;

        [Header("Button - Ads currently loading")]
        [SerializeField] private string m_AdLoadingButtonTextID = "RVAd_Button_LoadingVideo";
        [SerializeField] private TMPro.TextMeshProUGUI m_AdLoadingButtonText;

        public int TotalMultiplyFactor { get => m_TotalMultiplyFactor; set => m_TotalMultiplyFactor = value; }
        public void SetGraphicalState(AdsButtonStates state)
        {
            m_Animator?.SetTrigger(state.ToString());
        }

        #endregion

        public void Start()
        {
            // Overwrites labels with translations of their IDs, so text typed into the components
            // in the editor is replaced at runtime.
            m_MultiplyButtonText.text = m_MultiplyButtonTextID_First.Translate();
            m_AdLoadingButtonText.text = m_AdLoadingButtonTextID.Translate();
            m_NoAdButtonText.text = m_NoAdButtonTextID.Translate();

            m_CollectButtonText.text = m_CollectButtonTextID.Translate();



            // Both buttons share one sound handler, which OnDestroy removes again.
            OnCollectClicked.AddListener(PlayOpenSfx);
            OnMultiplyClicked.AddListener(PlayOpenSfx);

        }

        private void PlayOpenSfx()
        {
            // Relies on the static SoundManagerView instance existing when a button is clicked.
            SoundManagerView.m_Instance.PlaySfx(KeySounds.Tap_Open);
        }

        public void OnDestroy()
        {
            OnCollectClicked.RemoveListener(PlayOpenSfx);
            OnMultiplyClicked.RemoveListener(PlayOpenSfx);
        }
    }
}
