/*
 * Serialized currency configuration: the currencies on offer, the display entries indexed by
 * decimal exponent, and how many digits formatted amounts keep (3 by default).
 */
using Assets.LorriTra.Addons.Scripts.Data.Currency.sub;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;
using System.Collections.Generic;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency
{
    [Serializable]
    public class CurrencyCHData : GameConfigurationData
    {
        public List<CurrencySpecsSubCHData> m_AvailableCurrencies = new List<CurrencySpecsSubCHData>();
        public List<CurrencyDisplaySubCHData> m_DisplayCurrencies = new List<CurrencyDisplaySubCHData>();

        public int m_MaxDisplayedNumber = 3;
    }
}
