/*
 * Creates one instance of each MediatorController subclass, orders them, and drives their
 * lifecycle. It calls Initialize after sorting, throttles Update with refreshTimeInMilliseconds,
 * forwards focus and pause, and draws an immediate-mode debug GUI. The controller list is shared
 * by reference with the ContextMC given to every controller, so controllers can find each other
 * through GetMC. The GUI puts a toggle button in the top-right corner and, when open, a column of
 * tabs below it. Opening it disables the EventSystem, and at most one tabbed controller is
 * selected at a time.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers.MediatorGUI;
using Assets.LorriTra.Core.Scripts.DataSystem;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Utils;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

namespace Assets.LorriTra.Core.Scripts.Router.Controller.Mediator
{
    public sealed class MediatorControllerGroup
    {
        /// <summary>
        /// Minimum gap between update rounds, measured in DorrobexDate.NowLong units. At 0, every
        /// Update call runs a round.
        /// </summary>
        public double refreshTimeInMilliseconds;

        readonly ContextMC m_Context;
        readonly EventSystem m_EventSystem;

        readonly List<MediatorController> m_ActiveMediators = new List<MediatorController>();

        public MediatorControllerGroup(RouterManipulator routerAccess, GlobalDataManager globalData, EventSystem eventSystem, Corouter corouter)
        {
            // The list is passed by reference. Initialize clears and refills this same list, so
            // the context always sees the current controllers.
            m_Context = new ContextMC(globalData, routerAccess, m_ActiveMediators, corouter);
            m_EventSystem = eventSystem;
        }

        /// <summary>
        /// Sets a margin of 10% of the screen on each side for the debug GUI layout.
        /// </summary>
        Vector2 IdealScreenSpaceFactor = new Vector2(0.1f, 0.1f);
        /// <summary>
        /// Holds -1 until Initialize stamps the start time.
        /// </summary>
        long m_LastTotalSeconds = -1;
        readonly MediatorControllerGUI m_GUIInfos = new MediatorControllerGUI();

        /// <summary>
        /// Static, so it is shared by every group. While it is false, OnGUI only keeps the panel
        /// closed.
        /// </summary>
        public static  bool m_GUIEnabled;
        // ------------------------------------------------------------------------------------------

        public T GetMC<T>() where T : MediatorController
        {
            // Returns the first controller that is a T or a subclass of T, or null.
            return m_ActiveMediators.Find(controller => controller is T) as T;
        }

        // ------------------------------------------------------------------------------------------
        public void Initialize(AsyncProcessReport report)
        {
            m_GUIInfos.InitStyles();

            m_LastTotalSeconds = DorrobexDate.NowLong;
            m_ActiveMediators.Clear();
            // Each type returned by GetAllInheritedTypes is instantiated with the context as its
            // only constructor argument.
            var list = typeof(MediatorController).GetAllInheritedTypes();
            for (int i = 0; i < list.Count; i++)
            {
                var controller = Activator.CreateInstance(list[i], m_Context) as MediatorController;
                m_ActiveMediators.Add(controller);
            }

            // Sorts by ascending ExecutionOrder. The comparer never returns 0, so equal orders get
            // no guaranteed relative order.
            m_ActiveMediators.Sort((controller, mediatorController) => controller.ExecutionOrder < mediatorController.ExecutionOrder ? -1 : 1);
            // Initialize runs only after every controller exists and is sorted, so any controller
            // can find another through GetMC at that point.
            m_ActiveMediators.ForEach(controller =>
            {
                controller.Initialize();
            });
            // Reports success unconditionally once every controller has initialized.
            report.CompleteProcess(ErrorTypes.OK);
        }
        // ------------------------------------------------------------------------------------------
        public void Update()
        {
            long ts = DorrobexDate.NowLong;

            // For example, with refresh 100 and last 1000, a call at 1050 is skipped. A call at
            // 1120 updates every controller with a delta of 120 and moves last to 1120.
            if (ts >= m_LastTotalSeconds + refreshTimeInMilliseconds)
            {
                for (int i = 0; i < m_ActiveMediators.Count; i++)
                {
                    // The delta measures time since the last completed round, not since the last
                    // call.
                    m_ActiveMediators[i].Update(ts - m_LastTotalSeconds);
                }

                m_LastTotalSeconds = ts;
            }
        }

        public void OnApplicationFocus(bool hasFocus)
        {
            for (int i = 0; i < m_ActiveMediators.Count; i++)
            {
                m_ActiveMediators[i].OnApplicationFocus(hasFocus);
            }
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            for (int i = 0; i < m_ActiveMediators.Count; i++)
            {
                m_ActiveMediators[i].OnApplicationPause(pauseStatus);
            }
        }

        public void OnGUI()
        {
            if (!m_GUIEnabled)
            {
                // Runs every GUI frame while disabled, which keeps the panel deselected and the
                // EventSystem enabled.
                ToggleMediatorControllersGUI(false);
                return;
            }

            m_GUIInfos.RefreshStyles();
            // On a 1920x1080 screen the margin is (192, 108) and the ideal size is (1536, 864),
            // the 80% left after both margins.
            m_GUIInfos.m_UniversalMargin = new Vector2(Screen.width * IdealScreenSpaceFactor.x, Screen.height * IdealScreenSpaceFactor.y);
            m_GUIInfos.m_IdealSize = new Vector2(Screen.width * (1f - IdealScreenSpaceFactor.x * 2f), Screen.height * (1f - IdealScreenSpaceFactor.y * 2f));
            DisplayMediatorControllerGUIChoice();


            for (int i = 0; i < m_ActiveMediators.Count; i++)
            {
                // A controller draws when its Log is true, which includes AlwaysDisplayGUI
                // controllers, and its GUI is enabled.
                if (m_ActiveMediators[i].Log)
                {
                    if (m_ActiveMediators[i].EnabledGUI) m_ActiveMediators[i].OnGUI(m_GUIInfos);
                }
            }
        }

        // ------------------------------------------------------------------------------------------
        void DisplayMediatorControllerGUIChoice()
        {
            // Makes a square button with side margin.x at the right edge, for example 192x192 at
            // x=1728 on a 1920-wide screen.
            var screenPos = new Vector2(Screen.width - m_GUIInfos.m_UniversalMargin.x, 0f);
            Rect tabRect = new Rect(screenPos, new Vector2(m_GUIInfos.m_UniversalMargin.x, m_GUIInfos.m_UniversalMargin.x));

            if (GUI.Button(tabRect, m_GUIInfos.GUIEnabled ? "-" : "+"))
            {
                ToggleMediatorControllersGUI(!m_GUIInfos.GUIEnabled);
            }

            if (!m_GUIInfos.GUIEnabled)
            {
                return;
            }

            // ------------------------------------------------------
            int i = 1;
            // Tabs stack below the toggle button, with row i starting at i times margin.x.
            for (int index = 0; index < m_ActiveMediators.Count; index++)
            {
                MediatorController controller = m_ActiveMediators[index];

                // AlwaysDisplayGUI controllers get no tab and neither do disabled ones. The
                // counter advances only for drawn tabs, so the rows leave no gaps.
                if (controller.AlwaysDisplayGUI)
                {
                    continue;
                }

                if (!controller.EnabledGUI)
                {
                    continue;
                }

                bool controllerIsOn = m_GUIInfos.m_SelectedMediatorGUI == controller;
                GUI.color = controllerIsOn ? Color.green : Color.white;

                tabRect.y = screenPos.y + i * m_GUIInfos.m_UniversalMargin.x;

                if (GUI.Button(tabRect, controller.GUIName, m_GUIInfos.boxStyle))
                {
                    // Clicking the selected tab closes it. Clicking another tab closes the current
                    // one and opens that one, and setting Log to true calls its OnDisplay.
                    DeselectMediatorGUI();

                    if (!controllerIsOn)
                    {
                        m_GUIInfos.m_SelectedMediatorGUI = controller;
                        m_GUIInfos.m_SelectedMediatorGUI.Log = true;
                    }
                }

                i++;
            }

            // Restores the GUI color so later GUI calls are not tinted.
            GUI.color = Color.white;
        }

        // ------------------------------------------------------------------------------------------
        void ToggleMediatorControllersGUI(bool toggle)
        {
            m_GUIInfos.GUIEnabled = toggle;
            // The EventSystem is off while the panel is open.
            m_EventSystem.enabled = !m_GUIInfos.GUIEnabled;
            if (!m_GUIInfos.GUIEnabled)
            {
                DeselectMediatorGUI();
            }
        }

        // ------------------------------------------------------------------------------------------
        void DeselectMediatorGUI()
        {
            if (m_GUIInfos.m_SelectedMediatorGUI != null)
            {
                // Clearing Log hides the panel and does not call OnDisplay.
                m_GUIInfos.m_SelectedMediatorGUI.Log = false;
            }
            m_GUIInfos.m_SelectedMediatorGUI = null;
        }
    }

}
