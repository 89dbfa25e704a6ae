/*
 * Read-only access to one display entry, where indexing by translation id returns that
 * translation's name and digit count.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency.sub
{
    public class CurrencyDisplaySubCH : ModelSubCH<CurrencyDisplaySubCHData, CurrencyCH>
    {
        public CurrencyDisplaySubCH(CurrencyDisplaySubCHData data, DataContext context, CurrencyCH mainHandler) : base(data, context, mainHandler) { }

        public int ExposantId => Data.m_ExposantId;

        /// <summary>
        /// A null element yields an empty info object, and an index outside the array throws.
        /// </summary>
        public CurrencyDisplayInfosData this[int key] => Data.m_UnitTranslations[key] ?? new CurrencyDisplayInfosData();
    }
}
