/*
 * Base class for mediator controllers. Shared services, such as save data, configuration, the
 * router, third-party services and the coroutine runner, are exposed as shortcuts through the
 * ContextMC given to the constructor. MediatorControllerGroup creates and drives each controller.
 * It calls Initialize once, calls Update on a timer, forwards the application focus and pause
 * hooks, and calls OnGUI while the controller's debug panel is shown. Log controls that panel, and
 * turning it on from off calls OnDisplay first.
 */
using Assets.Scripts.Game.Data.GameSaves;
using Assets.Scripts.Game.MediatorControllers.MediatorGUI;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Services;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Router.Controller.Mediator
{
    public abstract class MediatorController
    {
        public ContextMC Mediators { get; }
        protected GameSaveManager GameSave => Mediators.m_GlobalData.GameSave;

        protected ThirdPartyServiceHandler Services => Mediators.m_RouterAccess.ThirdPartyServiceHandler;

        protected GameConfigurationManager Config => Mediators.m_GlobalData.Config;

        protected RouterManipulator RouterAccess => Mediators.m_RouterAccess;

        protected Corouter Corouter => Mediators.m_Corouter;
        /// <summary>
        /// The group sorts controllers by this value in ascending order right after constructing
        /// them, so a subclass must set it in its constructor for it to matter.
        /// </summary>
        public int ExecutionOrder { get; protected set; }

        bool m_Log;
        public bool Log
        {
            // Reads true whenever AlwaysDisplayGUI is set, whatever the stored flag says.
            get { return m_Log || AlwaysDisplayGUI; }
            set
            {
                // OnDisplay runs only when the stored flag goes from false to true;
                // AlwaysDisplayGUI does not count.
                if (value && !m_Log) OnDisplay();
                m_Log = value;
            }
        }

        ConsoleLogMC m_LogSystem;
        public ConsoleLogMC LogSystem
        {
            get
            {
                // Looked up lazily on first access. If no ConsoleLogMC exists, the field stays
                // null and the lookup runs again on every access.
                if (m_LogSystem == null) m_LogSystem = Mediators.GetMC<ConsoleLogMC>();
                return m_LogSystem;
            }
        }

        /// <summary>
        /// Each step relies on Unity's object-to-bool conversion, so a missing save manager or a
        /// missing LocalUserGSH yields false instead of throwing.
        /// </summary>
        public bool IsTestDevice => GameSave && GameSave.GetGSH<LocalUserGSH>() && GameSave.GetGSH<LocalUserGSH>().IsTestDevice;
        public bool AlwaysDisplayGUI { get; set; }
        public bool EnabledGUI { get; set; } = true;

        /// <summary>
        /// Used as the tab label in the debug GUI; the constructor replaces it with the runtime
        /// type name.
        /// </summary>
        public string GUIName = "NotDefined";

        /// <summary>
        /// Subclasses need a constructor that takes just a ContextMC, because the group creates
        /// them through Activator.CreateInstance with the context as the only argument.
        /// </summary>
        protected MediatorController(ContextMC context)
        {
            Mediators = context;
            GUIName = GetType().Name;
        }

        protected void GoTo(MainController newMainController)
        {
            RouterAccess.GoTo(newMainController);
        }

        // ---------------------------------------------------------------------------
        // Called when you call Log on the mediatorController
        public virtual void OnDisplay()
        {

        }

        // ------------------------------------------------------------------------------------------
        public virtual void Update(double deltaTime)
        {
        }

        // ------------------------------------------------------------------------------------------
        public virtual void Initialize()
        {
        }

        // ------------------------------------------------------------------------------------------
        public virtual void OnGUI(MediatorControllerGUI infos)
        {
        }
        // ------------------------------------------------------------------------------------------
        public virtual void OnApplicationFocus(bool hasFocus)
        {
        }
        // ------------------------------------------------------------------------------------------
        public virtual void OnApplicationPause(bool pauseStatus)
        {
        }
    }
}
