/*
 * Serializable save record behind ServicesSubGSH; a new record starts with the app rating popup
 * enabled and the NP popup state set to Accepted.
 */
using System;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using Assets.Scripts.Game.ViewController.Popups.NPPopup;

namespace Assets.Scripts.Game.Data.GameSaves.sub
{
	[Serializable]
	public class ServicesSubGSHData : GameSaveData
	{
		public int m_NumberOfAppRatingDisplayed;
		public float m_LastAppRatingPopupDisplayedTime;

		public int m_NbNPPopupShown = 0;
	    public long m_LastimeNPPopupShown;
		public bool m_IsAppRatingPopupActivated = true;
        public NPPopupView.NPPopupStates m_NPPopupStates  = NPPopupView.NPPopupStates.Accepted;


	}
}
