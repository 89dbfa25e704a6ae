/*
 * Serialized specs of one currency: its id, its names, its icon asset id and the categories it
 * belongs to.
 */
using System;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency.sub
{
    [Serializable]
    public class CurrencySpecsSubCHData
    {
        public string m_AssetIconId;
        public int m_Id;
        public string m_Name;
        public string m_DisplayName;
        public CurrencyCategory[] m_Categories;
    }
}
