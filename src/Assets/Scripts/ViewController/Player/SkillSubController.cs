/*
 * Controls one trainable skill button of a player. On view ready it reads the skill's name and
 * color from the team economic config for the player's position category. It then sets
 * UpgradeCount to 1, which computes how many levels can be trained, their cost, the income gain
 * and whether the button can be clicked. A click asks the player management mediator to level the
 * skill by m_UpgradeCount, and raises OnSkillUpgraded only when at least one level was gained.
 */
using System;
using Assets.Scripts.Game.Data.GameConfigurations.Team;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.MediatorControllers;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.LorriTra.Core.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ViewController.Player
{
    public class SkillSubController : SubController<SkillSubView>
    {
        private readonly int m_SkillId;
        private readonly ClubSubGSH m_ClubHandler;
        private readonly PlayerSubGSH m_PlayerHandler;

        public Action OnSkillUpgraded;

        private SkillAppearanceSubCH m_SkillAppearance;

        public RectTransform RectView => m_View.T as RectTransform;

        /// <summary>
        /// Number of levels the next click requests; UpgradeCount never leaves it at 0, because a
        /// zero result is raised to 1.
        /// </summary>
        private int m_UpgradeCount = 1;

        public SkillSubController( ClubSubGSH clubHandler, PlayerSubGSH playerHandler, int skillId )
        {
            ViewID = "Skill";

            m_ClubHandler = clubHandler;
            m_PlayerHandler = playerHandler;
            m_SkillId = skillId;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();

            TeamEconomicCH teamEcoCH = Config.GetCH<TeamEconomicCH>();
            var position = m_PlayerHandler.ConfigPosition;
            
            m_SkillAppearance = teamEcoCH.GetAppearanceBySkillID( m_SkillId, position.AppearanceSkillCategory );
            m_View.Attribute = m_SkillAppearance.SkillName.Translate();
            m_View.AttributeBGColor = m_SkillAppearance.SkillColor;

            // Must come after m_SkillAppearance is assigned, because the setter reads it when the
            // skill level cheat is on.
            UpgradeCount = 1;

            m_View.GetComponent<Button>().onClick.AddListener(Upgrade);
        }

        public int UpgradeCount
        {
            set
            {
                PlayerManagementMC playerManagementMediator = Mediators.GetMC<PlayerManagementMC>();

                int maxLevel = playerManagementMediator.GetMaxSkillLevel( m_ClubHandler, m_PlayerHandler );
                int currentLevel = m_PlayerHandler.GetSkillLevel( m_SkillId );

                // A maximum of zero or less means nothing more can be trained: the view shows its
                // max-level state and the rest of the setter is skipped.
                bool isMaxLevelReached = maxLevel <= 0;
                m_View.IsMaxLevelReached = isMaxLevelReached;

                if ( Mediators.GetMC<CheatMC>().SkillLevelIndicated )
                    m_View.Attribute = m_SkillAppearance.SkillName.Translate() +" Lvl : " + m_PlayerHandler.GetSkillLevel( m_SkillId );

                if ( isMaxLevelReached == false )
                {
                    int TrainCount = maxLevel;

                    // The requested count is used only when it lies between 1 and maxLevel minus
                    // 1; any other value trains maxLevel. With maxLevel 5, a value of 1 gives 1,
                    // while 0, 5 or 8 give 5.
                    if(value > 0 && value < TrainCount)
                    {
                        TrainCount = value;
                    }

                    RevenueGenerationMC revenueGenMediator = Mediators.GetMC<RevenueGenerationMC>();

                    // Item1 becomes the count offered, and Item2 is shown as the SC price.
                    Tuple<int, double> training = playerManagementMediator.GetAmountOfSkillLevelPossible( m_ClubHandler, m_PlayerHandler, m_SkillId, TrainCount );

                    m_UpgradeCount = training.Item1;

                    double softCurrencyAmount = GameSave.GetGSH<GlobalGSH>().User.Currency.Get(Assets.LorriTra.Addons.Scripts.Data.Currency.CurrencyType.SC).Amount;

                    // Overrides the interactable state set by IsMaxLevelReached above: the button
                    // is clickable only when at least one level is possible and the SC balance is
                    // a number.
                    m_View.GetComponent<Button>().interactable = m_UpgradeCount > 0 && !double.IsNaN(softCurrencyAmount);

                    // Raised to 1 after the clickability check, so the label reads at least x1 and
                    // a click still requests one level.
                    if ( m_UpgradeCount == 0 )
                        m_UpgradeCount = 1;

                    m_View.TrainCount = "Skills_Train".Translate() + " (x" + m_UpgradeCount + ")";
                    m_View.SoftCurrency = revenueGenMediator.GetDisplayForm( training.Item2 );

                    int positionID = m_PlayerHandler.ConfigPosition.ID;
                    // The gain is the boosted rate at the new level minus the rate at the current
                    // one: at level 4 with 2 upgrades, that is rate(6) minus rate(4).
                    double bonus = revenueGenMediator.GetSkillIncomeRateWithBoost( m_ClubHandler, m_PlayerHandler, positionID, m_SkillId, currentLevel + m_UpgradeCount )
                                    - revenueGenMediator.GetSkillIncomeRateWithBoost( m_ClubHandler, m_PlayerHandler, positionID, m_SkillId, currentLevel );
                    m_View.IncomeRate = "+" + revenueGenMediator.GetDisplayForm( bonus ) + "/s";
                }
            }
        }

        void Upgrade()
        {
            // TryLevelUpSkill's result is the number of levels gained, so a failed purchase raises
            // no event.
            if ( Mediators.GetMC<PlayerManagementMC>().TryLevelUpSkill(m_ClubHandler, m_PlayerHandler, m_SkillId, m_UpgradeCount) > 0)
                OnSkillUpgraded?.Invoke();
        }

        public override void Destroy()
        {
            m_View.GetComponent<Button>().onClick.RemoveListener(Upgrade);

            base.Destroy();
        }
    }
}
