/*
 * Consent popup view. It sets an image from the asset bank, a title, a body, two link labels, and
 * agree and disagree labels, and it exposes the click events of its four buttons. Display stores
 * the open and close sound IDs, plays the open sound at once and hooks sounds to button clicks;
 * Dispose unhooks them. PlayAnimationState drives the animator from the controller's popup state.
 */
namespace Assets.Scripts.Game.ViewController.Popups.GDPR
{
  using Assets.LorriTra.Core.Scripts.Router.View;

  using TMPro;

  using UnityEngine;
  using UnityEngine.Events;
  using UnityEngine.UI;

  public class GDPRView : AnimatedInOutView
  {
    [SerializeField]
    private Image m_SpriteGDPR = null;

    public string ImageID
    {
      set
      {
        if (m_SpriteGDPR)
        {
          // The value is an asset bank key for the sprite.
          m_SpriteGDPR.sprite = AssetBank.GetAsset<Sprite>(value, true);
        }
      }
    }

    [SerializeField]
    private TextMeshProUGUI m_GDPRTitle = null;

    public string GDPRTitle
    {
      set
      {
        if (m_GDPRTitle)
        {
          // Unlike the confirmation popup, these setters show the text exactly as given, with no
          // translation.
          m_GDPRTitle.text = value;
        }
      }
    }

    [SerializeField]
    private TextMeshProUGUI m_GDPRMainText = null;

    public string GDPRMainText
    {
      set
      {
        if (m_GDPRMainText)
        {
          m_GDPRMainText.text = value;
        }
      }
    }

    [SerializeField]
    private Button m_URLButton = null;

    /// <summary>
    /// An unassigned button yields a fresh event, so listeners added to it are never triggered by
    /// any button. The same holds for the other three buttons.
    /// </summary>
    public UnityEvent OnURLClicked => this.m_URLButton?.onClick ?? new UnityEvent();

    [SerializeField]
    private TextMeshProUGUI m_GDPRURLText = null;

    public string GDPRURLText
    {
      set
      {
        if (this.m_GDPRURLText)
        {
          this.m_GDPRURLText.text = value;
        }
      }
    }

    [SerializeField]
    private Button m_URL2Button = null;

    public UnityEvent OnURL2Clicked => this.m_URL2Button?.onClick ?? new UnityEvent();

    [SerializeField]
    private TextMeshProUGUI m_GDPRURL2Text = null;

    public string GDPRURL2Text
    {
      set
      {
        if (this.m_GDPRURL2Text)
        {
          this.m_GDPRURL2Text.text = value;
        }
      }
    }

    [SerializeField]
    private Button m_DisagreeButton = null;

    public UnityEvent OnDisagreeClicked => this.m_DisagreeButton?.onClick ?? new UnityEvent();

    [SerializeField]
    private TextMeshProUGUI m_DisagreeButtonText = null;

    public string DisagreeButtonText
    {
      set
      {
        if (this.m_DisagreeButtonText)
        {
          this.m_DisagreeButtonText.text = value;
        }
      }
    }

    [SerializeField]
    private Button m_AgreeButton = null;

    public UnityEvent OnAgreeClicked => this.m_AgreeButton?.onClick ?? new UnityEvent();

    [SerializeField]
    private TextMeshProUGUI m_AgreeButtonText = null;

    public string AgreeButtonText
    {
      set
      {
        if (this.m_AgreeButtonText)
        {
          this.m_AgreeButtonText.text = value;
        }
      }
    }

    /// <summary>
    /// Set in Display, before any click can play them.
    /// </summary>
    private string m_SfxTypeCloseID;
    private string m_SfxTypeOpenID;

    private void PlayCloseSfx()
    {
      this.Sounds.PlaySfx(this.m_SfxTypeCloseID);
    }

    private void PlayOpenSfx()
    {
      this.Sounds?.PlaySfx(this.m_SfxTypeOpenID);
    }

    public override void Display(bool instant = false)
    {
      this.m_SfxTypeCloseID = Data.Sounds.KeySounds.Tap_Close;
      this.m_SfxTypeOpenID = Data.Sounds.KeySounds.Tap_Open;
      // The open sound plays as the popup appears, as well as on clicks.
      this.PlayOpenSfx();

      // Only disagree plays the close sound; agree and both links play the open sound.
      this.OnDisagreeClicked.AddListener(this.PlayCloseSfx);

      this.OnAgreeClicked.AddListener(this.PlayOpenSfx);


      this.OnURLClicked.AddListener(this.PlayOpenSfx);

      this.OnURL2Clicked.AddListener(this.PlayOpenSfx);

      base.Display(instant);
    }

    public override void Dispose(bool propagation = false)
    {
      this.OnDisagreeClicked.RemoveListener(this.PlayCloseSfx);

      this.OnAgreeClicked.RemoveListener(this.PlayOpenSfx);


      this.OnURLClicked.RemoveListener(this.PlayOpenSfx);

      this.OnURL2Clicked.RemoveListener(this.PlayOpenSfx);
      base.Dispose(propagation);
    }

    public void PlayAnimationState(GDPRController.PopupState statePopup)
    {
      // The animator state is named by the enum's number, so a state with value 2 plays the state
      // named "2".
      this.m_ViewAnimator?.Play(((int)statePopup).ToString());
    }

    public void DesactivateButtonURL2()
    {
      // Hides the second link button entirely.
      this.m_URL2Button.gameObject.SetActive(false);
    }
  }
}
