/*
 * Renders the language-switch confirmation popup: a translated message, the old and new flags and
 * the old and new language names. Its write-only properties are filled by the controller. Each
 * setter skips silently when its serialized component is not assigned. Display picks the sound
 * IDs, plays the open sound and hooks tap sounds onto the close and cancel buttons. Dispose
 * unhooks those tap sounds.
 */
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Data.Sounds;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ExtensionsMethods = Assets.LorriTra.Core.Scripts.Utils.ExtensionsMethods;

namespace Assets.Scripts.Game.ViewController.Popups.Settings
{
    public class LanguageSelectionConfirmationPopUpView : AnimatedInOutView
    {
        [SerializeField] private TextMeshProUGUI m_Text;
        [SerializeField] private Button m_ConfirmButton;
        [SerializeField] private Button m_CancelButton;
        [SerializeField] private Button m_CloseButton;
        [SerializeField] private Image m_OldLanguageFlag;
        [SerializeField] private TextMeshProUGUI m_OldLanguageName;
        [SerializeField] private Image m_NewLanguageFlag;
        [SerializeField] private TextMeshProUGUI m_NewLanguageName;

        string m_SfxTypeCloseID;
        string m_SfxTypeBackID;
        string m_SfxTypeOpenID;

        /// <summary>
        /// Each event yields null when its button is not assigned, which is why the controller
        /// subscribes with null-conditional calls.
        /// </summary>
        public UnityEngine.Events.UnityEvent OnConfirmButtonClicked => m_ConfirmButton?.onClick;
        public UnityEngine.Events.UnityEvent OnCancelButtonClicked => m_CancelButton?.onClick;
        public UnityEngine.Events.UnityEvent OnCloseButtonClicked => m_CloseButton?.onClick;



        public string TextKey
        {
            set
            {
                if (m_Text)
                {
                    // The incoming value is a localization key, not display text. It is translated
                    // before being shown.
                    m_Text.text = value.Translate();
                }
            }
        }

        public string OldFlagID
        {
            set
            {
                if (m_OldLanguageFlag)
                {
                    // Flag sprites are fetched from AssetBank by ID. The "Flag" dictionary
                    // declared as a dependency below is what this lookup draws on.
                    m_OldLanguageFlag.sprite = AssetBank.GetAsset<Sprite>(value, true);
                }
            }
        }

        public string OldLanguageName
        {
            set
            {
                if (m_OldLanguageName)
                {
                    m_OldLanguageName.text = value;
                }
            }
        }

        public string NewFlagID
        {
            set
            {
                if (m_NewLanguageFlag)
                {
                    m_NewLanguageFlag.sprite = AssetBank.GetAsset<Sprite>(value, true);
                }
            }
        }

        public string NewLanguageName
        {
            set
            {
                if (m_NewLanguageName)
                {
                    m_NewLanguageName.text = value;
                }
            }
        }

        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(m_SfxTypeCloseID);
        }

        private void PlayReturnSfx()
        {
            Sounds.PlaySfx(m_SfxTypeBackID);
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(m_SfxTypeOpenID);
        }

        public override void DeclareAssetDependencies(AssetDependencyClaim claim)
        {
            base.DeclareAssetDependencies(claim);

            claim.BeginDependencyGroup();
            claim.DeclareDependency(new DependencyClaim.Dictionary($"Flag"));
            claim.EndDependencyGroup();
        }

        public override void Display(bool instant = false)
        {
            // The IDs must be assigned here, before PlayOpenSfx runs and before the close and
            // cancel sound handlers can fire.
            m_SfxTypeCloseID = KeySounds.Tap_Close;
            m_SfxTypeBackID = KeySounds.Tap_Back;
            m_SfxTypeOpenID = KeySounds.Tap_Open;
            PlayOpenSfx();
            // Close plays the close tap and cancel plays the back tap. The confirm button gets no
            // sound from the view.
            OnCloseButtonClicked.AddListener(PlayCloseSfx);
            OnCancelButtonClicked.AddListener(PlayReturnSfx);
            base.Display(instant);
        }

        public override void Dispose(bool propagation = false)
        {
            // This mirrors the two subscriptions made in Display, so repeated display and dispose
            // cycles do not stack handlers.
            OnCloseButtonClicked.RemoveListener(PlayCloseSfx);
            OnCancelButtonClicked.RemoveListener(PlayReturnSfx);
            base.Dispose(propagation);
        }
    }
}
