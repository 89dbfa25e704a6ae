using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System.Linq;
using Assets.LorriTra.Core.Scripts.Utils;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    /// <summary>
    /// Handler class for Cities names
    /// </summary>
    public class ClubCityNamesSubCH : ModelSubCH<ClubCityNamesSubCHData, ClubEconomicCH>
    {
        /// <summary>
        /// ISO Code of country
        /// </summary>
        public string ClubCountryId => Data.m_ClubCountryId;
        
        /// <summary>
        /// Name handler for club type
        /// </summary>
        public ClubTypeNamesSubCH ClubTypeNames { get; private set; }
        /// <summary>
        /// Club type of city
        /// </summary>
        public int ClubTypeId => Data.m_ClubTypeId;
        /// <summary>
        /// Name of cities
        /// </summary>
        public string[] ClubCities
        {
            // Each read translates every key again and returns a new array.
            get
            {
                return Data.m_ClubCities.Select(city => city.Translate()).ToArray();
            }
        }

        public ClubCityNamesSubCH(ClubCityNamesSubCHData data, DataContext context, ClubEconomicCH mainHandler) : base(data, context, mainHandler)
        {
        }

        protected override void BuildData()
        {
            base.BuildData();

            // Resolved once when the handler is built, by using ClubTypeId as a position in the
            // type name list. This is null if no type names exist.
            ClubTypeNames = MainHandler.GetClubTypeNamesById(ClubTypeId);
        }
    }
}
