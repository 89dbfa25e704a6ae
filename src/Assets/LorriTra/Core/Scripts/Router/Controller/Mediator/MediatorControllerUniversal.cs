/*
 * Support types for mediator controllers. MediatorControllerGUI carries layout and style data that
 * MediatorControllerGroup refreshes each GUI frame and passes to each controller's OnGUI, along
 * with the selected panel. MediatorControllerGUIStyle is an asset holding two button styles that
 * are loaded from Resources. ContextMC is the service bundle given to every controller, and it
 * includes a live reference to the group's controller list.
 */
using Assets.Scripts.Game.Data.GameSaves;
using System;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.Scripts.Game.Data.GameSaves.sub;
using Assets.Scripts.Game.Data.GameSaves.sub.Club;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.Controller.Mediator
{
    // ------------------------------------------------------------------------------------------
    [Serializable]
    public class MediatorControllerGUI
    {
        public ClubSubGSH m_SelectedClub;
        public PlayerSubGSH m_SelectedPlayer;
        public bool GUIEnabled = false;
        public MediatorController m_SelectedMediatorGUI;
        public MediatorControllerGUIStyle m_GUIStyle;
        /// <summary>
        /// A Resources-relative path, so the asset must sit at GUI/GUI Styles inside a Resources
        /// folder.
        /// </summary>
        const string GUIStylePath = "GUI/GUI Styles";

        public void InitStyles()
        {
            m_GUIStyle = Resources.Load<MediatorControllerGUIStyle>(GUIStylePath);
            // When the asset is missing, RefreshStyles does nothing and the default empty styles
            // stay in use.
            if (!m_GUIStyle)
            {
                Debug.LogError($"There is no gui style asset available at path {GUIStylePath}");
            }
        }
        public void RefreshStyles()
        {
            if (m_GUIStyle)
            {
                // Copies are rebuilt every frame, so changing the font size never alters the
                // shared asset.
                boxStyle = new GUIStyle(m_GUIStyle?.m_NormalButtonStyle ?? new GUIStyle());
                boxStyle2 = new GUIStyle(m_GUIStyle?.m_NormalButtonStyle2 ?? new GUIStyle());
                // Screen.width / 1080 is integer division. A width of 1000 adds 0, 1920 adds 30,
                // and 2160 adds 60.
                boxStyle.fontSize = GUI.skin.button.fontSize + 30 * (Screen.width / 1080);
                boxStyle2.fontSize = GUI.skin.button.fontSize + 30 * (Screen.width / 1080);
            }
        }

        public Vector2 m_UniversalMargin = Vector2.zero;
        public Vector2 m_IdealSize = Vector2.zero;
        public Color okColor = new Color(0.1f, 0.8f, 0.1f);
        public Color normalColor = Color.white;
        public GUIStyle boxStyle = new GUIStyle();
        public GUIStyle boxStyle2 = new GUIStyle();
        public GUIStyle textFieldStyle = new GUIStyle();
    }

    [CreateAssetMenu(fileName = "MC GUI styles", menuName = "Editor/MC GUI styles")]
    public class MediatorControllerGUIStyle : ScriptableObject
    {
        public GUIStyle m_NormalButtonStyle;
        public GUIStyle m_NormalButtonStyle2;
    }

    public class ContextMC
    {
        public GlobalDataManager m_GlobalData;
        public Corouter m_Corouter;
        public RouterManipulator m_RouterAccess;
        List<MediatorController> m_ActiveMediators = new List<MediatorController>();
        
        public ContextMC(GlobalDataManager globalData, RouterManipulator routerManipulator, List<MediatorController> mediatorList, Corouter corouter)
        {
            m_GlobalData = globalData;
            m_RouterAccess = routerManipulator;
            // Replaces the field's own list with the group's list, so GetMC sees controllers
            // created after this constructor.
            m_ActiveMediators = mediatorList;
            m_Corouter = corouter;
        }

        public T GetMC<T>() where T : MediatorController
        {
            return m_ActiveMediators.Find(controller => controller is T) as T;
        }
    }
}
