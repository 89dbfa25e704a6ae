/*
 * Wraps the user inventory save record and exposes its level, player level factor and XP lock.
 * BuildData builds the currency sub-handler from the nested currency data. LevelUp depends on that
 * handler, because it clears the XP currency on every level-up.
 */
using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Action = System.Action;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
    public class UserSubGSH : ModelSubGSH<UserInventorySubGSHData, GlobalGSH>
    {
        #region Events
        public event Action<int> OnLevelUp;
        #endregion

        public int Level => Data.m_Level;

        /// <summary>
        /// Plain pass-through to the save record; setting it raises no event.
        /// </summary>
        public int PlayerLevelFactor
        {
            get { return Data.m_PlayerLevelFactor; }
            set { Data.m_PlayerLevelFactor = value; }
        }

        #region Subs
        public CurrencyContainerSubGSH Currency { get; private set; }
        #endregion
        #region Events

        public event Action<bool> OnXPLocked; 
        #endregion

        public bool LockedXPGain => Data.m_LockedXPGain;
        public UserSubGSH(UserInventorySubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context, mainHandler)
        {
        }

        #region Build Handlers
        protected override void BuildData()
        {
            base.BuildData();
            Currency = new CurrencyContainerSubGSH(Data.m_UserCurrenciesSub, Context, MainHandler).BuildData<CurrencyContainerSubGSH>();
        }
        #endregion

        #region LevelUp
        public void LevelUp(int amountOfLevel = 1)
        {
            Data.m_Level += amountOfLevel;
            // XP goes back to 0 through the currency handler, whatever number of levels is added.
            Currency.SetAmount(LorriTra.Addons.Scripts.Data.Currency.CurrencyType.XP, 0);
            OnLevelUp?.Invoke(amountOfLevel);
        }

        #endregion

        #region XPGainLock

        public void LockXPGain()
        {
            // The event is raised on every call, even when the flag already had this value.
            Data.m_LockedXPGain = true;
            OnXPLocked?.Invoke(true);
        }

        public void UnlockXPGain()
        {
            Data.m_LockedXPGain = false;
            OnXPLocked?.Invoke(false);
        }
		#endregion
	}
}
