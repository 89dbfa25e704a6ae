/*
 * Exposes the saved bookkeeping for the NP popup and the app rating popup as read-write properties
 * over ServicesSubGSHData. Every property writes straight through to the save record. Only the NP
 * popup state also raises an event, and only when the new value differs from the stored one.
 */
using System;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using static Assets.LorriTra.Core.Scripts.DataSystem.GlobalDataManager;
using Assets.Scripts.Game.ViewController.Popups.NPPopup;

namespace Assets.Scripts.Game.Data.GameSaves.sub
{
	public class ServicesSubGSH : ModelSubGSH<ServicesSubGSHData, LocalUserGSH>
	{
		public int NbNPPopupShown
		{
			get { return Data.m_NbNPPopupShown; }
			set { Data.m_NbNPPopupShown = value; }
		}


        public event Action<NPPopupView.NPPopupStates> OnNPPopupStateChange;
	    public long LastimeNPPopupShown
	    {
	        get { return Data.m_LastimeNPPopupShown; }
	        set { Data.m_LastimeNPPopupShown = value; }
	    }
        public NPPopupView.NPPopupStates NPPopupStates
	    {
	        get { return Data.m_NPPopupStates; }
	        set
	        {
	            // The old value is read before the write, so setting the same state again raises
	            // no OnNPPopupStateChange.
	            var lastNpState = Data.m_NPPopupStates;
                Data.m_NPPopupStates = value;
                if (lastNpState != value)
	            {
	                OnNPPopupStateChange?.Invoke(value);
	            }
	        }
	    }

        // -> AppRatingPopup
        public float LastAppRatingPopupDisplayedTime
		{
			// Stored as a float, unlike the long used for the NP popup time.
			get { return Data.m_LastAppRatingPopupDisplayedTime; }
			set { Data.m_LastAppRatingPopupDisplayedTime = value; }
		}
		
		public int NumberOfAppRatingDisplayed
		{
			get { return Data.m_NumberOfAppRatingDisplayed; }
			set { Data.m_NumberOfAppRatingDisplayed = value; }
		}



		public bool IsAppRatingPopupActivated
		{
			get { return Data.m_IsAppRatingPopupActivated; }
			set { Data.m_IsAppRatingPopupActivated = value; }
		}
		// <-

		public ServicesSubGSH(ServicesSubGSHData data, DataContext context, LocalUserGSH mainHandler) : base(data, context, mainHandler)
		{
		}
	}
}
