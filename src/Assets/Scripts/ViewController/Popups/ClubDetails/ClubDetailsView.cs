/*
 * A popup for editing a club's name parts, logo, jersey and colors, which decides which save
 * button to show by comparing the current picks with values captured when it opened. Display plays
 * an open sound and then waits one frame. After that frame it fills the two name pickers and two
 * asset scrollers from m_Appearance, records the opening values and subscribes CheckModification
 * to their index changes. CheckModification also runs from the name-switch button. It reads
 * m_ClubDetailsUpdatesDone, m_UpdateCost and m_CurrentUserSC, which nothing here sets, so they
 * need values before the first check. Clicking save sets the animator's saving bool, and
 * OnAnimationEnd relays to OnSavingAnimationEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Components;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Game.ViewController.Tooltip;
using Assets.Scripts.ViewController.Popups.ClubDetails.sub;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Popups.ClubDetails
{
    /// <summary>
    ///     View name: ClubDetails View
    /// </summary>
    public class ClubDetailsView : AnimatedInOutView
    {
        #region # # # # # MEMBERS # # # # #

        [SerializeField] private TooltipLauncher m_TooltipLauncher;

        /// <summary>
        /// Forwards to the launcher's delegate, so += on this property goes through get then set
        /// and adds to the launcher's existing handlers.
        /// </summary>
        public Action<MainTooltipAppearance> OnTooltipPreLaunched
        {
            get => m_TooltipLauncher.OnTooltipPreOpened;
            set => m_TooltipLauncher.OnTooltipPreOpened = value;
        }

        public ClubNameSubView m_ClubTypeModifier;
        public ClubNameSubView m_ClubCityModifier;
        public ClubSnapScrollSubView m_ClubLogoScrollView;
        public ClubSnapScrollSubView m_ClubJerseyScrollView;
        /// <summary>
        /// Animator bool parameter: Display sets it false and a save click sets it true.
        /// </summary>
        private string m_IsSavingBoolAnimator = "IsSaving";
        [HideInInspector] public ClubAppearance m_Appearance;
        public event Action OnSavingAnimationEnd;
        [SerializeField] private Button m_SwitchClubNamesButton;
        [SerializeField] private Button m_GeneralClubColorButton;

        /// <summary>
        /// With no button assigned, each access returns a new event that no button raises, so
        /// listeners added to it never run.
        /// </summary>
        public UnityEvent OnGeneralClubColorClicked =>
            m_GeneralClubColorButton?.onClick ?? new Button.ButtonClickedEvent();

        public List<ColorSelectionButton> m_ColorSelectionButtons = new List<ColorSelectionButton>();
        [SerializeField] private Button m_SaveBtn;

        public UnityEvent OnSaveClicked => m_SaveBtn?.onClick ?? new Button.ButtonClickedEvent();

        [SerializeField] private TextMeshProUGUI m_UpdateCostText;
        [SerializeField] private TextMeshProUGUI m_UpdatedTimesText;

        /// <summary>
        /// Number of earlier updates; at 0 every check shows the normal save button whether or not
        /// anything changed.
        /// </summary>
        [HideInInspector] public int m_ClubDetailsUpdatesDone = 0;

        [HideInInspector] public double m_UpdateCost;

        [HideInInspector] public string m_UpdateCostString;


        [SerializeField] private Button m_SaveBtnNotEnougthMoney;

        [SerializeField] private TextMeshProUGUI m_UpdateCostNotEnoughMoneyText;

        [HideInInspector] public double m_CurrentUserSC;
        [SerializeField] private Button m_CancelBtn;

        public UnityEvent OnCancelClicked => m_CancelBtn?.onClick ?? new Button.ButtonClickedEvent();

        /// <summary>
        /// Set through ColorChanged from outside; CheckModification counts a color change as a
        /// modification.
        /// </summary>
        private bool m_ColorChanged;
        private int m_OpeningValueIndexLogo;
        private int m_OpeningValueIndexJersey;
        private string m_OpeningValueTypeName;

        private string m_OpeningValueCityName;

        public bool ColorChanged
        {
            get => m_ColorChanged;
            set => m_ColorChanged = value;
        }

        private string m_SfxTypeCloseID;
        private string m_SfxTypeOpenID;

        /// <summary>
        /// Stores the raw names crossed over when m_IsNameReverse is set, so each field matches the
        /// picker that shows it. IndexOf gives -1 when a key is not in the scroller's list.
        /// </summary>
        private void SetValuesAtOpening()
        {
            m_OpeningValueIndexLogo = m_ClubLogoScrollView.AssetsIds.IndexOf(m_Appearance.m_LogoKey);
            m_OpeningValueIndexJersey = m_ClubJerseyScrollView.AssetsIds.IndexOf(m_Appearance.m_JerseyKey);
            m_OpeningValueCityName = m_Appearance.m_IsNameReverse ? m_Appearance.m_TypeName : m_Appearance.m_CityName;
            m_OpeningValueTypeName = m_Appearance.m_IsNameReverse ? m_Appearance.m_CityName : m_Appearance.m_TypeName;
        }

        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(m_SfxTypeCloseID);
        }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(m_SfxTypeOpenID);
        }

        public bool m_IsNameInverted;

        #endregion

        #region # # # UNITY METHODS # # #

        /// <summary>
        ///   Claim you dependencies so it will load before view activation
        /// </summary>
        public override void DeclareAssetDependencies(AssetDependencyClaim claim)
        {
            base.DeclareAssetDependencies(claim);
            claim.BeginDependencyGroup();
            claim.DeclareDependency(new DependencyClaim.Dictionary("Club_Logo"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Club_Jersey"));
            claim.EndDependencyGroup();
        }

        protected override void Awake()
        {
            base.Awake();

            //Add Listeners
            m_SwitchClubNamesButton?.onClick.AddListener(SwitchNames);
            // UnityEvent listeners fire in the order added, so this check runs after SwitchNames
            // has swapped the lists. SwitchNames restores the indices only one frame later.
            m_SwitchClubNamesButton?.onClick.AddListener(CheckModification);
            OnSaveClicked.AddListener(PlaySaveAnim);
        }

        public override void Display(bool instant = false)
        {
            (GlobalMediator as GlobalGFCMediatorView)?.OnHeaderLayerSwitch?.Invoke(false);
            m_SfxTypeCloseID = KeySounds.Tap_Close;
            m_SfxTypeOpenID = KeySounds.Tap_Open;
            PlayOpenSfx();
            base.Display(instant);
            // Clears the saving state so a reopened view does not start in it.
            m_ViewAnimator?.SetBool(m_IsSavingBoolAnimator, false);
            // Seeding and subscriptions run one frame after base.Display, through Delay.
            StartCoroutine(Delay(() =>
            {
                // When inverted, the type picker holds the city name and the city picker the type
                // name. Lookups use translated text, and a missing name gives -1.
                m_ClubTypeModifier.SelectedIndex = m_IsNameInverted
                    ? m_ClubTypeModifier.NameOptions.IndexOf(m_Appearance.m_CityName.Translate())
                    : m_ClubTypeModifier.NameOptions.IndexOf(m_Appearance.m_TypeName.Translate());
                m_ClubCityModifier.SelectedIndex = m_IsNameInverted
                    ? m_ClubCityModifier.NameOptions.IndexOf(m_Appearance.m_TypeName.Translate())
                    : m_ClubCityModifier.NameOptions.IndexOf(m_Appearance.m_CityName.Translate());
                m_ClubLogoScrollView.SelectedIndex = m_ClubLogoScrollView.AssetsIds.IndexOf(m_Appearance.m_LogoKey);
                m_ClubJerseyScrollView.SelectedIndex = m_ClubJerseyScrollView.AssetsIds.IndexOf(m_Appearance.m_JerseyKey);
                SetValuesAtOpening();
                // Subscribed after the SelectedIndex assignments above, so those assignments reach
                // no CheckModification listener added in this call.
                m_ClubJerseyScrollView.SnapScrollRect.OnIndexChange.AddListener(CheckModification);
                m_ClubLogoScrollView.SnapScrollRect.OnIndexChange.AddListener(CheckModification);
                m_ClubTypeModifier.SnapScroll.OnIndexChange.AddListener(CheckModification);
                m_ClubCityModifier.SnapScroll.OnIndexChange.AddListener(CheckModification);
                // First check after the opening snapshot exists, so the save buttons match the
                // current state at once.
                CheckModification();
            }));
            // A save click also plays the open sound.
            OnSaveClicked.AddListener(PlayOpenSfx);
            m_CancelBtn?.onClick.AddListener(PlayCloseSfx);
        }

        /// <summary>
        /// Yielding null makes the coroutine resume on the next frame, and the action runs then. A
        /// null action is skipped.
        /// </summary>
        private IEnumerator Delay(Action toDo)
        {
            yield return null;
            toDo?.Invoke();
        }

        public void PlaySaveAnim()
        {
            m_ViewAnimator?.SetBool(m_IsSavingBoolAnimator, true);
        }

        /// <summary>
        /// Public hook that only relays to OnSavingAnimationEnd subscribers.
        /// </summary>
        public void OnAnimationEnd()
        {
            OnSavingAnimationEnd?.Invoke();
        }

        /// <summary>
        /// Chooses the save button. With updates done &gt; 0, any name, color, logo or jersey
        /// difference from the opening values shows the normal save path; no difference shows the
        /// alternate button with the cost. Example: 2 updates with only the logo moved from index 3
        /// to 4 counts as a change. A negative count matches neither branch and leaves the buttons
        /// untouched.
        /// </summary>
        public void CheckModification()
        {
            bool isWarningVisible = false;


            if (m_ClubDetailsUpdatesDone == 0)
            {
                SetSaveButtonWithModificationDone();

                return;
            }

            if (m_ClubDetailsUpdatesDone > 0 && !isWarningVisible)
            {
                // Compares the option strings currently selected with the stored opening names.
                bool isNamesChanged = m_OpeningValueTypeName != m_ClubTypeModifier.SelectedValue
                    || m_OpeningValueCityName != m_ClubCityModifier.SelectedValue;

                bool isAppearanceChanged = m_ClubLogoScrollView.SelectedIndex != m_OpeningValueIndexLogo
                    || m_ClubJerseyScrollView.SelectedIndex != m_OpeningValueIndexJersey;

                if (isNamesChanged || m_ColorChanged || isAppearanceChanged)
                {
                    SetSaveButtonWithModificationDone();

                    return;
                }

                SetSaveButtonWithoutModificationDone();
            }
        }

        /// <summary>
        /// With nothing changed, hides the normal save button and shows the alternate one, labelled
        /// with the cost or the translated free text when the cost is 0.
        /// </summary>
        private void SetSaveButtonWithoutModificationDone()
        {
            if (m_UpdateCost == 0)
            {
                m_UpdateCostNotEnoughMoneyText.text = "ClubDetail_Free".Translate();
            }
            else
            {
                m_UpdateCostNotEnoughMoneyText.text = m_UpdateCostString;
            }

            m_SaveBtn.gameObject.SetActive(false);
            m_SaveBtnNotEnougthMoney.gameObject.SetActive(true);
        }

        /// <summary>
        /// Example: cost 500 and balance 300 gives 500 &gt; 300, so the alternate button shows the
        /// cost string and save is hidden. With cost 0 and a non-negative balance, save stays
        /// visible with the free text.
        /// </summary>
        private void SetSaveButtonWithModificationDone()
        {
            if (m_ClubDetailsUpdatesDone > 1)
            {
                m_UpdatedTimesText.text =
                    "ClubDetail_Updated".Translate() + " " + m_ClubDetailsUpdatesDone + " " + "ClubDetail_Times".Translate();
            }
            else
            {
                m_UpdatedTimesText.text =
                    "ClubDetail_Updated".Translate() + " " + m_ClubDetailsUpdatesDone + " " + "ClubDetail_Times".Translate();
            }

            if (m_UpdateCost == 0)
            {
                m_UpdateCostText.text = "ClubDetail_Free".Translate();
                // Replaces the updated-times text set just above whenever the update costs
                // nothing.
                m_UpdatedTimesText.text = "ClubDetail_CashRequire".Translate();
            }
            else if (m_UpdateCost > m_CurrentUserSC)
            {
                m_UpdateCostNotEnoughMoneyText.text = m_UpdateCostString;
            }
            else
            {
                m_UpdateCostText.text = m_UpdateCostString;
            }

            // Exactly one of the two buttons is active, decided by the same cost-versus-balance
            // test.
            m_SaveBtn.gameObject.SetActive(!(m_UpdateCost > m_CurrentUserSC));

            m_SaveBtnNotEnougthMoney.gameObject.SetActive((m_UpdateCost > m_CurrentUserSC));
        }

        /// <summary>
        /// colors[i] tints button i and channel i of every logo and jersey image.
        /// m_ColorSelectionButtons needs at least colors.Length entries, or indexing throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void ApplyColors(Color[] colors)
        {
            for (var i = 0; i < colors.Length; i++)
            {
                //Save btn visual feedback of the color
                m_ColorSelectionButtons[i].ButtonColor = colors[i];
                //applying 
                foreach (var fLogoImg in m_ClubLogoScrollView.m_Imgs)
                {
                    fLogoImg.ApplyColor(colors[i], i);
                }

                foreach (var fJerseyImg in m_ClubJerseyScrollView.m_Imgs)
                {
                    fJerseyImg.ApplyColor(colors[i], i);
                }
            }
        }

        /// <summary>
        /// Toggles the reverse flag and swaps the two pickers' option lists. Each NameOptions
        /// setter rebuilds its dropdown and snaps to 0, so the saved indices are applied crosswise
        /// a frame later. If both pickers sort, re-sorting an already sorted list leaves its order
        /// unchanged, so the saved indices still point at the same names.
        /// </summary>
        public void SwitchNames()
        {
            m_Appearance.m_IsNameReverse = !m_Appearance.m_IsNameReverse;
            var tempCity = m_ClubCityModifier.SelectedIndex;
            var tempType = m_ClubTypeModifier.SelectedIndex;
            // Holds the type picker's list before that picker is given the city list.
            var tempCityList = m_ClubTypeModifier.NameOptions;
            m_ClubTypeModifier.NameOptions = m_ClubCityModifier.NameOptions;
            m_ClubCityModifier.NameOptions = tempCityList;
            StartCoroutine(Delay(() =>
            {
                m_ClubTypeModifier.SelectedIndex = tempCity;
                m_ClubCityModifier.SelectedIndex = tempType;
            }));
        }

        /// <summary>
        ///   Unity Event:
        ///     Add all the entity used to reset state to default!
        /// </summary>
        public override void Dispose(bool propagation = false)
        {
            //Events Removal
            OnSaveClicked.RemoveListener(PlaySaveAnim);
            // Unhooks several listeners added by Awake and Display, then lets the base view reset.
            m_SwitchClubNamesButton?.onClick.RemoveListener(SwitchNames);
            m_CancelBtn?.onClick.RemoveListener(PlayCloseSfx);
            OnSaveClicked.RemoveListener(PlayOpenSfx);
            m_ClubJerseyScrollView.SnapScrollRect.OnIndexChange.RemoveListener(CheckModification);
            m_SwitchClubNamesButton?.onClick.RemoveListener(CheckModification);
            base.Dispose(propagation);
        }

        #endregion
    }
}
