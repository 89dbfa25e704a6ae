/*
 * Drives the player details popup for one player by filling PlayerDetailsView from the player's
 * save data and configuration, then keeping it in sync through event subscriptions. PreOpenProcess
 * builds one SkillSubController per skill, waits until every skill view has loaded, and completes
 * the preload report. OnViewReady then fills the stats, appearance, income rate and XP bar, and
 * wires player, currency, view and button events. Destroy removes those subscriptions. The upgrade
 * count chosen in the view is stored in the global save, passed to every skill controller, and
 * saved each time it changes.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Addons.Scripts.Data.Currency.sub;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.LorriTra.Core.Scripts.Utils.Attributes;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Components;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Game.MediatorControllers;
using Assets.Scripts.Game.ViewController.Home.sub;
using Assets.Scripts.Game.ViewController.Player;
using Assets.Scripts.Game.ViewController.Player.Card;
using Assets.Scripts.Game.ViewController.Tooltip;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Player
{
    [Assets.LorriTra.Core.Scripts.Router.RouterBase.OpenOnce]
    public class PlayerDetailsController : DelayViewController<PlayerDetailsView>
    {
        private readonly PlayerSubGSH m_PlayerData;
        private readonly ClubSubGSH m_ClubHandler;
        List<SkillSubController> m_SkillControllers;
        private CurrencySubGSH m_CurrencyGSH;
        RevenueGenerationMC m_RevenueGenerationMc;
        private GlobalGSH m_GlobalGSH;
        PlayerLevelingInfoCH m_playerLevelingCH;
        PlayerEconomicCH m_playerEconomicCH;
        /// <summary>
        /// Upgrade count currently pushed to every skill controller; it starts at 1 and is replaced
        /// by the stored factor at the end of OnViewReady.
        /// </summary>
        int m_UpgradeCount = 1;
        /// <summary>
        /// Set by any skill upgrade, and read on close to decide whether the skill-upgraded
        /// analytics event is sent.
        /// </summary>
        bool m_SomeSkillsHaveBeenUpgraded = false;

        ClubManagementMC ClubManagementMC { get; set; }

        public PlayerDetailsController(ClubSubGSH clubHandler, PlayerSubGSH playerData)
        {
            RouteLayerType = Route.OverHidden;
            ViewID = "PlayerDetails";
            m_ClubHandler = clubHandler;
            m_PlayerData = playerData;
        }

        public override void OnViewReady()
        {
            ClubManagementMC = Mediators.GetMC<ClubManagementMC>();
            m_playerLevelingCH = m_PlayerData.ConfigLevel;
            m_playerEconomicCH = Config.GetCH<PlayerEconomicCH>();

            // The handlers are fetched before the base call so they are ready if base.OnViewReady
            // triggers any callbacks that read them.
            base.OnViewReady();

            m_View.Stats.PlayerName = m_PlayerData.Name;
            m_View.Stats.Rank = m_PlayerData.Rank;
            m_View.Stats.OverallRating = m_PlayerData.Rating;
            m_View.Stats.Position = m_PlayerData.ConfigPosition.Tag;
            m_View.Stats.Country = m_PlayerData.Country;
            m_View.Appearance = m_PlayerData.Appearance;

            ClubAppearance clubAppearance = m_PlayerData.Club.Appearance;

            // Copies the first three club colors into a new array, so the goalkeeper recolor below
            // writes into that copy and not into the array m_ClubColors held before. The source
            // must have at least three colors.
            clubAppearance.m_ClubColors = new string[3]
            {m_PlayerData.Club.Appearance.m_ClubColors[0],
            m_PlayerData.Club.Appearance.m_ClubColors[1],
            m_PlayerData.Club.Appearance.m_ClubColors[2]
            };

            // Jersey number 0 marks the goalkeeper, whose first club color is swapped for a
            // goalkeeper color and whose card is flagged as such.
            if (m_PlayerData.JerseyNumber == 0)
            {
                clubAppearance.m_ClubColors[0] = Mediators.GetMC<PlayerManagementMC>().GetColorGoalKeeper(clubAppearance.m_ClubColors[0]);
                m_View.IsGoalkeeper = true;
            }

            m_View.ClubAppearance = clubAppearance;
            m_View.CardAppearance = m_PlayerData.ConfigAppearance;

            m_RevenueGenerationMc = Mediators.GetMC<RevenueGenerationMC>();
            m_View.IncomeRate = m_RevenueGenerationMc.GetDisplayForm(m_RevenueGenerationMc.GetPlayerIncomeRateWithBoosts(m_ClubHandler, m_PlayerData)); ;
            // Starts the bar at the player's progress within the current star step, sized by the
            // configured number of levels per star step.
            m_View.XpProgression.Initialize(m_PlayerData.StarLevelProgression, Config.GetCH<PlayerEconomicCH>().NbLevelsInStarStep);
            m_View.XpProgression.SetStarLevel(m_PlayerData.StarLevel);
            m_PlayerData.OnXpChange += UpdateXP;
            m_PlayerData.OnStarLevelChange += UpdateStarLevel;
            ChangeStarPrefab();
            // Watches the SC currency so the replace button state is rechecked whenever the
            // balance changes. The direct call below sets the initial state.
            m_CurrencyGSH = GameSave.GetGSH<GlobalGSH>().User.Currency.Get(CurrencyType.SC);
            m_CurrencyGSH.OnAmountChange += CheckIfReplaceablePlayer;
            CheckIfReplaceablePlayer();

            m_PlayerData.OnSkillLevelUp += UpdateSkills;
            m_View.OnUpgradeCountChange += ChangeUpgradeCount;
            m_PlayerData.OnLevelUp += HandleLevelUpBonus;
            // Sets the view's count to 1 without firing its change event, and selects the matching
            // toggle.
            m_View.InitializeUpgradeCount(m_UpgradeCount);


            // Counts openings of this screen; PreOpenProcess compares this counter with the FTUE
            // limit.
            GameSave.GetGSH<GlobalGSH>().UserInfos.PlayerDetailsOpened++;

            m_View.ReplaceButton.onClick.AddListener(OpenReplacementScreen);
            m_View.ViewBackground.onClick.AddListener(ClosePlayerDetails);
            m_View.CloseDetailsButton.onClick.AddListener(ClosePlayerDetails);
            m_View.OnTooltipPreLaunched += FillTooltip;

            Mediators.GetMC<FtueManagementMC>().ValidTrigger(FtueCheckTypes.PlayerDetails);

            // m_GlobalGSH is assigned in PreOpenProcess, so this needs that to have run first. If
            // the stored factor differs from 1, for example 10, the view fires
            // OnUpgradeCountChange(10), which reaches ChangeUpgradeCount and saves.
            m_View.UpgradeCount = m_GlobalGSH.User.PlayerLevelFactor;
        }

        /// <summary>
        /// Returns a list holding only the view of the first skill that can be levelled by one
        /// step, or an empty list if none can; the FTUE hand uses it as its target.
        /// </summary>
        public List<RectTransform> GetAllConcernedSkills()
        {
            PlayerManagementMC playerManagementMc = Mediators.GetMC<PlayerManagementMC>();
            for (int i = 0; i < m_SkillControllers.Count; i++)
            {
                if (playerManagementMc.CanLevelUpSkill(m_PlayerData, i, 1))
                {
                    List<RectTransform> listToReturn = new List<RectTransform>();
                    listToReturn.Add(m_SkillControllers[i].RectView);
                    return listToReturn;
                }
            }

            return new List<RectTransform>();

        }

        void FillTooltip(MainTooltipAppearance appearance)
        {
            Mediators.GetMC<TooltipFillerMC>().FillPlayerIncomeDetailsAppearance(appearance, m_PlayerData, m_ClubHandler);
        }

        /// <summary>
        /// Loads one skill sub view per skill into SkillList and yields until each load callback
        /// has counted itself. With zero skills the wait passes at once. After analytics, the
        /// report is completed and, one second later, the skill hint may play.
        /// </summary>
        public override IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            m_GlobalGSH = GameSave.GetGSH<GlobalGSH>();

            int nbSkills = m_PlayerData.SkillCount;
            int nbSkillsReady = 0;
            m_SkillControllers = new List<SkillSubController>(m_PlayerData.SkillCount);
            for (int iter = 0; iter < nbSkills; iter++)
            {
                var controller = new SkillSubController(m_ClubHandler, m_PlayerData, iter);
                controller.OnSkillUpgraded += SkillUpgraded;
                m_SkillControllers.Add(controller);
                LoadDataViewSubController<SkillSubView>(controller, m_View.SkillList.T, null, (SkillSubView sv, SubController sc) => { nbSkillsReady++; });
            }

            yield return new WaitUntil(() => { return nbSkillsReady == nbSkills; });

            Services.Get<AnalyticsTP>().EventShowScreen(AnalyticsTP.ScreenName.PlayerDetails);
            Services.Get<AnalyticsTP>().SimpleEvent(AnalyticsTP.EventType.playerDetailsScreenDisplayed);

            // The hint is allowed only while the opening counter is below the FTUE limit; with a
            // limit of 3, counter values 0, 1 and 2 qualify.
            bool needFtueOnSkill = m_GlobalGSH.UserInfos.PlayerDetailsOpened < Config.GetCH<FtueCH>().III_MaxNumbPlayerDetailsOpened;

            preLoadReport.CompleteProcess(ErrorTypes.OK);
            yield return new WaitForSeconds(1f);

            // The number of upgradable skills must be strictly greater than the configured
            // minimum.
            if (needFtueOnSkill && Mediators.GetMC<PlayerManagementMC>().GetNumberOfUpgradableSkillsTotal(m_PlayerData) > Config.GetCH<FtueCH>().III_MinSkillUpgradablePlayerDetails)
            {
                m_View.FTUEHelper.PlayHelperPhase(2f, FtueHelpersSubView.FtueHandState.TapMe, () => GetAllConcernedSkills());
            }

        }

        /// <summary>
        /// Raised by any skill controller after an upgrade: flags the analytics event for close and
        /// stops the FTUE hand pointing at skills.
        /// </summary>
        private void SkillUpgraded()
        {
            m_SomeSkillsHaveBeenUpgraded = true;
            m_View.FTUEHelper.StopCurrentHelper();
        }

        /// <summary>
        /// A skill level-up changes income, so the rate is recomputed. The current count is pushed
        /// again to all skill controllers, which also saves it.
        /// </summary>
        void UpdateSkills()
        {
            m_View.IncomeRate = m_RevenueGenerationMc.GetDisplayForm(m_RevenueGenerationMc.GetPlayerIncomeRateWithBoosts(m_ClubHandler, m_PlayerData));
            ChangeUpgradeCount(m_UpgradeCount);
        }

        /// <summary>
        /// Gets the bonuses summed over the levels just gained (from Level minus amountOfLevels up
        /// to Level) and queues one display per non-zero bonus as a rounded percent, e.g. 0.05
        /// shows 5. The speed bonus is shown as its absolute value, so -0.1 shows 10.
        /// </summary>
        private void HandleLevelUpBonus(int amountOfLevels)
        {
            LevelUpBonuses bonuses = m_playerEconomicCH.GetLevelUpBonusesBetweenLevels(m_PlayerData.Level - amountOfLevels, m_PlayerData.Level);
            if (bonuses.BonusIncomeBoost * 100.0 != 0)
            {
                m_View.EnqueueLevelUpBonusToDisplay("Player_Level_Up_Bonus_Playing", Mathf.RoundToInt((float)bonuses.BonusIncomeBoost * 100.0f));
            }

            if (bonuses.BonusIncomeAFKBoost * 100.0 != 0)
            {
                m_View.EnqueueLevelUpBonusToDisplay("Player_Level_Up_Bonus_AFK", Mathf.RoundToInt((float)bonuses.BonusIncomeAFKBoost * 100.0f));
            }

            if (bonuses.BonusGenerationBoostSpeed * 100.0 != 0)
            {
                m_View.EnqueueLevelUpBonusToDisplay("Player_Level_Up_Bonus_Speed", Mathf.Abs(Mathf.RoundToInt((float)bonuses.BonusGenerationBoostSpeed * 100.0f)));
            }

            Mediators.GetMC<ServicesMC>().SendEvent(ServicesMC.PopupEvent.UserLevelUp);
            m_View.PlayPlayerLevelUpSfx();
            m_View.IncomeRate = m_RevenueGenerationMc.GetDisplayForm(m_RevenueGenerationMc.GetPlayerIncomeRateWithBoosts(m_ClubHandler, m_PlayerData));
        }

        /// <summary>
        /// The amount argument is ignored; its default lets this run as a currency handler and as a
        /// direct call. The player is replaceable only when the highest buyable rank is strictly
        /// above the player's rank.
        /// </summary>
        void CheckIfReplaceablePlayer(double amount = 0)
        {
            m_View.IsReplaceable = ClubManagementMC.GetBuyableRankMax() > m_PlayerData.Rank;
        }

        /// <summary>
        /// The xp argument is not used; the bar target is always read from the player's progress
        /// within the current star step.
        /// </summary>
        void UpdateXP(int xp)
        {
            m_View.XpProgression.SetXpTarget(m_PlayerData.StarLevelProgression);
        }

        /// <summary>
        /// Shows the step highlight and new-star animation only when the star prefab changes,
        /// swapping in the new prefab first. After the bar's level-up sequence finishes, it sets
        /// the new star count, refreshes XP and, on a prefab change, updates the stats card.
        /// </summary>
        void UpdateStarLevel(int starAmount, bool hasStarPrefabChange)
        {
            m_View.PlayPlayerNewStarSfx();

            m_View.m_NewStarPrefabContainer.gameObject.GetComponentInChildren<UIRenderedContainer>().m_Components[0].gameObject.SetActive(hasStarPrefabChange);
            m_View.m_NewStarStepPrefabContainer.gameObject.GetComponentInChildren<UIRenderedContainer>().m_Components[0].gameObject.SetActive(hasStarPrefabChange);
            if (hasStarPrefabChange)
            {
                m_View.UpdateNewStarAnimationPrefab(m_playerEconomicCH.GetCurrentStarPrefab(m_PlayerData.Level));
            }

            m_View.XpProgression.LevelUpSequence(hasStarPrefabChange, () =>
            {
                m_View.XpProgression.SetStarLevel(starAmount);
                UpdateXP(m_PlayerData.Xp);
                if (hasStarPrefabChange) { m_View.Stats.SetNewStarPrefab(m_playerEconomicCH.GetCurrentStarPrefab(m_PlayerData.Level)); }
            });

        }

        /// <summary>
        /// Initial sync of both the stats card star and the new-star animation prefab to the
        /// player's current level.
        /// </summary>
        void ChangeStarPrefab()
        {
            m_View.Stats.SetNewStarPrefab(m_playerEconomicCH.GetCurrentStarPrefab(m_PlayerData.Level));
            m_View.UpdateNewStarAnimationPrefab(m_playerEconomicCH.GetCurrentStarPrefab(m_PlayerData.Level));
        }

        /// <summary>
        /// Stores the count in the global save and in this controller, passes it to every skill
        /// controller, then saves the user data.
        /// </summary>
        void ChangeUpgradeCount(int count)
        {
            m_GlobalGSH.User.PlayerLevelFactor = count;
            m_UpgradeCount = count;

            foreach (var skillController in m_SkillControllers)
            {
                skillController.UpgradeCount = count;
            }

            Mediators.GetMC<UserManagementMC>().Save(false);
        }

        private void OpenReplacementScreen()
        {
            // Both callbacks close this popup, whatever way the transfer screen ends.
            TransferController transferController = new TransferController(m_ClubHandler, m_PlayerData, ClosePlayerDetails, ClosePlayerDetails);
            GoTo(transferController);

        }

        private void ClosePlayerDetails()
        {
            // Skill upgrades are reported as a single analytics event per visit, sent when the
            // popup closes.
            if(m_SomeSkillsHaveBeenUpgraded)
            {
                Services.Get<AnalyticsTP>().EventSkillUpgraded();
            }

            Close(this);
        }

        /// <summary>
        /// Removes the handlers added in OnViewReady before the base teardown. The currency handler
        /// is looked up again through the save for its removal.
        /// </summary>
        public override void Destroy()
        {
            m_PlayerData.OnSkillLevelUp -= UpdateSkills;
            m_PlayerData.OnXpChange -= UpdateXP;
            m_PlayerData.OnStarLevelChange -= UpdateStarLevel;
            m_PlayerData.OnStarLevelChange -= UpdateStarLevel;
            m_PlayerData.OnLevelUp -= HandleLevelUpBonus;
            m_View.OnUpgradeCountChange -= ChangeUpgradeCount;

            m_View.ReplaceButton.onClick.RemoveListener(OpenReplacementScreen);
            m_View.CloseDetailsButton.onClick.RemoveListener(ClosePlayerDetails);
            m_View.ViewBackground.onClick.RemoveListener(ClosePlayerDetails);
            m_View.OnTooltipPreLaunched -= FillTooltip;
            GameSave.GetGSH<GlobalGSH>().User.Currency.Get(CurrencyType.SC).OnAmountChange -= CheckIfReplaceablePlayer;
            base.Destroy();
        }
    }
}
