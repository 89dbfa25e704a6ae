/*
 * Wraps AppRatingSubCHData for ServiceGlobalsCH and converts its float values to the integer types
 * that callers read.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub
{
    using System;
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using static LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
    using ServiceGlobals;

    public class AppRatingSubCH : ModelSubCH<AppRatingSubCHData, ServiceGlobalsCH>
    {
        public AppRatingSubCH(AppRatingSubCHData data, DataContext context, ServiceGlobalsCH mainHandler) : base(data, context, mainHandler)
        {
        }
        /// <summary>
        /// This value is not scaled. Convert rounds it to the nearest whole number, with halves
        /// going to the even side, so 2.5 gives 2.
        /// </summary>
        public long MinTimePlayedSinceLastPopup => Convert.ToInt64(this.Data.m_MinTimePlayedSinceLastPopup);
        public int IncreaseValueMinTimePlayerSinceLastPopup => this.Data.m_IncreaseValueMinTimePlayerSinceLastPopup;
        /// <summary>
        /// Scaled by 1000 before rounding, so a configured 2.5 becomes 2500. MinTimeWithoutSwiping
        /// is converted the same way.
        /// </summary>
        public long MinTimePlayedInCurrentSession => Convert.ToInt64(this.Data.m_MinTimePlayedInCurrentSession * 1000);
        public long MinTimeWithoutSwiping => Convert.ToInt64(this.Data.m_MinTimeWithoutSwiping * 1000);
        public int MinNumberPopupDisplayed => this.Data.m_MinNumberPopupDisplayed;
    }
}
