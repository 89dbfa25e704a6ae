using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System.Linq;

namespace Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub
{
    /// <summary>
    /// Handler for Appearance for jerseys
    /// </summary>
    public class ClubJerseyAppearanceSubCH : ModelSubCH<ClubJerseyAppearanceSubCHData, ClubEconomicCH>
    {
        /// <summary>
        /// List of keys for Jersey names
        /// </summary>
        public string[] JerseyKeys => Data.m_JerseyKeys.ToArray();

        /// <summary>
        /// JerseyKeys copies the array on each read, so changing the result leaves the asset data
        /// untouched.
        /// </summary>
        public ClubJerseyAppearanceSubCH(ClubJerseyAppearanceSubCHData data, DataContext context, ClubEconomicCH mainHandler) : base(data, context, mainHandler)
        {

        }
    }
}
