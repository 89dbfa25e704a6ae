/*
 * Content and feature toggles, valued 0 to 15 by position. Appending keeps the existing values,
 * while inserting shifts every later member; for example, RVAds_TransferMarketBatch is 14.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.FTUE.sub
{
    public enum ContentAvailabilityTypes
    {
        ClubDetails,
        DailyEvents,
        SpecialCollectionEvents,
        SocialShare,
        FormationSelection,
        AppRating,
        RestartClub,
        RVAds_GlobalBoost,
        RVAds_AFKIncome,
        RVAds_UserLevelUp,
        RVAds_DailyEvent,
        RVAds_SpecialCollectionEvent,
        LocalNotifs_BasicReminders,
        LocalNotifs_DailyReminders,
        RVAds_TransferMarketBatch,
        RVAds_FrenzyRecap
    }
}
