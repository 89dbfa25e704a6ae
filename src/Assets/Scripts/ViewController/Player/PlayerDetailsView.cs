/*
 * Displays the player details popup and exposes its widgets to PlayerDetailsController through
 * properties that forward to sub views, an animator or text. It holds the upgrade-count toggle
 * group, whose toggles match m_UpgradeCountValues by index. It queues level-up bonus pop-ups so
 * each one waits for the previous one. It also rebuilds the new-star animation prefabs in two
 * containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Game.ViewController.Home.sub;
using Assets.Scripts.Game.ViewController.Player.Card;
using Assets.Scripts.Game.ViewController.Tooltip;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Player
{
    public class PlayerDetailsView : AnimatedInOutView
    {
        /// <summary>
        /// Bool parameter on m_GlobalAnimator that shows or hides the replace option; the attribute
        /// on that field declares it as required.
        /// </summary>
        const string ReplaceableAnimBoolTag = "IsReplaceable";

        [SerializeField] TooltipLauncher m_TooltipLauncher;
        [AnimatorNecessities(ReplaceableAnimBoolTag, AnimatorControllerParameterType.Bool)] public Animator m_GlobalAnimator;
        [SerializeField] PlayerStatsSubView m_PlayerStats;
        public Assets.LorriTra.Addons.Scripts.ViewControllers.ListDisplayer.ListView SkillList;
        [SerializeField] TextMeshProUGUI m_IncomeRate;
        public Transform m_NewStarPrefabContainer;
        public Transform m_NewStarStepPrefabContainer;
        [SerializeField] FtueHelpersSubView m_FTUEHelper;
        [SerializeField] PlayerAppearanceView m_PlayerAppearance;
        bool m_IsGoalkeeper = false;

        [SerializeField] DetailedXPProgression m_XpProgression;

        public Action<int> OnUpgradeCountChange;
        int m_UpgradeCount = 1;
        /// <summary>
        /// Toggle i in the group selects value i; toggles beyond this list's length are left
        /// untouched.
        /// </summary>
        public List<int> m_UpgradeCountValues = new List<int> { 1, 10, 50, 0 };
        /// <summary>
        /// Bool parameter set on each toggle's own Animator to play its on or off state.
        /// </summary>
        string m_Trigger_ToggleIsOn = "ToggleIsOn";
        [SerializeField] ToggleGroup m_UpgradeCountToggleGroup;

        [SerializeField] Button m_ReplaceButton;
        [SerializeField] Button m_CloseDetailsButton;
        [SerializeField] Button m_ViewBackground;

        [SerializeField] Transform m_BonusDisplayerParent;

        private string m_SfxTypeCloseID;
        private string m_SfxTypeOpenID;
        private string m_SfxTypeTabSelectionID;

        /// <summary>
        /// Bonuses whose display has started or is waiting, but which have not yet allowed the next
        /// one to overlap.
        /// </summary>
        List<PlayerLevelUpBonusUI> m_LevelUpBonusToDisplay = new List<PlayerLevelUpBonusUI>();

        /// <summary>
        /// Forwards to the tooltip launcher's delegate, so += and -= on this property change the
        /// launcher's handler list.
        /// </summary>
        public Action<MainTooltipAppearance> OnTooltipPreLaunched
        {
            get { return m_TooltipLauncher.OnTooltipPreOpened; }
            set { m_TooltipLauncher.OnTooltipPreOpened = value; }
        }

        public PlayerStatsSubView Stats { get { return m_PlayerStats; } }
        public FtueHelpersSubView FTUEHelper { get { return m_FTUEHelper; } }
        public PlayerAppearance Appearance { set { (m_PlayerAppearance)?.SetPortrait(value); } }
        /// <summary>
        /// Only a true value is forwarded to the appearance view; setting false only updates the
        /// stored flag.
        /// </summary>
        public bool IsGoalkeeper
        {
            get { return m_IsGoalkeeper; }
            set
            {
                m_IsGoalkeeper = value;
                if (value && m_PlayerAppearance != null)
                    m_PlayerAppearance.IsGK = value;
            }
        }
        public ClubAppearance ClubAppearance { set { m_PlayerAppearance.ClubAppearance = value; } }
        public DetailedXPProgression XpProgression { get { return m_XpProgression; } }
        public PlayerRankAppearanceSubCH CardAppearance { set { (m_PlayerAppearance)?.CustomizeCard(value); } }
        /// <summary>
        /// Ignored when the value is unchanged. Before InitializeUpgradeCount it stores silently.
        /// Afterwards it notifies OnUpgradeCountChange and updates the toggles, e.g. moving from 1
        /// to 10 fires the event once, and setting 10 again does nothing.
        /// </summary>
        public int UpgradeCount
        {
            set
            {
                if (value != m_UpgradeCount)
                {
                    m_UpgradeCount = value;

                    if (m_UpgradeCountTogglesInitialized)
                    {
                        OnUpgradeCountChange?.Invoke(value);
                        UpdateUpgradeCountToggles();
                    }
                }
            }
        }

        public Button ReplaceButton { get { return m_ReplaceButton; } }
        public Button CloseDetailsButton { get { return m_CloseDetailsButton; } }
        public Button ViewBackground { get { return m_ViewBackground; } }

        private void PlayOpenSfx()
        {
            Sounds.PlaySfx(m_SfxTypeOpenID);
        }

        private void PlayCloseSfx()
        {
            Sounds.PlaySfx(m_SfxTypeCloseID);
        }

        private void PlayTabSelectionSfx()
        {
            Sounds.PlaySfx(m_SfxTypeTabSelectionID);
        }

        public void PlayPlayerLevelUpSfx()
        {
            Sounds.PlaySfx(KeySounds.PlayerlevelUp_Basic);
        }

        public void PlayPlayerNewStarSfx()
        {
            Sounds.PlaySfx(KeySounds.PlayerlevelUp_NewStar);
        }

        /// <summary>
        /// Skipped when no global animator is assigned.
        /// </summary>
        public bool IsReplaceable { set { m_GlobalAnimator?.SetBool(ReplaceableAnimBoolTag, value); } }

        string m_IncomeRateValue;
        public string IncomeRate
        {
            get { return m_IncomeRateValue; }
            set
            {
                m_IncomeRateValue = value;
                // The stored value has no suffix; only the label gets the per-second suffix.
                m_IncomeRate.text = value + " /s";
            }
        }

        public override void DeclareAssetDependencies(AssetDependencyClaim claim)
        {
            base.DeclareAssetDependencies(claim);
            // The asset dictionaries used by flags, portraits, the card, bonus pop-ups and tooltip
            // images are claimed as one group.
            claim.BeginDependencyGroup();
            claim.DeclareDependency(new DependencyClaim.Dictionary("Flag"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Portrait"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Player_Card"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Player_Level_Up_Bonus"));
            claim.DeclareDependency(new DependencyClaim.Dictionary("Tooltip_Images"));
            claim.EndDependencyGroup();
        }

        bool m_UpgradeCountTogglesInitialized = false;
        /// <summary>
        /// Plays the tab sound on every call, including the first setup. Marks the toggle whose
        /// value equals the count as on and all others off without firing their change events. For
        /// a count of 10, only the second toggle is on.
        /// </summary>
        void UpdateUpgradeCountToggles(bool onlyInit = false)
        {
            if (m_UpgradeCountToggleGroup)
            {
                PlayTabSelectionSfx();
                Toggle[] toggles = m_UpgradeCountToggleGroup.GetComponentsInChildren<Toggle>();
                for (int i = 0; i < toggles.Length; i++)
                {
                    if (i < m_UpgradeCountValues.Count)
                    {
                        bool isOn = m_UpgradeCountValues[i] == m_UpgradeCount;
                        toggles[i].SetIsOnWithoutNotify(isOn);

                        var animator = toggles[i].GetComponent<Animator>();
                        animator?.SetBool(m_Trigger_ToggleIsOn, isOn);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the count without notifying listeners. The toggles are refreshed only on the first
        /// call, which also enables change notifications in UpgradeCount.
        /// </summary>
        public void InitializeUpgradeCount(int initialUpgradeCount)
        {
            m_UpgradeCount = initialUpgradeCount;
            if (!m_UpgradeCountTogglesInitialized)
                UpdateUpgradeCountToggles(true);
            m_UpgradeCountTogglesInitialized = true;
        }

        protected override void Awake()
        {
            m_SfxTypeCloseID = KeySounds.Tap_Close;
            m_SfxTypeOpenID = KeySounds.Tap_Open;
            m_SfxTypeTabSelectionID = KeySounds.Selection_Tab;
            base.Awake();
        }

        /// <summary>
        /// Hides the header layer through the global mediator before the base display, then
        /// registers the sub views. The close sound listener added here is removed in Dispose.
        /// </summary>
        public override void Display(bool instant = false)
        {
            PlayOpenSfx();

            ((GlobalGFCMediatorView)GlobalMediator)?.OnHeaderLayerSwitch?.Invoke(false);
            base.Display(instant);
            AddSubView(Stats);
            AddSubView(m_PlayerAppearance);
            CloseDetailsButton.onClick.AddListener(PlayCloseSfx);
        }

        public override void Dispose(bool propagation = false)
        {
            CloseDetailsButton.onClick.RemoveListener(PlayCloseSfx);
            base.Dispose(propagation);
        }

        /// <summary>
        /// Creates the pop-up from the named asset under the bonus parent. It plays at once if
        /// nothing is queued; otherwise it starts when the last queued one allows overlap. For A, B
        /// and C queued together, A plays, B follows A, and C follows B. Each removes itself from
        /// the queue when it allows overlap and destroys itself after its exit animation.
        /// </summary>
        public void EnqueueLevelUpBonusToDisplay(string assetName, double bonusInPercent)
        {
            if (m_BonusDisplayerParent == null)
                return;

            PlayerLevelUpBonusUI bonus = Instantiate(AssetBank.GetAsset<PlayerLevelUpBonusUI>(assetName), m_BonusDisplayerParent);
            bonus.BonusInPercent = bonusInPercent;

            if (m_LevelUpBonusToDisplay.Count > 0)
            {
                m_LevelUpBonusToDisplay.Last().OnNewBonusOverlapAllowed += bonus.Display;
            }
            else
            {
                bonus.Display();
            }

            m_LevelUpBonusToDisplay.Add(bonus);

            bonus.OnNewBonusOverlapAllowed += () =>
            {
                m_LevelUpBonusToDisplay.Remove(bonus);
            };

            bonus.OnExitAnimationFinished += () =>
            {
                Destroy(bonus.gameObject);
            };
        }

        /// <summary>
        /// Replaces the children of both containers with fresh copies of the star prefab. The step
        /// container keeps the highlighted state, read from the first rendered component of its old
        /// child, which lets the controller's earlier toggle carry over to the new copy.
        /// </summary>
        public void UpdateNewStarAnimationPrefab(GameObject currentStarPrefab)
        {
            foreach (Transform child in m_NewStarPrefabContainer.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            GameObject.Instantiate(currentStarPrefab, m_NewStarPrefabContainer.transform, false);

            bool isSelected = false;
            foreach (Transform child in m_NewStarStepPrefabContainer.transform)
            {
                if (child.gameObject.GetComponent<UIRenderedContainer>() != null)
                {
                    isSelected = child.gameObject.GetComponent<UIRenderedContainer>().m_Components[0].gameObject.activeSelf;
                }
                GameObject.Destroy(child.gameObject);
            }
            GameObject newStep = GameObject.Instantiate(currentStarPrefab, m_NewStarStepPrefabContainer.transform, false);
            newStep.GetComponent<UIRenderedContainer>().m_Components[0].gameObject.SetActive(isSelected);
        }
    }
}
