/*
 * Wraps one UserLevellingSubCHData entry for EconomicGlobalCH, which keeps these handlers in a
 * list whose position equals the level.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub
{
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using static LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

    public class UserLevellingSubCH : ModelSubCH<UserLevellingSubCHData, EconomicGlobalCH>
    {
        public UserLevellingSubCH(UserLevellingSubCHData data, DataContext context, EconomicGlobalCH mainHandler) : base(data, context, mainHandler)
        {
        }

        public int UserLevel => this.Data.m_UserLevel;

        /// <summary>
        /// The XP needed to reach this entry's level from the one below. GetXpNeededToLevelUp reads
        /// it from the next entry.
        /// </summary>
        public int XpNeededToLevelUp => this.Data.m_XpNeededToLevelUp;

        public int LevelUpHCReward => this.Data.m_LevelUpHCReward;

        public float GlobalClubBonus => this.Data.m_GlobalClubBonus;

        public float NumberOfSeconds => this.Data.m_NumberOfSeconds;
    }
}
