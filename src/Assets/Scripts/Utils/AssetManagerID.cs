/*
 * String prefixes for asset manager IDs, grouped by asset kind. Only some of them end with an
 * underscore, so the separator is part of the prefix only where it is written.
 */
namespace Assets.Scripts.Utils
{
    public static class AssetManagerId
    {
        public const string PrefixFlag = "Flag";
        public const string PrefixPortrait = "Portrait";
        public const string PrefixFx = "Fx";
        public const string PrefixSfx = "Sfx";
        public const string PrefixCards = "Cards";
        public const string PrefixClubLogo = "Club_Logo";
        public const string PrefixClubJersey = "Club_Jersey";
        public const string PrefixPlayerCard = "Player_Card";
        public const string PrefixPlayerLevelUpBonus = "Player_Level_Up_Bonus";
        /// <summary>
        /// PrefixTooltip is itself a prefix of the two longer tooltip prefixes below, so a match on
        /// it also takes in their keys.
        /// </summary>
        public const string PrefixTooltip = "Tooltip_";
        public const string PrefixTooltipPlayerIncome = "Tooltip_PlayerIncome_";
        public const string PrefixTooltipClubDetails = "Tooltip_ClubDetails_";
        public const string PrefixFormation = "Formation_";
        public const string PrefixUserLevelUp = "LevelUp_Popup_";
    }
}
