/*
 * Serialized display entry: a name and a leading-digit count for each translation id, plus a
 * separate exposant id.
 */
using System;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency.sub
{
    [Serializable]
    public class CurrencyDisplaySubCHData
    {
        public int m_ExposantId;
        public CurrencyDisplayInfosData[] m_UnitTranslations;
    }

    [Serializable]
    public class CurrencyDisplayInfosData
    {
        public string m_Name;
        public int m_UnitNumber;
    }
}
