/*
 * Debug GUI panel that keeps a capped history of log messages tagged with group keys. Analytics
 * events feed it through a subscription made in the constructor and dropped in the finalizer.
 * OnGUI draws a paged row of group buttons, a scrolling list of the shown entries, and a bottom
 * detail button. Clicking a group filters the list, and clicking an entry copies its text into the
 * detail button, which passes it to MiscTP.TestShare.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LorriTra.Addons.Scripts.Services.Analytics;
using Assets.LorriTra.Addons.Scripts.Services.Misc;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using UnityEngine;

namespace Assets.Scripts.Game.MediatorControllers.MediatorGUI
{
	public class ConsoleLogMC : MediatorController
	{
		private class LogData
		{
			public string   m_Content;
			public string[] m_Keys;
		}

		private Vector2 m_ScrollLogPos;

		/// <summary>
		/// Oldest entry first. LogMessage drops entries from the front once the count passes
		/// MaxLogs.
		/// </summary>
		private List<LogData> m_Logs   = new List<LogData>();
		private List<string>  m_Groups = new List<string>();

		/// <summary>
		/// Number of group buttons per page, and also the step used by the "&gt;&gt;" paging
		/// button.
		/// </summary>
		private int m_SelectGroupButton = 5;
		private int m_SelectGroupHeight = 10;
		private int m_LogDetailSize     = 6;

		private List<LogData> m_DisplayedList = new List<LogData>();
		private string        m_SelectedGroup = "";

		private string m_SelectedLogContent = "";

		private int   m_GroupSelectIndex;
		private const int MaxLogs = 200;

		public ConsoleLogMC(ContextMC context) : base(context)
		{
			GUIName    = "Log";
			EnabledGUI = true;
			Services.Get<AnalyticsTP>().OnEventSent += AnalyticsEventSent;
		}

		public override void OnDisplay()
		{
			base.OnDisplay();
			// Points the view at m_Logs itself rather than a copy, so messages logged while no
			// group is selected appear without refiltering.
			m_DisplayedList     = m_Logs;
			m_GroupSelectIndex  = 0;
			m_SelectedGroup = "";
		}

		public override void OnGUI(MediatorControllerGUI infos)
		{
			base.OnGUI(infos);
			//Background
			var rect = new Rect(infos.m_UniversalMargin, infos.m_IdealSize);
			GUI.Box(rect, "");

			DrawSelectGroup(infos);
			infos.boxStyle.alignment = TextAnchor.MiddleLeft;
			// With an ideal height of 1000, the group row is 100 high. The log area starts 100
			// lower and shrinks by 130, and the detail row below it is 1000/6 - 10, about 157
			// high.
			rect.height              -= infos.m_IdealSize.y / m_SelectGroupHeight + 30;
			rect.y                   += infos.m_IdealSize.y / m_SelectGroupHeight;

			Drawlog(rect, infos);
			rect.y      += rect.height;
			rect.height =  infos.m_IdealSize.y / m_LogDetailSize - 10;

			if(GUI.Button(rect, m_SelectedLogContent, infos.boxStyle))
				Services.Get<MiscTP>().TestShare(null, m_SelectedLogContent);

			infos.boxStyle.alignment = TextAnchor.MiddleCenter;
		}

		private void DrawSelectGroup(MediatorControllerGUI infos)
		{
			var rect = new Rect(infos.m_UniversalMargin, new Vector2(infos.m_IdealSize.x / 5, infos.m_IdealSize.y / m_SelectGroupHeight));
			if(m_Groups.Count > m_SelectGroupButton)
			{
				if(GUI.Button(new Rect(0, rect.y, infos.m_UniversalMargin.x, rect.height), ">>", infos.boxStyle))
				{
					// Moves ahead one page and wraps to 0 once the next page would start past the
					// end. With 12 groups the index goes 0, 5, 10, 0.
					m_GroupSelectIndex = m_GroupSelectIndex + m_SelectGroupButton >= m_Groups.Count ? 0 : m_GroupSelectIndex + m_SelectGroupButton;
				}
			}


			for(var index = m_GroupSelectIndex; index < m_GroupSelectIndex + m_SelectGroupButton; index++)
			{
				if(index >= m_Groups.Count)
					break;
				// The button of the group already selected is greyed out.
				GUI.enabled = m_SelectedGroup != m_Groups[index];
				if(GUI.Button(rect, m_Groups[index], infos.boxStyle))
				{
					m_SelectedGroup = m_Groups[index];
					// The filter builds a new list, so later messages reach it only through the
					// add in LogMessage.
					m_DisplayedList = m_Logs.FindAll(data => data.m_Keys.Contains(m_SelectedGroup));
				}

				rect.x += rect.width;
			}


			GUI.enabled = true;
		}

		private void Drawlog(Rect space, MediatorControllerGUI infos)
		{
			// Each row is a twentieth of the screen height, and the scroll content is one row per
			// shown entry.
			var rect = new Rect(0, 0, space.width, Screen.height / 20);
			m_ScrollLogPos = GUI.BeginScrollView(space, m_ScrollLogPos,
			                                     new Rect(0, 0, space.width, rect.height * m_DisplayedList.Count));
			// Walks backwards so the newest entry is drawn at the top.
			for(var index = m_DisplayedList.Count - 1; index >= 0; index--)
			{
				var data = m_DisplayedList[index];
				if(GUI.Button(rect, data.m_Content, infos.boxStyle))
					m_SelectedLogContent = data.m_Content;

				rect.y += rect.height;
			}

			GUI.EndScrollView();
		}

		public void LogMessage(string message, params string[] groups)
		{
			var data = new LogData
			{
				m_Content = message,
				m_Keys    = groups
			};
			m_Logs.Add(data);
			foreach(var key in groups)
			{
				if(!m_Groups.Contains(key))
					m_Groups.Add(key);
			}

			// A new entry joins the current view only if one of its groups is the selected group.
			if(groups.Contains(m_SelectedGroup) && Log)
				m_DisplayedList.Add(data);
			// Removes one entry per call, so the history stays at MaxLogs once full.
			if(MaxLogs < m_Logs.Count)
				m_Logs.RemoveAt(0);
		}

		public void AnalyticsEventSent(string eventRecap)
		{
			LogMessage(eventRecap, "Analytics");
		}

		~ConsoleLogMC()
		{
			Services.Get<AnalyticsTP>().OnEventSent -= AnalyticsEventSent;
		}
	}
}
