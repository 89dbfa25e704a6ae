/*
 * Exposes saved counters for collects, detail screens and the frenzy tutorial, and keeps in-memory
 * session timing that is not written to the save. The constructor sets the swipe, helper and tap
 * timestamps to the current time. The three elapsed values therefore start near zero and grow
 * until callers move those timestamps.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.LorriTra.Core.Scripts.Utils.Time;

namespace Assets.Scripts.Game.Data.GameSaves.sub.User
{
	public class UserInfosSubGSH : ModelSubGSH<UserInfosSubGSHData, GlobalGSH>
	{
		public UserInfosSubGSH(UserInfosSubGSHData data, DataContext context, GlobalGSH mainHandler) : base(data, context, mainHandler)
		{
			this.LastTimeSwiping = DorrobexDate.NowLong;
			this.LastHelpersEnd = this.LastTimeSwiping;
			this.LastUserTap = this.LastTimeSwiping;
		}


		public int PlayerCollectNumb
		{
			get { return this.Data.m_PlayerCollectNumb; }
			set { this.Data.m_PlayerCollectNumb = value; }
		}

		public int PlayerDetailsOpened
		{
			get { return this.Data.m_PlayerDetailsOpened; }
			set { this.Data.m_PlayerDetailsOpened = value; }
		}

		public int ClubDetailsOpened
		{
			get { return this.Data.m_ClubDetailsOpened; }
			set { this.Data.m_ClubDetailsOpened = value; }
		}

		public int NbFrenzyTutorialShown
		{
			get { return this.Data.m_NbFrenzyTutorialShown; }
			set { this.Data.m_NbFrenzyTutorialShown = value; }
		}

		//NOT SET IN USER INFOS CAUSE NOT NEEDED
		public long LastTimeSwiping;
		public long LastHelpersEnd;
		public long LastUserTap;
		public float TimePlayedInCurrentSession;
		public long SessionStartingTime;
		//NOT SET IN USER INFOS
		public long SessionStartingTime_SinceLaunchOrAFKPopup;

		public void RecordSessionTime()
		{
			// Relies on a caller having set SessionStartingTime. The long difference is stored in
			// a float, which rounds large values.
			TimePlayedInCurrentSession = (DorrobexDate.NowLong - SessionStartingTime);
		}
		
		/// <summary>
		/// All three values are in the units of NowLong.
		/// </summary>
		public long ElapsedTimeWithoutSwiping => (DorrobexDate.NowLong - LastTimeSwiping);
		public long ElapsedTimeHelper => (DorrobexDate.NowLong - LastHelpersEnd);
		public long ElapsedTimeUserTap => (DorrobexDate.NowLong - LastUserTap);
	}
}
