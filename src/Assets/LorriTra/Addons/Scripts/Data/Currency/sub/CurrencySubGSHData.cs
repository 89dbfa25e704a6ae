/*
 * Saved balance of one currency, where an id of -1 means none has been set.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using System;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency.sub
{
    [Serializable]
    public class CurrencySubGSHData : GameSaveData
    {
        public double m_Amount;
        public int m_Id = -1;
    }
}
