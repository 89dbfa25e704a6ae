/*
 * Holds one row of club type name keys, fetched by list index through
 * ClubEconomicCH.GetClubTypeNamesById and linked from city name handlers.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System.Linq;
using Assets.LorriTra.Core.Scripts.Utils;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    /// <summary>
    /// Class handler for name per city type
    /// </summary>
    public class ClubTypeNamesSubCH : ModelSubCH<ClubTypeNamesSubCHData, ClubEconomicCH>
    {
        /// <summary>
        /// Name of city type
        /// </summary>
        public string[] ClubTypes
        {
            get
            {
                // Translate runs on every key at each read, with no caching, and a new array is
                // returned each time.
                return Data.m_ClubTypes.Select(type => type.Translate()).ToArray();
            }
        }

        public ClubTypeNamesSubCH(ClubTypeNamesSubCHData data, DataContext context, ClubEconomicCH mainHandler) : base(data, context, mainHandler)
        {
        }
    }
}
