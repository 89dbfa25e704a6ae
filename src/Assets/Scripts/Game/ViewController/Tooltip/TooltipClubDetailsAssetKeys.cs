/*
 * Club details tooltip asset keys, all starting with AssetManagerId.PrefixTooltipClubDetails.
 * InformationUpdateCost is a prefix of InformationUpdateCost1, so matching by prefix finds both.
 */
namespace Assets.Scripts.Game.ViewController.Tooltip
{
    public static class TooltipClubDetailsAssetKeys
    {
        public const string InformationUpdateCost = "Tooltip_ClubDetails_InformationUpdateCost";
        public const string InformationUpdateCost1 = "Tooltip_ClubDetails_InformationUpdateCost1";
        public const string UpdateCostDecrease = "Tooltip_ClubDetails_UpdateCostDecrease";
    }
}
