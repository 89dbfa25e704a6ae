/*
 * Serializable save record of the user counters exposed by UserInfosSubGSH; all of them start at
 * zero.
 */
using System;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using Assets.LorriTra.Core.Scripts.Utils.Time;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
	[Serializable]
	public class UserInfosSubGSHData : GameSaveData
	{
		public int m_PlayerCollectNumb;
		public int m_PlayerDetailsOpened;
		public int m_ClubDetailsOpened;
		public int m_NbFrenzyTutorialShown;
	}
}
