/*
 * Tutorial check steps whose numbers are partly explicit and not in declaration order.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.FTUE
{
    public enum FtueCheckTypes
    {
        CountrySelection,
        SwipeCollect,
        /// <summary>
        /// CountrySelection and SwipeCollect are implicitly 0 and 1. A new member placed after
        /// SwipeCollect without a value would get 2, the same as ClubAppearance.
        /// </summary>
        PlayerDetails = 5,
        ClubAppearance = 2,
        BuyPlayer = 3,
        FrenzyMode = 6,
        BuyPlayerSecond = 7,
    }
}
