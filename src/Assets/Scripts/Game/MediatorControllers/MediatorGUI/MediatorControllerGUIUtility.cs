/*
 * Debug header that is always displayed and drawn before other mediator GUIs. It shows the user's
 * SC, the selected club's rating, and the user's level and XP. It also draws a row of numbered
 * buttons that choose which active club is stored as the shared selection in the GUI infos.
 */
using Assets.LorriTra.Addons.Scripts.Data.Currency;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.Scripts.Game.Data.GameSaves;
using UnityEngine;

namespace Assets.Scripts.Game.MediatorControllers.MediatorGUI
{
	public class MediatorControllerGUIUtility : MediatorController
	{
		// DomainSpecific
		private GlobalGSH                     GlobalData { get; }
		protected CurrencyContainerSubGSH    Currencies { get; }

		public MediatorControllerGUIUtility(ContextMC context) : base(context)
		{
			ExecutionOrder = -1; //Execute before everything else to draw gui
			AlwaysDisplayGUI = true;
			GlobalData = GameSave.GetGSH<GlobalGSH>();
			Currencies  = GlobalData.User.Currency;
		}

		public override void OnGUI(MediatorControllerGUI infos)
		{
			base.OnGUI(infos);
			if(!MediatorControllerGroup.m_GUIEnabled || !infos.GUIEnabled) //Not appear in build
				return;
			// Defaults the selection to the first active club, which requires at least one to
			// exist.
			if(infos.m_SelectedClub == null)
				infos.m_SelectedClub = GlobalData.m_ActiveClubsHandlers[0];
			// Reserves the top tenth of the screen, where this header is drawn, as the margin
			// other panels start below.
			infos.m_UniversalMargin.y = Screen.height * 0.1f;
			var buttonWidth = Screen.width / 3;
			var rect = new Rect(0, 0, buttonWidth, 60);
			GUI.Box(rect, "SC : " + Currencies.GetDisplayForm(GlobalData.User.Currency.GetAmount(CurrencyType.SC)),
			        infos.boxStyle);
			rect.x += buttonWidth;
			GUI.Box(rect,
			        "Club rate : " + infos.m_SelectedClub.Rating
			        + " \n " + GlobalData.User.Level
			        + " (" + GlobalData.User.Currency.GetAmount(CurrencyType.XP) + " XP)", infos.boxStyle);
			var pos = new Vector2(0, 60);
			var rect2 = new Rect(pos, new Vector2(Screen.width * 0.05f, Screen.width * 0.05f));
			GUI.Box(new Rect(pos, new Vector2(100, rect2.height)), "club :", infos.boxStyle);
			for(var i = 0; i < GlobalData.m_ActiveClubsHandlers.Count; i++)
			{
				// Buttons follow the 100-pixel label, each a square 5% of the screen width across.
				// At 1080 wide each is 54 pixels, so button 2 starts at 208.
				rect2.x   = pos.x + 100 + rect2.width * i;
				GUI.enabled = infos.m_SelectedClub != GlobalData.m_ActiveClubsHandlers[i];
				GUI.color   = infos.m_SelectedClub == GlobalData.m_ActiveClubsHandlers[i] ? infos.okColor : infos.normalColor;
				if(GUI.Button(rect2, i + "", infos.boxStyle))
					infos.m_SelectedClub = GlobalData.m_ActiveClubsHandlers[i];
			}

			// Restores the GUI color and enabled state so later GUI calls are not tinted or
			// disabled.
			GUI.color   = infos.normalColor;
			GUI.enabled = true;
		}
	}
}
