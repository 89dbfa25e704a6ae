/*
 * Serializable save record for one player, read and written through PlayerSubGSH. The constructor
 * stamps both the revenue time and the collect time with the current time and starts every skill
 * at level 1. Rank comes from the caller, and level keeps its default of 1.
 */
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs;
using Assets.Scripts.Game.Data.GameConfigurations.Clubs.sub;
using Assets.Scripts.Game.Data.GameConfigurations.Players;
using UnityEngine;
using Assets.Scripts.Game.Data.GameConfigurations.Players.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameConfigurations.Team.sub;
using Assets.LorriTra.Addons.Scripts;

namespace Assets.Scripts.Game.Data.GameSaves.sub
{
	[Serializable]
	public class PlayersSubGSHData : GameSaveData
	{
		public string m_Name;
		public string m_FirstName;
		public int m_Rank;
		public int m_Xp;
		/// <summary>
		/// Starting at 1 keeps Level - 1 non-negative in the star-step calculations.
		/// </summary>
		public int m_Level = 1;
		public int m_FakeRating;
		public int m_JerseyNumber;
		public int m_Rating;
		public string m_Country;
		public long m_LastGenerationRevenue;
		public long m_LastCollectDate;
		public double m_AvailableAmount;
		public PlayerAppearance m_Appearance;
		public List<int> m_Skills = new List<int>();

		public PlayersSubGSHData(int rank, string name, string firstName, PlayerAppearance appearance)
		{
			m_Name = name;
			m_FirstName = firstName;
			m_Rank = rank;
			m_LastGenerationRevenue = DorrobexDate.NowLong;
			m_LastCollectDate = DorrobexDate.NowLong;
			m_Appearance = appearance;
			// This count sets SkillCount, and so how many position factors ComputeRating reads.
			for (int i = 0; i < SpecificGlobals.NumberOfSkillsPerPlayer; i++)
			{
				m_Skills.Add(1);
			}
		}
	}
}
