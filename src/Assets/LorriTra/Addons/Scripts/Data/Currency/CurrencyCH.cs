/*
 * Configuration asset for currencies. BuildSubHandlers wraps each configured currency and each
 * display entry from Data in a sub-handler, keeping list order, and the lookups below search those
 * lists.
 */
using Assets.LorriTra.Addons.Scripts.Data.Currency.sub;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Assets.LorriTra.Addons.Scripts.Data.Currency
{
    [CreateAssetMenu(fileName = "CurrencyCH", menuName = "Data/GameConfiguration/CurrencyCH")]
    public class CurrencyCH : ModelCH<CurrencyCHData>
    {
        public List<CurrencySpecsSubCH> m_AvailableCurrencyHandlers;
        public List<CurrencyDisplaySubCH> m_DisplayCurrencyHandlers;

        public int MaxDisplayedNumber => Data.m_MaxDisplayedNumber;

        public override void BuildSubHandlers()
        {
            base.BuildSubHandlers();

            m_AvailableCurrencyHandlers = Data.m_AvailableCurrencies.Select(
                data => new CurrencySpecsSubCH(data, Context, this)).ToList();
            m_DisplayCurrencyHandlers = Data.m_DisplayCurrencies.Select(
                data => new CurrencyDisplaySubCH(data, Context, this)).ToList();
        }

        public CurrencySpecsSubCH GetCurrencySpecsByID(int id)
        {
            // Returns null when no currency has this id.
            return m_AvailableCurrencyHandlers.Find((ch) => ch.Id == id);
        }

        public CurrencyDisplaySubCH GetDisplaySpecsByExponent(int exponent)
        {
            // The list position is the decimal exponent, and larger exponents reuse the last
            // entry, so the list must not be empty. ExposantId is not consulted.
            return m_DisplayCurrencyHandlers[Mathf.Min(exponent, m_DisplayCurrencyHandlers.Count - 1)];
        }
    }
}
