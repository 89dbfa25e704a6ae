/*
 * Wraps one saved balance. BuildData links it to the configured specs with the same id, and the
 * Amount setter stores the value and notifies OnAmountChange listeners.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.Scripts.Game.Data.GameSaves;
using System;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency.sub
{
    public class CurrencySubGSH : ModelSubGSH<CurrencySubGSHData, GlobalGSH>
    {
        public Action<double> OnAmountChange;
        public CurrencySpecsSubCH ConfigCurrency { get; private set; }

        public CurrencySubGSH(CurrencySubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context, mainHandler) { }

        protected override void BuildData()
        {
            base.BuildData();
            // ConfigCurrency stays null if the configuration has no currency with this id.
            ConfigCurrency = Config.GetCH<CurrencyCH>().GetCurrencySpecsByID(Id);
        }

        public int Id => Data.m_Id;

        public double Amount
        {
            get => Data.m_Amount;
            set
            {
                // NaN is stored as positive infinity, but listeners still receive the value as it
                // was passed.
                Data.m_Amount = double.IsNaN(value) ? double.PositiveInfinity : value;
                OnAmountChange?.Invoke(value);
            }
        }
    }
}
