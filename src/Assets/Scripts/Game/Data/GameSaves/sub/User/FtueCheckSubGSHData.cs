/*
 * Serializable save record for one FTUE check: its type, how many validations have been counted
 * and whether it is complete.
 */
using System;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using Assets.Scripts.Game.Data.GameConfigurations.FTUE;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
	[Serializable]
	public class FtueCheckSubGSHData : GameSaveData
	{
		public FtueCheckTypes m_Type;
		public int m_Progress;
		public bool m_Completed;
	}
}
