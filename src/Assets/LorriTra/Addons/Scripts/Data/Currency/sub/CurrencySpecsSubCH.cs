/*
 * Read-only wrapper over one configured currency's specs, with a category test used to filter
 * currencies by category.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System.Linq;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency.sub
{
    public class CurrencySpecsSubCH : ModelSubCH<CurrencySpecsSubCHData, CurrencyCH>
    {
        public CurrencySpecsSubCH(CurrencySpecsSubCHData data, DataContext context, CurrencyCH mainHandler) : base(data, context, mainHandler) { }

        public string AssetIconId => Data.m_AssetIconId;
        public string Name => Data.m_Name;
        public string DisplayName => Data.m_DisplayName;
        /// <summary>
        /// ToArray builds a new array on each call, so callers cannot change the stored array.
        /// </summary>
        public CurrencyCategory[] Categories => Data.m_Categories.ToArray();
        public int Id => Data.m_Id;

        public bool ContainsCategory(CurrencyCategory category)
        {
            // Throws if m_Categories is null.
            return Data.m_Categories.Contains(category);
        }
    }
}
