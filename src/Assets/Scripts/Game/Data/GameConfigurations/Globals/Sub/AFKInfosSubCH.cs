/*
 * Wraps one AFKInfosSubCHData point, a duration and its income factor, for
 * EconomicGlobalCH.GetAFKFactor, which interpolates between neighbouring points.
 */
namespace Assets.Scripts.Game.Data.GameConfigurations.Globals.Sub
{
    using LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
    using static LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

    public class AFKInfosSubCH : ModelSubCH<AFKInfosSubCHData, EconomicGlobalCH>
    {
        public AFKInfosSubCH(AFKInfosSubCHData data, DataContext context, EconomicGlobalCH mainHandler) : base(data, context, mainHandler)
        {
        }
        public double AFKDuration => this.Data.m_AFKDuration;
        public double IncomeGenerationFactor => this.Data.m_IncomeGenerationFactor;
    }
}
