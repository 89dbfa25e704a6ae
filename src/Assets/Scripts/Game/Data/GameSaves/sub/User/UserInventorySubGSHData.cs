/*
 * Serializable save record behind UserSubGSH: the user's currency container, an XP lock flag, and
 * the level and player level factor, which both start at 1.
 */
using System;
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
	[Serializable]
	public class UserInventorySubGSHData : GameSaveData
	{
		public CurrencyContainerSubGSHData m_UserCurrenciesSub = new CurrencyContainerSubGSHData();

		public bool m_LockedXPGain = false;

		public int m_Level = 1;
		public int m_PlayerLevelFactor = 1;
	}
}
