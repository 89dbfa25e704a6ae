/*
 * Settings popup view. It exposes its buttons as UnityEvents, and its toggles and language button
 * as Action properties the controller subscribes to. Write-only setters push values into those
 * widgets. AssignContext attaches click sounds and the dismiss animation to the buttons, and
 * Dispose removes them. Display asks the global mediator to switch the header layer off. Animation
 * states are played by names built from the class name and a state value.
 */
using System;
using Assets.LorriTra.Addons.Scripts.Services.Misc;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.ViewController;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.Game.ViewController.Popups.Settings
{
    public class SettingsPopUpView : AnimatedInOutView
    {
        /// <summary>
        /// Used in the animator state name, so Displayed plays "SettingsPopUpView@Displayed" and
        /// Dismiss plays "SettingsPopUpView@Dismiss".
        /// </summary>
        public enum SettingsPopupState { Displayed, Dismiss };

        [SerializeField]
        private CustomToggle m_MusicToggle;

        [SerializeField]
        private CustomToggle m_SfxToggle;

        [SerializeField]
        private CustomToggle m_NotificationsToggle;

        [SerializeField]
        private Button m_ToPrivacyButton;

        [SerializeField]
        private Button m_ToTermsOfServiceButton;

        [SerializeField]
        private Button m_ToHelpButton;

        [SerializeField]
        private Button m_CloseSettingsButton;

        [SerializeField]
        private Button m_ResetGameButton;

        [SerializeField]
        private LanguageSelectionButton m_LanguageSelectionButton;

        [SerializeField]
        private TextMeshProUGUI m_AppVersionText;

        [SerializeField]
        private TextMeshProUGUI m_RestartClubTitle;

        /// <summary>
        /// Public so the controller can copy the club logo and colors into it directly.
        /// </summary>
        public UIRenderedContainer m_ClubLogo;

        /// <summary>
        /// These yield null when the button field is unassigned, so every button must be set in the
        /// prefab before listeners are added.
        /// </summary>
        public UnityEvent OnCloseSettingsClicked => m_CloseSettingsButton?.onClick;
        public UnityEvent OnPrivacyButtonClicked => m_ToPrivacyButton?.onClick;
        public UnityEvent OnTermsOfServiceButtonClicked => m_ToTermsOfServiceButton?.onClick;
        public UnityEvent OnResetGameButtonClicked => m_ResetGameButton?.onClick;
        public UnityEvent OnHelpButtonClicked => m_ToHelpButton?.onClick;

        /// <summary>
        /// Assigning replaces the button's delegate, so += from the controller works as read,
        /// combine and write back. The setter silently ignores a missing button.
        /// </summary>
        public Action OnLanguageSelectionButtonClicked
        {
            get => m_LanguageSelectionButton?.OnButtonClicked;
            set
            {
                if (m_LanguageSelectionButton)
                {
                    m_LanguageSelectionButton.OnButtonClicked = value;
                }
            }
        }

        /// <summary>
        /// Write-only: the value is used just to recolor the logo container.
        /// </summary>
        public ClubAppearance ClubAppearance
        {
            set 
            {
                m_ClubLogo.ApplyColor(value.ClubColors);
            }
        }

        public string CurrentLanguageName
        {
            set
            {
                if (m_LanguageSelectionButton)
                {
                    m_LanguageSelectionButton.LanguageName = value;
                }
            }
        }

        /// <summary>
        /// The value is a sprite ID resolved through AssetBank when assigned.
        /// </summary>
        public string CurrentLanguageFlagID
        {
            set
            {
                if (m_LanguageSelectionButton)
                {
                    m_LanguageSelectionButton.Flag = AssetBank.GetAsset<Sprite>(value, true);
                }
            }
        }

        /// <summary>
        /// The getter tolerates a missing toggle but the setter does not, so += needs the toggle to
        /// be assigned.
        /// </summary>
        public Action<bool> OnMusicToggle
        {
            get => m_MusicToggle?.OnValueChanged;
            set => m_MusicToggle.OnValueChanged = value;
        }

        public Action<bool> OnSFXToggle
        {
            get => m_SfxToggle?.OnValueChanged;
            set => m_SfxToggle.OnValueChanged = value;
        }

        public Action<bool> OnNotificationsToggle
        {
            get => m_NotificationsToggle?.OnValueChanged;
            set => m_NotificationsToggle.OnValueChanged = value;
        }

        public bool IsMusicOn
        {
            set
            {
                if (m_MusicToggle)
                {
                    m_MusicToggle.IsOn = value;
                }
            }
        }

        public bool IsSFXOn
        {
            set
            {
                if (m_SfxToggle)
                {
                    m_SfxToggle.IsOn = value;
                }
            }
        }

        public bool IsNotificationsOn
        {
            set
            {
                if (m_NotificationsToggle)
                {
                    m_NotificationsToggle.IsOn = value;
                }
            }
        }

        /// <summary>
        /// Writes straight to the text fields, so both must be assigned before these are set.
        /// </summary>
        public string AppVersion { set => m_AppVersionText.text = value;}

        public string RestartClubTitle { set => m_RestartClubTitle.text = value;}

        /// <summary>
        /// Nothing plays when there is no view animator.
        /// </summary>
        public void SetSettingsPopupState(SettingsPopupState state) => m_ViewAnimator?.Play($"{nameof(SettingsPopUpView)}@{state.ToString()}");
        /// <summary>
        /// Wired to the close button in AssignContext, so a close click plays the Dismiss animation
        /// as well as reaching the controller's close handler.
        /// </summary>
        public void DismissPopup() => SetSettingsPopupState(SettingsPopupState.Dismiss);
        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Close);
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(KeySounds.Tap_Open);
        }

        /// <summary>
        /// After the base claims, opens one group holding the "Flag" dictionary dependency; Begin
        /// and End must stay paired.
        /// </summary>
        public override void DeclareAssetDependencies(AssetDependencyClaim claim)
        {
            base.DeclareAssetDependencies(claim);
            claim.BeginDependencyGroup(null, true);

            claim.DeclareDependency(new DependencyClaim.Dictionary("Flag"));

            claim.EndDependencyGroup();
        }

        /// <summary>
        /// Listeners are attached before base context assignment, once per assignment, and Dispose
        /// removes the same six.
        /// </summary>
        public override void AssignContext(AssetManager assetManagment, GlobalMediatorView globalMediator)
        {
            OnCloseSettingsClicked.AddListener(PlayCloseSfx);
            OnCloseSettingsClicked.AddListener(DismissPopup);
            OnPrivacyButtonClicked.AddListener(PlayOpenSfx);
            OnResetGameButtonClicked.AddListener(PlayOpenSfx);
            OnTermsOfServiceButtonClicked.AddListener(PlayOpenSfx);
            OnHelpButtonClicked.AddListener(PlayOpenSfx);

            base.AssignContext(assetManagment, globalMediator);
        }

        /// <summary>
        /// The explicit cast throws if the mediator is of another type; the null-conditionals skip
        /// the call when the mediator or its action is null, and false is passed to the header
        /// layer switch.
        /// </summary>
        public override void Display(bool instant = false)
        {
            ((GlobalGFCMediatorView)GlobalMediator)?.OnHeaderLayerSwitch?.Invoke(false);
            base.Display(instant);
        }

        public override void Dispose(bool propagation = false)
        {
            OnCloseSettingsClicked.RemoveListener(PlayCloseSfx);
            OnCloseSettingsClicked.RemoveListener(DismissPopup);

            OnResetGameButtonClicked.RemoveListener(PlayOpenSfx);
            OnPrivacyButtonClicked.RemoveListener(PlayOpenSfx);
            OnTermsOfServiceButtonClicked.RemoveListener(PlayOpenSfx);
            OnHelpButtonClicked.RemoveListener(PlayOpenSfx);

            base.Dispose(propagation);
        }
    }
}
