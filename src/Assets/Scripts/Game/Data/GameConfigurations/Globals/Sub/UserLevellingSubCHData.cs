/*
 * Serialized values for one level. Its position in m_UserLevelling gives the level index.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub
{
    using System;
    
	[Serializable]
    public class UserLevellingSubCHData
    {
        public int m_UserLevel;
        public int m_XpNeededToLevelUp;
        public int m_LevelUpHCReward;
        public float m_GlobalClubBonus;
        public float m_NumberOfSeconds;
    }
}
