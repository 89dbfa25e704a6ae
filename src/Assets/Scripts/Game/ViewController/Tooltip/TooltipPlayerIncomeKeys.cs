/*
 * Player income tooltip asset keys: three image keys, then text keys for the header, income rate,
 * negociation time, passive income, and the level-up, ads and evolution bonuses.
 */
namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public static class TooltipPlayerIncomeAssetKeys
    {
        /// <summary>
        /// These three image keys start with "Tooltip_" but not with
        /// AssetManagerId.PrefixTooltipPlayerIncome, so a search by that longer prefix skips them.
        /// </summary>
        public const string IncomeRateImage = "Tooltip_Income_Rate";
        public const string PassiveIncomeImage = "Tooltip_Passive_Income";
        public const string NegociationTimeImage = "Tooltip_Negociation_Time";

        /// <summary>
        /// Every key from here on starts with "Tooltip_PlayerIncome_", matching
        /// AssetManagerId.PrefixTooltipPlayerIncome.
        /// </summary>
        public const string HeaderText = "Tooltip_PlayerIncome_HeaderText";
        public const string IncomeRateTitle = "Tooltip_PlayerIncome_IncomeRateTitle";
        public const string IncomeRateFigure = "Tooltip_PlayerIncome_IncomeRateFigure";

        public const string NegociationTimeTitle = "Tooltip_PlayerIncome_NegociationTimeTitle";
        public const string NegociationTimeFigure = "Tooltip_PlayerIncome_NegociationTimeFigure";

        public const string PassiveIncomeTitle = "Tooltip_PlayerIncome_PassiveIncomeTitle";
        public const string PassiveIncomeNote = "Tooltip_PlayerIncome_PassiveIncomeNote";
        
        public const string BonusLevelUpIncomeRate = "Tooltip_PlayerIncome_BonusLevelUpIncomeRate";
        public const string BonusLevelUpNegociationTime = "Tooltip_PlayerIncome_BonusLevelUpNegociationTime";

        public const string BonusAds = "Tooltip_PlayerIncome_BonusAds";
        public const string NextLevelUpBonusMainTitle = "Tooltip_PlayerIncome_NextLevelUpBonusMainTitle";

        public const string BonusEvolutionIncomeRate = "Tooltip_PlayerIncome_BonusEvolutionIncomeRate";
        public const string BonusEvolutionNegociationTime = "Tooltip_PlayerIncome_BonusEvolutionNegociationTime";
    }

}
