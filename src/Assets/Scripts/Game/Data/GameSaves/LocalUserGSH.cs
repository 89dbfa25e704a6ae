/*
 * Holds per-device user settings and statistics, such as audio volumes and toggles, language, GDPR
 * and notification consent, install date, play time, ad and attribution data, and progress-event
 * markers. Values are stored in LocalUserGSHData. Volume, toggle and consent setters raise their
 * events only on a real change. BuildSubHandlers must run before HasNotifications is used, because
 * that property reads the services sub-handler it builds. It also pushes the saved time offset
 * into DorrobexDate and starts the play-time clock that RecordUpTime reads.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.ViewController.Popups.NPPopup;


using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;

using Assets.LorriTra.Core.Scripts.Utils.Time;

using UnityEngine;
using Time = UnityEngine.Time;

namespace Assets.Scripts.Game.Data.GameSaves
{
	[CreateAssetMenu(fileName = "LocalUserGSH", menuName = "Data/GameSave/LocalUserGSH")]
	public class LocalUserGSH : ModelGSH<LocalUserGSHData>
	{
		/// <summary>
		/// Realtime in seconds when uptime was last counted, reset by BuildSubHandlers and
		/// RecordUpTime.
		/// </summary>
		public float RecordOriginTime;
		public ServicesSubGSH Services { get; private set; }

		public event Action<float> OnMusicVolumeChange;
		public event Action<bool> OnMusicVolumeStateChange;

		public event Action<float> OnSFXVolumeChange;
		public event Action<bool> OnSFXVolumeStateChange;
		
		public event Action<bool> OnNotificationsStateChange;
		public event Action <GDPRState>OnGDPRStateChanged;
		
		

		public override void BuildSubHandlers()
		{
			base.BuildSubHandlers();
			// The offset is saved in milliseconds and turned into ticks at 10,000 per millisecond,
			// so 60000 gives a 60-second shift of DorrobexDate.
			DorrobexDate.DeltaTime = new TimeSpan(Data.m_DeltaCheatTime * TimeSpan.TicksPerMillisecond);
			
			// Starts the uptime clock at load so that time before loading is not added to
			// TotalTimePlayed.
			RecordOriginTime = Time.realtimeSinceStartup;
			Services = new ServicesSubGSH(Data.m_ServicesData, Context, this).BuildData<ServicesSubGSH>();
		}

		public GameSaveStateType State
		{
			get { return Data.m_State;}
			set {Data.m_State = value;}
		}
		
		public GDPRState GDPRState
		{
			get { return Data.m_GDPRState; }
			set
			{
				GDPRState previous = Data.m_GDPRState;
				Data.m_GDPRState = value;
				if (previous != value)
				{
					OnGDPRStateChanged?.Invoke(value);
				}
			}
		}

		public string LanguageKey
		{
			get { return Data.m_LanguageKey; }
			set { Data.m_LanguageKey = value; }
		}

		public float MusicVolume
		{
			get { return Data.m_MusicVolume; }
			set
			{
				float previous = Data.m_MusicVolume;
				Data.m_MusicVolume = value;
				// The exact float comparison means any tiny difference, such as 0.5 to 0.5001,
				// raises OnMusicVolumeChange.
				if (previous != value)
				{
					OnMusicVolumeChange?.Invoke(value);
				}
			}
		}

		public float SFXVolume
		{
			get { return Data.m_SFXVolume; }
			set
			{
				float previous = Data.m_SFXVolume;
				Data.m_SFXVolume = value;
				if (previous != value)
				{
					OnSFXVolumeChange?.Invoke(value);
				}
			}
		}

		public long DeltaCheatTime
		{
			get { return Data.m_DeltaCheatTime; }
			set { Data.m_DeltaCheatTime = value; 
				// The offset is applied to DorrobexDate at once, so dates read afterwards are
				// shifted without a rebuild.
				DorrobexDate.DeltaTime = new TimeSpan(Data.m_DeltaCheatTime * TimeSpan.TicksPerMillisecond);
			}
		}
		
		public bool HasMusic
		{
			get { return Data.m_HasMusic; }
			set 
			{
				bool previous = Data.m_HasMusic;
				Data.m_HasMusic = value;
				if (previous != value)
				{
					OnMusicVolumeStateChange?.Invoke(value);
				} 
			}
		}
		
		public bool HasNotifications
		{
			// Nothing is stored in Data here; the value comes from Services, and any state other
			// than Accepted reads as false.
			get { return Services.NPPopupStates == NPPopupView.NPPopupStates.Accepted; }
			set
			{
				bool previous = HasNotifications;
				// Writing false always stores Refused, so a state that was neither Accepted nor
				// Refused is replaced by Refused without raising the event.
				Services.NPPopupStates = value ? NPPopupView.NPPopupStates.Accepted : NPPopupView.NPPopupStates.Refused;
				if (previous != value)
				{
					OnNotificationsStateChange?.Invoke(value);
				}
			}
		}

		public bool HasSFX
		{
			get { return Data.m_HasSFX; }
			set
			{
				bool previous = Data.m_HasSFX;
				Data.m_HasSFX = value;
				if (previous != value)
				{
					OnSFXVolumeStateChange?.Invoke(value);
				}
			}
		}

		public override object GenerateNewSave(NewSaveOption newSaveOption)
		{
			switch (newSaveOption)
			{
				// A new user replaces the whole data object, resetting every setting and statistic
				// to its defaults.
				case NewSaveOption.NewUser :
					Data = new LocalUserGSHData();
					return Data;
				case NewSaveOption.UserRestart :
					// A restart keeps the existing data and only marks its state.
					Data.m_State = GameSaveStateType.Restart;
					return Data;
				default :
					// Other options return a fresh object without assigning it to Data.
					return new LocalUserGSHData();
			}
		}
		
		public int CalendarTimePlayed
		{
			get
			{
				// A missing or zero install date is set to now, so the count starts from today.
				if (Data.m_InstallDate <= 0)
					Data.m_InstallDate = DorrobexDate.NowLong;
				return DorrobexDate.NbDaysSinceLong(Data.m_InstallDate);
			}
		}

		public long InstallDate => Data.m_InstallDate;
		public int TotalAdsWatched => Data.m_TotalAdsWatched;

		public void AdWatchedWithSuccess()
		{
			Data.m_TotalAdsWatched++;
		}

		public float TotalTimePlayed
		{
			get => Data.m_TotalTimePlayed;
			set => Data.m_TotalTimePlayed = value;
		}

		public void RecordUpTime()
		{
			// Example: origin 100 s and now 160 s adds 60 s; the origin then moves to 160, so a
			// later call at 190 s adds only 30 s.
			float newUpTime = Time.realtimeSinceStartup - RecordOriginTime;
			TotalTimePlayed += newUpTime;
			RecordOriginTime = Time.realtimeSinceStartup;
		}

		public string AttrAdNetwork
		{
			get =>  Data.m_AttrAdNetwork;
			set => Data.m_AttrAdNetwork = value;
		}

		public string AttrAdvertisingId
		{
			get =>  Data.m_AttrAdvertisingId;
			set => Data.m_AttrAdvertisingId = value;
		}
        
		public string AttrCampaignId
		{
			get =>  Data.m_AttrCampaignId;
			set => Data.m_AttrCampaignId = value;
		}
        
		public string UnityAdvertisingID
		{
			get =>  Data.m_UnityAdvertisingID;
			set => Data.m_UnityAdvertisingID = value;
		}

		public bool IsTestDevice
		{
			get => Data.m_IsTestDevice;
			set => Data.m_IsTestDevice = value;
		}

		public bool ProgressEventHasBeenTriggered(int eventId)
		{
			// A list that was never created means no event has fired yet.
			return Data.m_ProgressionEventsTriggered != null && Data.m_ProgressionEventsTriggered.Contains(eventId);
		}

		public void ProgressEventTriggered(int eventId)
		{
			// The list has no initializer, so it is created on first use.
			if (Data.m_ProgressionEventsTriggered == null)
			{
				Data.m_ProgressionEventsTriggered = new List<int>();
			}
			// Ids are kept unique, so marking the same event twice leaves one entry.
			if (!Data.m_ProgressionEventsTriggered.Contains(eventId))
			{
				Data.m_ProgressionEventsTriggered.Add(eventId);
			}
		}

		public int Stats_PlayerCardRankMax
		{
			get =>  Data.m_PlayerCardRankMax;
			set => Data.m_PlayerCardRankMax = value;
		}
		
		public int Stats_NbAdsWatchedThisDay
		{
			get => Data.m_NbAdsWatchedThisDay;
			set => Data.m_NbAdsWatchedThisDay = value;
		}
		
		public int Stats_LastDateAdsWatched
		{
			get =>  Data.m_LastDateAdsWatched;
			set => Data.m_LastDateAdsWatched = value;
		}
		
		public int Stats_NbIncomeCollections
		{
			get =>  Data.m_NbIncomeCollections;
			set => Data.m_NbIncomeCollections = value;
		}
		
		public int Stats_NbClubDetailsScreenDisplayed
		{
			get =>  Data.m_NbClubDetailsScreenDisplayed;
			set => Data.m_NbClubDetailsScreenDisplayed = value;
		}
		
		public int Stats_NbSkillsUpgradesDone
		{
			get =>  Data.m_NbSkillsUpgradesDone;
			set => Data.m_NbSkillsUpgradesDone = value;
		}
	}
	
	[System.Serializable]
	public class LocalUserGSHData : GameSaveData
	{
		public long m_DeltaCheatTime;
		public long m_InstallDate;
		
		public bool m_IsTestDevice;
		public string m_UnityAdvertisingID;
		public float m_TotalTimePlayed;
		public int m_TotalAdsWatched;
		
		public string m_AttrAdNetwork;
		public string m_AttrCampaignId;
		public string m_AttrAdvertisingId;
		public List<int> m_ProgressionEventsTriggered;
		
		
		
		//Trace event
		public int m_PlayerCardRankMax;
		public int m_LastDateAdsWatched;
		public int m_NbAdsWatchedThisDay;
		public int m_NbIncomeCollections;
		public int m_NbClubDetailsScreenDisplayed;
		public int m_NbSkillsUpgradesDone;

		
		/// <summary>
		/// Defaults for a new device: full volume, music and SFX on, GDPR not yet viewed.
		/// </summary>
		public GameSaveStateType m_State = GameSaveStateType.NewUser;
		public string m_LanguageKey = "";
		public float m_MusicVolume = 1;
		public bool m_HasMusic = true;
		public float m_SFXVolume = 1;
		public bool m_HasSFX = true;
		public GDPRState m_GDPRState = GDPRState.Notviewed;
		public ServicesSubGSHData m_ServicesData = new ServicesSubGSHData();
		public LocalUserGSHData()
		{
			// Stamped at creation; CalendarTimePlayed counts the days from this value.
			m_InstallDate = DorrobexDate.NowLong;
		}
	}
}
