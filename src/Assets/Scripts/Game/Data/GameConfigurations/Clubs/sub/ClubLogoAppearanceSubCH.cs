/*
 * Wraps the single logo key set of the club configuration. LogoKeys copies the array with ToArray
 * on every read, so changes by callers never reach the configured data.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System.Linq;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    /// <summary>
    /// Handler class for group of ClubLogoAppearance
    /// </summary>
    public class ClubLogoAppearanceSubCH : ModelSubCH<ClubLogoAppearanceSubCHData, ClubEconomicCH>
    {
        /// <summary>
        /// Keys of logo
        /// </summary>
        public string[] LogoKeys => Data.m_LogoKeys.ToArray();

        /// <summary>
        /// Built once by ClubEconomicCH.BuildSubHandlers.
        /// </summary>
        public ClubLogoAppearanceSubCH(ClubLogoAppearanceSubCHData data, DataContext context, ClubEconomicCH mainHandler) : base(data, context, mainHandler)
        {

        }
    }
}
