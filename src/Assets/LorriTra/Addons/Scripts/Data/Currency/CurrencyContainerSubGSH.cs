/*
 * Holds the saved balances for the configured currencies and serves as the API for reading,
 * changing and formatting them. BuildData wraps each saved record in a CurrencySubGSH and adds a
 * zero-balance record for any configured currency the save lacks, so every configured id can be
 * looked up afterwards. Each operation resolves its id through GetCurrencyDataByID. Formatting
 * combines the saved translation id with the display entries of CurrencyCH.
 */
using Assets.LorriTra.Addons.Scripts.Data.Currency.sub;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.Scripts.Game.Data.GameSaves;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Data.Currency
{
    public class CurrencyContainerSubGSH : ModelSubGSH<CurrencyContainerSubGSHData, GlobalGSH>
    {
        protected CurrencyCH ConfigCurrency { get; private set; }
        public int DisplayTranslationId => Data.m_DisplayTranslationId;

        public List<CurrencySubGSH> m_CurrencyHandlers = new List<CurrencySubGSH>();
        public CurrencyContainerSubGSH(CurrencyContainerSubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context, mainHandler) { }

        protected override void BuildData()
        {
            base.BuildData();

            ConfigCurrency = Config.GetCH<CurrencyCH>();
            m_CurrencyHandlers = Data.m_Currencies.Select(data => new CurrencySubGSH(data, Context, MainHandler).BuildData<CurrencySubGSH>()).ToList();

            foreach (CurrencySpecsSubCH ch in ConfigCurrency.m_AvailableCurrencyHandlers)
            {
                if (GetCurrencyDataByID(ch.Id, false) == null)
                {
                    CurrencySubGSHData newData = new CurrencySubGSHData
                    {
                        m_Amount = 0,
                        m_Id = ch.Id
                    };

                    // The new record also goes into the saved list, so it is persisted with the
                    // rest of the save.
                    Data.m_Currencies.Add(newData);
                    m_CurrencyHandlers.Add(new CurrencySubGSH(newData, Context, MainHandler).BuildData<CurrencySubGSH>());
                }
            }
        }

        #region Private API
        /// <summary>
        /// With preventNull set, an unknown id logs an error and returns a handler on fresh data
        /// (id -1, amount 0). That handler is not in the list and has not had BuildData run, so
        /// changes made to it are not kept.
        /// </summary>
        private CurrencySubGSH GetCurrencyDataByID(int id, bool preventNull = true)
        {
            CurrencySubGSH target = m_CurrencyHandlers.Find((amount) => amount.Id == id);

            if (target == null & preventNull)
            {
                Debug.LogError("There is no currency for this ID : " + id);
                return new CurrencySubGSH(new CurrencySubGSHData(), Context, MainHandler);
            }
            return target;
        }
        #endregion
        #region Bank Api
        public void ChangeNumberTranslation(int translationID)
        {
            Data.m_DisplayTranslationId = translationID;
        }
        public string GetDisplayForm(double amount, NumberTranslation translationWay)
        {
            return GetDisplayForm(amount, (int)translationWay);
        }
        /// <summary>
        /// A negative translation id means the saved one. Example with 3 digits kept and an
        /// exponent-4 entry whose m_UnitNumber is 2: 12345 has exponent 4, so the unit is
        /// 10^(4-2+1) = 1000. The quotient 12.345 is cut after its third digit to 12.3, giving
        /// "$12.3" followed by that entry's name.
        /// </summary>
        public string GetDisplayForm(double amount, int translationID = -1)
        {
            if(translationID < 0)
            {
                translationID = DisplayTranslationId;
            }

            // Zero and NaN return "0" with the exponent-0 name and no "$" prefix.
            if (amount == 0 || double.IsNaN(amount))
            {
                return 0 + ConfigCurrency.GetDisplaySpecsByExponent(0)[translationID].m_Name;
            }

            int sign = Math.Sign(amount);
            // Infinity is formatted as double.MaxValue so that Log10 gives a finite exponent.
            double value = double.IsInfinity(Math.Abs(amount)) ? double.MaxValue : Math.Abs(amount);
            int exponent = (int)Math.Floor(Math.Log10(value));

            // Values below 1 would give a negative exponent, so they use the exponent-0 entry
            // instead.
            if(value < 1)
            {
                exponent = 0;
            }

            CurrencyDisplaySubCH displayingHandler = ConfigCurrency.GetDisplaySpecsByExponent(exponent);
            // Dividing by this unit leaves exactly m_UnitNumber digits before the decimal point.
            double unit = Math.Pow(10, exponent - displayingHandler[translationID].m_UnitNumber + 1);
            string baseNumberText = ((value / unit) * sign).ToString();

            string resultText = "";
            int i = 0;
            // Copies characters until MaxDisplayedNumber digits have been copied. A minus sign and
            // the decimal separator are copied but not counted.
            foreach (char c in baseNumberText)
            {
                resultText += (c);

                if (Char.IsDigit(c))
                {
                    i++;
                    if (i >= ConfigCurrency.MaxDisplayedNumber)
                    {
                        break;
                    }
                }
            }

            return '$' + resultText + displayingHandler[translationID].m_Name;
        }


        public bool CanSpend(CurrencyType type, double amount)
        {
            return CanSpend((int)type, amount);
        }
        public bool CanSpend(int currencyID, double amount)
        {
            return GetCurrencyDataByID(currencyID).Amount >= amount;
        }


        public bool TrySpend(CurrencyType type, double amount, bool force = false)
        {
            return TrySpend((int)type, amount, force);
        }
        /// <summary>
        /// force skips the balance check, so the balance can drop below zero. An unknown id
        /// resolves to a detached handler, so nothing is kept.
        /// </summary>
        public bool TrySpend(int currencyID, double amount, bool force = false)
        {
            CurrencySubGSH data = GetCurrencyDataByID(currencyID);
            bool result = force || CanSpend(currencyID, amount);

            if (result)
            {
                data.Amount -= amount;
            }

            return result;
        }


        public void Add(CurrencyType type, double amount)
        {
            Add((int)type, amount);
        }
        public void Add(int currencyID, double amount)
        {
            GetCurrencyDataByID(currencyID).Amount += amount;
        }


        public double GetAmount(CurrencyType type)
        {
            return GetAmount((int)type);
        }
        public double GetAmount(int currencyID)
        {
            return GetCurrencyDataByID(currencyID).Amount;
        }


        public void SetAmount(CurrencyType type, double amount)
        {
            SetAmount((int)type, amount);
        }
        public void SetAmount(int currencyID, double amount)
        {
            GetCurrencyDataByID(currencyID).Amount = amount;
        }


        public IEnumerable<CurrencySubGSH> GetCurrenciesByCategory(CurrencyCategory category)
        {
            // Lazily maps each configured currency in the category to its saved handler, and the
            // lookups happen during enumeration.
            return ConfigCurrency.m_AvailableCurrencyHandlers.FindAll(ch => ch.ContainsCategory(category)).Select(ch => GetCurrencyDataByID(ch.Id));
        }
        #endregion

        public CurrencySubGSH Get(CurrencyType type)
        {
            return Get((int)type);
        }
        public CurrencySubGSH Get(int currencyID)
        {
            return GetCurrencyDataByID(currencyID);
        }

        public CurrencySubGSH this[int key] => Get(key);
        public CurrencySubGSH this[CurrencyType key] => Get((int)key);

        public string GetFormatted(CurrencyType type)
        {
            return GetDisplayForm(Get(type).Amount);
        }
    }
}
