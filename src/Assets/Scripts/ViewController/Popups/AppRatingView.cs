/*
 * Shows a three-step rating popup driven by an Animator. In the Initial step, yes leads to
 * WantToRate and no leads to DontLike, and each change fires the animator trigger named after the
 * new state. The controller sets NeverAskAgainAllow and WontLeaveGameAllow before Display. Each
 * state change then recomputes two animator bools from those flags, showing never-ask-again
 * outside DontLike and the wont-leave-game text only inside it. Button clicks become C# events for
 * the controller, with tap sounds on top. Display wires these listeners and Dispose unwires them.
 */
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.Sounds;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Popups
{
    public class AppRatingView : AnimatedInOutView
    {
        /// <summary>
        /// The trigger names must match the enum member names, because the state setter fires
        /// value.ToString(); renaming an enum member means renaming its animator trigger too.
        /// </summary>
        [AnimatorNecessities(AppRatingStates.Initial, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(AppRatingStates.WantToRate, AnimatorControllerParameterType.Trigger)]
        [AnimatorNecessities(AppRatingStates.DontLike, AnimatorControllerParameterType.Trigger)]

        [SerializeField] private Animator m_StateAnimator = default;

        /// <summary>
        /// Read only when the state changes, so it must be set before Display for the Initial state
        /// to use it.
        /// </summary>
        public bool NeverAskAgainAllow;
        private bool m_CanNeverAskAgainButtonBePrinted = false;
        /// <summary>
        /// These strings name bool parameters in the animator and must match them exactly.
        /// </summary>
        private string m_NeverAskAgainBoolAnimator = "IsNeverAskAgainPrinted";
        public bool WontLeaveGameAllow;
        private bool m_CanWontLeaveGameTextBePrinted = false;
        private string m_WontLeaveGameBoolAnimator = "IsWontLeaveGamePrinted";

        /// <summary>
        /// The field starts as Initial, but the animator trigger is only fired through the
        /// property, which Display sets.
        /// </summary>
        private AppRatingStates m_CurrentGraphicalState = AppRatingStates.Initial;
        public enum AppRatingStates
        {
            Initial,
            WantToRate,
            DontLike
        }
        [SerializeField] private Button m_InitialStateYesButton = default;
        [SerializeField] private Button m_InitialStateNoButton = default;
        [SerializeField] private Button m_WantToRateStateSureButton = default;
        [SerializeField] private Button m_WantToRateStateNoButton = default;
        [SerializeField] private Button m_DontLikeStateMaybeButton = default;
        [SerializeField] private Button m_NeverAskAgainButton = default;

        string m_SfxTypeCloseID;
        string m_SfxTypeOpenID;

        public bool CanNeverAskAgainButtonBePrinted
        {
            get { return m_CanNeverAskAgainButtonBePrinted; }
            set
            {
                m_CanNeverAskAgainButtonBePrinted = value;
                m_StateAnimator.SetBool(m_NeverAskAgainBoolAnimator, CanNeverAskAgainButtonBePrinted);
            }
        }
        public bool CanWontLeaveGameTextBePrinted
        {
            get { return m_CanWontLeaveGameTextBePrinted; }
            set
            {
                m_CanWontLeaveGameTextBePrinted = value;
                m_StateAnimator.SetBool(m_WontLeaveGameBoolAnimator, CanWontLeaveGameTextBePrinted);
            }
        }
        public AppRatingStates CurrentGraphicalState
        {
            get => m_CurrentGraphicalState;
            set
            {
                m_CurrentGraphicalState = value;
                m_StateAnimator.SetTrigger(value.ToString());

                // For example, with NeverAskAgainAllow true the button is shown in Initial and
                // WantToRate and hidden in DontLike; with WontLeaveGameAllow false the text stays
                // hidden in every state.
                CanNeverAskAgainButtonBePrinted = NeverAskAgainAllow && CurrentGraphicalState != AppRatingStates.DontLike;
                CanWontLeaveGameTextBePrinted = WontLeaveGameAllow && CurrentGraphicalState == AppRatingStates.DontLike;
            }
        }

        /// <summary>
        /// When a button reference is null, each access returns a new event that is not attached to
        /// anything, so AddListener and RemoveListener do not throw, but those listeners never
        /// fire.
        /// </summary>
        private UnityEngine.Events.UnityEvent OnInitialStateYesClicked => m_InitialStateYesButton?.onClick ?? new Button.ButtonClickedEvent();
        private UnityEngine.Events.UnityEvent OnInitialStateNoClicked => m_InitialStateNoButton?.onClick ?? new Button.ButtonClickedEvent();

        private UnityEngine.Events.UnityEvent OnWantToRateStateSureClicked => m_WantToRateStateSureButton?.onClick ?? new Button.ButtonClickedEvent();
        private UnityEngine.Events.UnityEvent OnWantToRateStateNoClicked => m_WantToRateStateNoButton?.onClick ?? new Button.ButtonClickedEvent();

        private UnityEngine.Events.UnityEvent OnDontLikeStateMaybeClicked => m_DontLikeStateMaybeButton?.onClick ?? new Button.ButtonClickedEvent();
        private UnityEngine.Events.UnityEvent OnNeverAskAgainButtonClicked => m_NeverAskAgainButton?.onClick ?? new Button.ButtonClickedEvent();

        public event Action OnSwitchingToSDKRating;
        public event Action OnClosePopup;
        public event Action OnNeverAskAgainClicked;
        public event Action<bool> OnAppRatingChosen;


        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(m_SfxTypeCloseID);
        }
        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(m_SfxTypeOpenID);
        }

        /// <summary>
        /// The sound IDs are set before the first PlayOpenSfx call, which plays before the base
        /// display runs.
        /// </summary>
        public override void Display(bool instant = false)
        {
            m_SfxTypeCloseID = KeySounds.Tap_Close;
            m_SfxTypeOpenID = KeySounds.Tap_Open;
            PlayOpenSfx();

            base.Display(instant);


            // Reset on every Display, so a reopened popup fires the Initial trigger and recomputes
            // both bools again.
            CurrentGraphicalState = AppRatingStates.Initial;

            // Each button gets a navigation handler and a sound; yes, no, sure and the
            // want-to-rate no play the open sound, while maybe and never-ask-again play the close
            // sound.
            OnInitialStateYesClicked.AddListener(GoOnWantToRateState);
            OnInitialStateNoClicked.AddListener(GoOnDontLikeState);

            OnWantToRateStateSureClicked.AddListener(GoOnSDKRating);
            OnWantToRateStateNoClicked.AddListener(ClosePopup);

            OnDontLikeStateMaybeClicked.AddListener(ClosePopup);

            OnNeverAskAgainButtonClicked.AddListener(NeverAskAgainClicked);

            OnInitialStateYesClicked.AddListener(PlayOpenSfx);
            OnInitialStateNoClicked.AddListener(PlayOpenSfx);

            OnWantToRateStateSureClicked.AddListener(PlayOpenSfx);
            OnWantToRateStateNoClicked.AddListener(PlayOpenSfx);

            OnDontLikeStateMaybeClicked.AddListener(PlayCloseSfx);
            OnNeverAskAgainButtonClicked.AddListener(PlayCloseSfx);
        }
        /// <summary>
        /// The state switch happens before the event, so the animator has moved on when the
        /// controller records the answer.
        /// </summary>
        private void GoOnWantToRateState()
        {
            CurrentGraphicalState = AppRatingStates.WantToRate;
            OnAppRatingChosen?.Invoke(true);
        }
        private void GoOnDontLikeState()
        {
            CurrentGraphicalState = AppRatingStates.DontLike;
            OnAppRatingChosen?.Invoke(false);
        }
        private void GoOnSDKRating()
        {
            OnSwitchingToSDKRating?.Invoke();
        }
        /// <summary>
        /// Invokes without a null check, so it needs a subscriber, which the controller adds in
        /// OnViewReady.
        /// </summary>
        private void ClosePopup()
        {
            OnClosePopup();
        }
        private void NeverAskAgainClicked()
        {
            OnNeverAskAgainClicked();
        }
        /// <summary>
        /// Removes exactly the pairs Display added, then hands off to the base.
        /// </summary>
        public override void Dispose(bool propagation = false)
        {
            OnInitialStateYesClicked.RemoveListener(GoOnWantToRateState);
            OnInitialStateNoClicked.RemoveListener(GoOnDontLikeState);

            OnWantToRateStateSureClicked.RemoveListener(GoOnSDKRating);
            OnWantToRateStateNoClicked.RemoveListener(ClosePopup);

            OnDontLikeStateMaybeClicked.RemoveListener(ClosePopup);

            OnNeverAskAgainButtonClicked.RemoveListener(NeverAskAgainClicked);

            OnInitialStateYesClicked.RemoveListener(PlayOpenSfx);
            OnInitialStateNoClicked.RemoveListener(PlayOpenSfx);

            OnWantToRateStateSureClicked.RemoveListener(PlayOpenSfx);
            OnWantToRateStateNoClicked.RemoveListener(PlayOpenSfx);

            OnDontLikeStateMaybeClicked.RemoveListener(PlayCloseSfx);
            OnNeverAskAgainButtonClicked.RemoveListener(PlayCloseSfx);
            base.Dispose(propagation);
        }
    }
}
