/*
 * Serializable FTUE save record: one entry per check, filled in by FtueSubGSH.BuildData, and an
 * overall completion flag.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
	[Serializable]
	public class FtueSubGSHData : GameSaveData
	{
		public List<FtueCheckSubGSHData> m_FtueChecks = new List<FtueCheckSubGSHData>();
		public bool m_FtueCompleted;
	}
}
