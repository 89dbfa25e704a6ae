/*
 * Holds the game-wide save state and wraps parts of it in sub-handlers for the active clubs, the
 * global timed boost, first-time-user progress, the user inventory and the user infos. The
 * serialized values live in GlobalGSHData, and the properties here read and write that object
 * directly. Some setters raise an event only when the stored value really changes.
 * BuildSubHandlers must run after Data is set, because every sub-handler is built from a piece of
 * Data; GenerateNewSave follows that order for a fresh game.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Game.Data.GameConfigurations.AdsService;
using Assets.Scripts.Game.Data.GameConfigurations.Globals;
using Assets.Scripts.Game.Data.GameConfigurations.PlayerGeneration;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using Assets.Scripts.Game.Data.GameSaves.sub.User;
using Assets.Scripts.Utils.Data;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;

using UnityEngine;

using Assets.LorriTra.Core.Scripts.Utils.Time;

namespace Assets.Scripts.Game.Data.GameSaves
{
	[CreateAssetMenu(fileName = "GlobalGSH", menuName = "Data/GameSave/GlobalGSH")]
	public class GlobalGSH : ModelGSH<GlobalGSHData>
	{
		public UserSubGSH User { get; private set; }
		public UserInfosSubGSH UserInfos { get; private set; }
		public FtueSubGSH Ftue { get; private set; }
		
		/// <summary>
		/// Raised with the new index only when the stored index differs from the old one, so
		/// assigning the same value twice notifies once.
		/// </summary>
		public event Action<int> OnGlobalBoostProgressChange;
		public int GlobalBoostIndex
		{
			get {return Data.m_GlobalBoostIndex;}
			set
			{
				int previous = Data.m_GlobalBoostIndex;
				Data.m_GlobalBoostIndex = value;
				if (previous != value)
				{
					OnGlobalBoostProgressChange?.Invoke(value);
				}
			}
		}

		/// <summary>
		/// One handler per entry of Data.m_ActiveClubs, in the same order; rebuilt by
		/// BuildSubHandlers, so it holds handlers over the old data until that runs again.
		/// </summary>
		public List<ClubSubGSH> m_ActiveClubsHandlers;
		public int ActiveClubCount => m_ActiveClubsHandlers.Count;

		public TimedBoostSubGSH GlobalBoost { get; private set; }

		public event Action OnAfkTimeChanged;
		public DateTime LastUserPresenceDate
		{
			get => DorrobexDate.LongToDate(Data.m_LastUserPresenceDate);
			set => Data.m_LastUserPresenceDate = DorrobexDate.SerializeDate(value);
		}

		public double AfkRevenueAmount
		{
			get { return Data.m_AfkRevenueAmount; }
			set
			{
				Data.m_AfkRevenueAmount = value;
			}
		}

		public double AfkTime
		{
			get { return Data.m_AfkTime; }
			set
			{
				double previous = Data.m_AfkTime;
				Data.m_AfkTime = value;
				// Zero or negative values are stored silently: 0 to 30 raises OnAfkTimeChanged,
				// while 30 to 0 only writes the field.
				if (previous != value && value > 0)
				{
					OnAfkTimeChanged?.Invoke();
				}
			}
		}

		public override void BuildSubHandlers()
		{
			base.BuildSubHandlers();

			// Every club handler is created before any of them runs BuildData, so the list is
			// complete when each one builds.
			m_ActiveClubsHandlers = Data.m_ActiveClubs.Select(data => new ClubSubGSH(data, Context, this)).ToList();
			m_ActiveClubsHandlers.ForEach(gsh => gsh.BuildData<ClubSubGSH>());

			GlobalBoost = new TimedBoostSubGSH(Data.m_GlobalBoost).BuildData<TimedBoostSubGSH>();
			// The factor comes from the ads configuration and is not saved, so it is applied again
			// on every build.
			GlobalBoost.BoostFactor = Config.GetCH<AdsServiceCH>().m_ContextVariablesHandler.GlobalBoostFactor;
			
			Ftue = new FtueSubGSH(Data.m_FtueState, Context, this).BuildData<FtueSubGSH>();

			User = new UserSubGSH(Data.m_UserInventory, Context, this).BuildData<UserSubGSH>();
			UserInfos = new UserInfosSubGSH(Data.m_UserInfos, Context, this).BuildData<UserInfosSubGSH>();
		}

		public override object GenerateNewSave(NewSaveOption newSaveOption)
		{
			GlobalGSHData data = new GlobalGSHData();
			EconomicGlobalCH economicGlobalCh = Config.GetCH<EconomicGlobalCH>();
			PlayerGenerationCH playerGenerationCh = Config.GetCH<PlayerGenerationCH>();
			for (int i = 0; i < economicGlobalCh.ClubAtStart; i++)
			{
				// Clubs get ids 1 to ClubAtStart, so with ClubAtStart = 3 the ids are 1, 2 and 3,
				// each with a random country from the player-generation config.
				ClubSubGSHData clubSubGshData = new ClubSubGSHData(i + 1, 0, playerGenerationCh.GetRandomClubCountry());
				clubSubGshData.m_Appearance.m_ClubColors = new string[] {"#000000FF","#000000FF","#000000FF"};
				data.m_ActiveClubs.Add(clubSubGshData);
			}

			data.m_UserInventory = new UserInventorySubGSHData();
			
			// Data is assigned before BuildSubHandlers because the handlers wrap the new data's
			// sub-objects.
			Data = data;
			
			BuildSubHandlers();
			
			return data;
		}

		public ClubSubGSH GetClubOfAPlayer(PlayerSubGSH playerHandler)
		{
			// Returns the first active club whose m_AvailablePlayers lookup matches playerHandler,
			// or null when no club does.
			return m_ActiveClubsHandlers.Find(gsh => gsh.m_AvailablePlayers.Find(subGSH => subGSH == playerHandler));
		}
	}
	
	[System.Serializable]
	public class GlobalGSHData : GameSaveData
	{
		public long m_LastUserPresenceDate;
		public double m_AfkRevenueAmount;
		public double m_AfkTime;
		public TimedBoostSubGSHData m_GlobalBoost = new TimedBoostSubGSHData(0L, 0L, 0f);
		public int m_GlobalBoostIndex;
		public List<ClubSubGSHData> m_ActiveClubs = new List<ClubSubGSHData>();
		public UserInventorySubGSHData m_UserInventory = new UserInventorySubGSHData();
		public FtueSubGSHData m_FtueState = new FtueSubGSHData();
		public UserInfosSubGSHData m_UserInfos = new UserInfosSubGSHData();

		public GlobalGSHData()
		{
			// Stamping the current time means a fresh save starts with its last presence at
			// creation.
			m_LastUserPresenceDate = DorrobexDate.NowLong;
		}
	}
}
