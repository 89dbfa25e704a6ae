/*
 * Popup view that turns its three Unity buttons into plain C# events for the controller and plays
 * tap sounds on clicks. It drives an animator flag that shows or hides the "never ask again"
 * option. Button listeners are attached in Display and removed in Dispose, so every button has two
 * listeners while the popup is shown.
 */
using System;
using Assets.Scripts.Game.Data.Sounds;
using Assets.LorriTra.Core.Scripts.Router.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.Popups.NPPopup
{
    public class NPPopupView : AnimatedInOutView
    {
        /// <summary>
        /// These values are stored in the services save; the settings popup treats only Accepted as
        /// notifications enabled.
        /// </summary>
        public enum NPPopupStates
        {
            NotViewed,
            Accepted,
            Refused,
            NeverAskAgain
        };

        public NPPopupStates m_StateNPPopup;
        public bool m_ShowNeverAskAgain;

        [SerializeField] private Animator m_Animator;

        [SerializeField] private Button m_ButtonOk;

        [SerializeField] private Button m_ButtonNo;

        [SerializeField] private Button m_ButtonNeverAskAgain;

        private string m_SfxTypeCloseID;
        private string m_SfxTypeOpenID;

        /// <summary>
        /// Setting this also sets the animator's "NeverAskAgain" bool, so the controller changes
        /// the layout just by assigning it.
        /// </summary>
        public bool ShowNeverAskAgain
        {
            get
            {
                return m_ShowNeverAskAgain;
            }

            set
            {
                m_ShowNeverAskAgain = value;
                m_Animator.SetBool("NeverAskAgain", m_ShowNeverAskAgain);
            }
        }

        /// <summary>
        /// When a button is unassigned, a fresh empty event is returned, so AddListener and
        /// RemoveListener still succeed but act on a throwaway object that never fires.
        /// </summary>
        private UnityEvent OnButtonOkClicked => m_ButtonOk?.onClick ?? new Button.ButtonClickedEvent();
        private UnityEvent OnButtonNoClicked => m_ButtonNo?.onClick ?? new Button.ButtonClickedEvent();
        private UnityEvent OnButtonNeverAskAgainClicked => m_ButtonNeverAskAgain?.onClick ?? new Button.ButtonClickedEvent();

        public event Action OnOkClicked;
        public event Action OnNoClicked;
        public event Action OnNeverAskAgainClicked;

        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(m_SfxTypeCloseID);
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(m_SfxTypeOpenID);
        }

        /// <summary>
        /// The sound IDs are assigned before PlayOpenSfx, so the opening sound and the later click
        /// sounds have an ID to play.
        /// </summary>
        public override void Display(bool instant = false)
        {
            m_SfxTypeCloseID = KeySounds.Tap_Close;
            m_SfxTypeOpenID = KeySounds.Tap_Open;
            PlayOpenSfx();

            // Each button forwards to a C# event that the controller subscribes to.
            OnButtonOkClicked.AddListener(AcceptNotification);
            OnButtonNeverAskAgainClicked.AddListener(NeverAskAgain);
            OnButtonNoClicked.AddListener(RefuseNotification);

            // A second listener per button adds the click sound; both listeners fire on the same
            // click.
            OnButtonOkClicked.AddListener(PlayOpenSfx);
            OnButtonNoClicked.AddListener(PlayCloseSfx);
            OnButtonNeverAskAgainClicked.AddListener(PlayCloseSfx);

            base.Display(instant);
        }

        /// <summary>
        /// Removes exactly the six listeners added in Display before base disposal.
        /// </summary>
        public override void Dispose(bool propagation = false)
        {
            OnButtonOkClicked.RemoveListener(AcceptNotification);
            OnButtonNeverAskAgainClicked.RemoveListener(NeverAskAgain);
            OnButtonNoClicked.RemoveListener(RefuseNotification);

            OnButtonOkClicked.RemoveListener(PlayOpenSfx);
            OnButtonNoClicked.RemoveListener(PlayCloseSfx);
            OnButtonNeverAskAgainClicked.RemoveListener(PlayCloseSfx);
            base.Dispose(propagation);
        }

        /// <summary>
        /// The null-conditional invoke lets a click pass harmlessly when no controller is
        /// subscribed.
        /// </summary>
        private void AcceptNotification()
        {
            OnOkClicked?.Invoke();
        }

        private void NeverAskAgain()
        {
            OnNeverAskAgainClicked?.Invoke();
        }

        private void RefuseNotification()
        {
            OnNoClicked?.Invoke();
        }
    }
}
