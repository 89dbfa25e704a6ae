/*
 * Saved currency state. The translation id picks which element of each display entry's
 * m_UnitTranslations is used when formatting, and m_Currencies holds one balance record per
 * currency.
 */
using Assets.LorriTra.Addons.Scripts.Data.Currency.sub;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using System;
using System.Collections.Generic;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency
{
    [Serializable]
    public class CurrencyContainerSubGSHData
    {
        public int m_DisplayTranslationId;
        public List<CurrencySubGSHData> m_Currencies = new List<CurrencySubGSHData>();
    }
}
