/*
 * Confirmation popup view: exposes the click events of its three buttons, sets title and body from
 * translation keys, and plays tap sounds on clicks. Sound listeners are added in Display and
 * removed in Dispose, so each display adds one set of them.
 */
namespace Assets.Scripts.Game.ViewController.Popups.ConfirmationPopUp
{
  using Assets.LorriTra.Core.Scripts.Router.View;
  using Assets.LorriTra.Core.Scripts.Utils;

  using TMPro;

  using UnityEngine;
  using UnityEngine.Events;
  using UnityEngine.UI;

  using static Data.Sounds.KeySounds;

  public class ConfirmationPopUpView : AnimatedInOutView
  {
    [SerializeField]
    private TextMeshProUGUI m_Text = null;
    [SerializeField]
    private TextMeshProUGUI m_Title = null;

    [SerializeField]
    private Button m_ConfirmButton = null;
    /// <summary>
    /// Null when the button is not assigned; the controller handles this with ?. on each use.
    /// </summary>
    public UnityEvent OnConfirmButtonClicked => m_ConfirmButton?.onClick;

    [SerializeField]
    private Button m_CancelButton = null;
    public UnityEvent OnCancelButtonClicked => m_CancelButton?.onClick;


    [SerializeField]
    private Button m_CloseButton = null;
    public UnityEvent OnCloseButtonClicked => m_CloseButton?.onClick;

    private void PlayCloseSfx()
    {
      this.Sounds.PlaySfx(Tap_Close);
    }

    private void PlayOpenSfx()
    {
      this.Sounds.PlaySfx(Tap_Open);
    }

    public string TextKey
    {
      set
      {
        if (m_Text)
        {
          // The value is a translation key, not the text shown.
          m_Text.text = value.Translate();
        }
      }
    }

    public string TitleKey
    {
      set
      {
        if (m_Title)
        {
          m_Title.text = value.Translate();
        }
      }
    }

    public override void Display(bool instant = false)
    {
      // Close and cancel play the close sound, while confirm plays the open sound.
      this.OnCloseButtonClicked.AddListener(this.PlayCloseSfx);
      this.OnCancelButtonClicked.AddListener(this.PlayCloseSfx);
      this.OnConfirmButtonClicked.AddListener(this.PlayOpenSfx);
      base.Display(instant);
    }

    public override void Dispose(bool propagation = false)
    {
      this.OnCloseButtonClicked.RemoveListener(this.PlayCloseSfx);
      this.OnCancelButtonClicked.RemoveListener(this.PlayCloseSfx);
      this.OnConfirmButtonClicked.RemoveListener(this.PlayOpenSfx);
      base.Dispose(propagation);
    }
  }
}
