/*
 * Renders the language list: each AddLanguageOption call instantiates one button from a prefab
 * under the options parent, with a flag, a name, a click action and a selected state. Display
 * plays the open sound and hooks a close tap sound onto the close button. Dispose removes that
 * hook. The "Flag" asset dictionary is declared as a dependency so flag sprites can be looked up
 * by ID.
 */
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.Sounds;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.ViewController.Popups.Settings
{
    public class LanguageSelectionView : AnimatedInOutView
    {
        [SerializeField] private LanguageSelectionButton m_LanguageSelectionButtonPrefab;
        [SerializeField] private Button m_CloseButton;
        [SerializeField] private Transform m_LanguageOptionsParent;

        private List<LanguageSelectionButton> m_LanguageOptions = new List<LanguageSelectionButton>();

        string m_SfxTypeCloseID;
        string m_SfxTypeOpenID;

        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(m_SfxTypeCloseID);
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(m_SfxTypeOpenID);
        }

        public UnityEngine.Events.UnityEvent OnCloseButtonClicked => m_CloseButton?.onClick;

        public override void DeclareAssetDependencies(AssetDependencyClaim claim)
        {
            base.DeclareAssetDependencies(claim);

            claim.BeginDependencyGroup();
            claim.DeclareDependency(new DependencyClaim.Dictionary($"Flag"));
            claim.EndDependencyGroup();
        }

        /// <summary>
        /// Each call creates a fresh prefab instance. A null action adds no handler, which is how
        /// the already-selected language ends up with no click response.
        /// </summary>
        public LanguageSelectionButton AddLanguageOption(string languageName, string flagID, Action onOptionClicked, bool isSelected = false)
        {
            var option = Instantiate(m_LanguageSelectionButtonPrefab, m_LanguageOptionsParent);
            // The flag sprite comes from AssetBank by ID, drawing on the "Flag" dictionary
            // declared above.
            option.Flag = AssetBank.GetAsset<Sprite>(flagID, true);
            option.LanguageName = languageName;
            option.OnButtonClicked += onOptionClicked;
            option.IsSelected = isSelected;
            return option;
        }

        public override void Display(bool instant = false)
        {
            // The IDs are set before PlayOpenSfx and before the close handler is attached, because
            // both read these fields.
            m_SfxTypeCloseID = KeySounds.Tap_Close;
            m_SfxTypeOpenID = KeySounds.Tap_Open;
            PlayOpenSfx();
            OnCloseButtonClicked.AddListener(PlayCloseSfx);
            base.Display(instant);
        }

        public override void Dispose(bool propagation = false)
        {
            OnCloseButtonClicked.RemoveListener(PlayCloseSfx);
            base.Dispose(propagation);
        }
    }
}
