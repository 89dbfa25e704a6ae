/*
 * Shows a confirmation popup whose title and text come from translation keys. The given action
 * runs only when confirm is pressed; cancel and close just close the popup. Button listeners are
 * added when the view is ready and removed in Destroy.
 */
namespace Assets.Scripts.Game.ViewController.Popups.ConfirmationPopUp
{
  using Assets.LorriTra.Core.Scripts.Router.Controller;
  using Assets.LorriTra.Core.Scripts.Router;

  using UnityEngine.Events;

  using static Data.Sounds.KeySounds;

  public class ConfirmationPopUpController : DelayViewController<ConfirmationPopUpView>
  {
    private System.Action m_OnConfirm;

    private string m_TextKey;
    private string m_TitleKey;

    public ConfirmationPopUpController(string textKey, string titleKey, System.Action onConfirm)
    {
      this.ViewID = "ConfirmationPopUp";
      this.RouteLayerType = Route.OverHidden;

      this.m_OnConfirm = onConfirm;
      this.m_TextKey = textKey;
      this.m_TitleKey = titleKey;
    }

    public override void OnViewReady()
    {
      base.OnViewReady();

      // The null-conditional calls let a view that lacks one of these buttons still open.
      m_View.OnCancelButtonClicked?.AddListener(Cancel);
      m_View.OnCloseButtonClicked?.AddListener(Cancel);
      m_View.OnConfirmButtonClicked?.AddListener(Confirm);

      m_View.TextKey = m_TextKey;
      m_View.TitleKey = m_TitleKey;
    }

    private void Cancel()
    {
      this.Close(this, false);
    }

    private void Confirm()
    {
      // The action runs before the popup closes.
      m_OnConfirm?.Invoke();
      this.Close(this, false);
    }

    public override void Destroy()
    {
      m_View.OnCancelButtonClicked?.RemoveListener(Cancel);
      m_View.OnCloseButtonClicked?.RemoveListener(Cancel);
      m_View.OnConfirmButtonClicked?.RemoveListener(Confirm);
      base.Destroy();
    }
  }
}
