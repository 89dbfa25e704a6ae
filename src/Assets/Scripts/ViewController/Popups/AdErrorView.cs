/*
 * Popup view for an ad error, exposing its error text and three buttons. Display adds a tap sound
 * to every button before showing, and Dispose removes it.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.Scripts.Game.Data.Sounds;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Popups
{
	public class AdErrorView : AnimatedInOutView
	{
		/// <summary>
		/// Reads and writes the TextMeshPro text directly, so it needs m_ErrorText assigned.
		/// </summary>
		public string m_ErrorString
		{
			get { return m_ErrorText.text; }
			set { m_ErrorText.text = value; }
		}

		[SerializeField] TextMeshProUGUI m_ErrorText;

		[SerializeField] Button m_CloseButton;
		[SerializeField] Button m_RetryAgainButton;
		[SerializeField] Button m_ContactUsButton;

		public event Action ClosePopup;

		/// <summary>
		/// With no button assigned, each access returns a new empty event. Listeners added to it
		/// never fire, and removing them does nothing.
		/// </summary>
		public UnityEngine.Events.UnityEvent OnCloseClicked => m_CloseButton?.onClick ?? new Button.ButtonClickedEvent();
		public UnityEngine.Events.UnityEvent OnRetryAgainClicked => m_RetryAgainButton?.onClick ?? new Button.ButtonClickedEvent();
		public UnityEngine.Events.UnityEvent OnContactUsClicked => m_ContactUsButton?.onClick ?? new Button.ButtonClickedEvent();

		public void PlayOpenSfx() { Sounds.PlaySfx(KeySounds.Tap_Open); }
        public override void Display(bool instant = false)
        {
            // These are added here and removed in Dispose, so repeated Display calls should be
            // paired with Dispose to avoid duplicate sounds.
            OnCloseClicked.AddListener(PlayOpenSfx);
            OnRetryAgainClicked.AddListener(PlayOpenSfx);
            OnContactUsClicked.AddListener(PlayOpenSfx);
            base.Display(instant);
        }

        public override void Dispose(bool propagation = false)
        {
            OnCloseClicked.RemoveListener(PlayOpenSfx);
            OnRetryAgainClicked.RemoveListener(PlayOpenSfx);
            OnContactUsClicked.RemoveListener(PlayOpenSfx);
            base.Dispose(propagation);
        }
    }
}
