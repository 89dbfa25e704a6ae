/*
 * Shared base for main and sub controllers, holding a context of services (assets, coroutine
 * runner, mediators, router accessor, waiting pool) and a list of child sub controllers. A sub
 * controller is registered and given this controller's nest context, and it can have its view
 * instantiated from its ViewID. It then runs its PreOpenProcess coroutine and has its view's asset
 * dependencies resolved, after which its view is shown and OnViewReady is called.
 * PreLoadBeforeOpen decides whether dependency resolution waits for the preload report or runs
 * beside it. Destroy tears down every registered sub controller.
 */
using Assets.LorriTra.Core.Scripts;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave;
using Assets.Scripts.Game.MediatorControllers.MediatorGUI;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Router.Controller.Sub;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Router.View.SubViewBehaviour;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.LorriTra.Core.Scripts.Router.View;

namespace Assets.LorriTra.Core.Scripts.Router.Controller
{
    public abstract class NestController
    {

        protected Context m_NestContext;
        protected ViewBehaviour m_ViewBehaviour;

        #region MediatorController Access
        protected Corouter Corouter { get => m_NestContext.m_Corouter; }
        protected MediatorControllerGroup Mediators { get => m_NestContext.m_Mediators; }

        /// <summary>
        /// Game Save/configuration data access
        /// </summary>
        protected GameSaveManager GameSave => m_NestContext.m_RouterAccessor.DataManager;
        protected AssetManager AssetBank => m_NestContext.m_AssetManager;
        protected GameConfigurationManager Config => m_NestContext.m_RouterAccessor.ConfigManager;
        protected ThirdPartyServiceHandler Services => m_NestContext.m_RouterAccessor.ThirdPartyServiceHandler;

        #endregion

        private ConsoleLogMC m_LogSystem;
        public ConsoleLogMC LogSystem
        {
            get
            {
                // Fetched from the mediators on first access and cached; a null result is looked
                // up again on the next access.
                if (m_LogSystem == null)
                    m_LogSystem = Mediators.GetMC<ConsoleLogMC>();
                
                return m_LogSystem;
            }

        }

        /// <summary>
        /// Sub controllers registered by the two Load methods; their OnDestroy callback is hooked
        /// to take them out again.
        /// </summary>
        protected List<SubController> m_SubControllers = new List<SubController>();
        protected Transform WaitingPool => m_NestContext.m_WaitingPool;
        public string ViewID { get; protected set; }
        public bool IsReady { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        protected NestController()
        {
            IsReady = false;
        }

        /// <summary>
        /// Add SubControler to data cycle
        /// </summary>
        private void AddSubController(SubController subController)
        {
            // When the child raises OnDestroy, the handler unhooks itself and removes the child
            // from m_SubControllers, so a destroyed child drops out of the list.
            subController.OnDestroy += OnSubControllerDestroy;
            m_SubControllers.Add(subController);
        }

        private void OnSubControllerDestroy(SubController subController)
        {
            subController.OnDestroy -= OnSubControllerDestroy;
            m_SubControllers.Remove(subController);
        }

        /// <summary>
        /// Load a view AssetDependency then run it on subController
        /// </summary>
        private void LoadSubControllerTasks<TView>(SubController subController, SubView subView, Transform parent, Action<TView> onViewInstantiated = null, Action<TView, SubController> onViewControllerReady = null) where TView : SubView
        {
            // The child shares this controller's nest context object, so both see the same
            // services.
            subController.AssignContext(m_NestContext);

            // A view is instantiated only when none was given and the sub controller says it needs
            // one; otherwise the given view goes straight to the preload step.
            if (subView == null && subController.LinkToAView)
            {
                m_NestContext.m_AssetManager.ProcessDependencySingle(
                new DependencyClaim.Standalone(subController.ViewID), () => 
                {
                        
                        // The view is created under parent, kept hidden with Render(false) and
                        // registered on this controller's view until its own dependencies are
                        // resolved.
                        subView = m_NestContext.m_AssetManager.GetAssetAsInstance<SubView>(subController.ViewID, parent, false);               
                        subController.AssignView(subView);
                        subView.Render(false);
                        m_ViewBehaviour.AddSubView(subView);
                        onViewInstantiated?.Invoke((TView)subView);
                        PreLoadProcess(subController, subView, onViewControllerReady);
                });
            } else
            {
                PreLoadProcess(subController, subView, onViewControllerReady);

            }
        }

        private void PreLoadProcess<TView>(SubController subController, SubView subView, Action<TView, SubController> onViewControllerReady = null) where TView : SubView
        {
            // With PreLoadBeforeOpen, dependency resolution starts only from the OK callback of
            // the preload report. Without it, both start together, and a preload error is only
            // logged.
            if (subController.PreLoadBeforeOpen)
            {
                PreLoadProcessErrorCheck(subController, () => ViewDependencyProcess(subController, subView, onViewControllerReady));
            } else
            {
                PreLoadProcessErrorCheck(subController);

                ViewDependencyProcess(subController, subView, onViewControllerReady);
            }
        }

        private void ViewDependencyProcess<TView>(SubController subController, SubView subView, Action<TView, SubController> onViewControllerReady = null) where TView : SubView
        {
            // The OK callback shows the view, marks the sub controller ready and hands both to the
            // caller; the cast to TView throws if the view is a different SubView type.
            AsyncProcessReport processDependencyReport = new AsyncProcessReport(report =>
            {
                subView.Render(true);
                subController.OnViewReady();
                onViewControllerReady?.Invoke((TView)subView, subController);
            }, null);

            ProcessViewDependency(subView, processDependencyReport);
        }

        /// <summary>
        /// Check the error of preOpen process then call the callback if there is no error
        /// </summary>
        private void PreLoadProcessErrorCheck(SubController subController, Action onEnd = null)
        {
            // Each call builds a fresh report; PreOpenProcess completes it, and its OK or error
            // callback picks the next step.
            AsyncProcessReport preOpeningReport = new AsyncProcessReport();
            preOpeningReport.onCompleteOK += report => onEnd?.Invoke();
            preOpeningReport.onCompleteError += report => OnPreloadError(preOpeningReport, subController);

            // The coroutine runs on the shared Corouter, since controllers are not MonoBehaviours.
            Corouter.StartCoroutine( subController.PreOpenProcess(preOpeningReport) );
        }

        private void OnPreloadError(AsyncProcessReport report, SubController subController)
        {
            Debug.LogError(report.GetDetails());

            // Only a sub controller that had to preload before opening is destroyed; one whose
            // view is already loading keeps running.
            if (subController.PreLoadBeforeOpen)
                subController.Destroy();
        }

        /// <summary>
        /// Load pass view to the data subController
        /// </summary>
        protected void LoadDataSubController<TView>(SubController subController, SubView subView, Action<TView> onViewInstantiated = null, Action<TView, SubController> onViewControllerReady = null) where TView : SubView
        {

            // Without a view, nothing is registered or loaded.
            if (subView == null)
            {
                Debug.LogError("No sub view for : "+subController.GetType().Name);
                return;
            }
            else
            {
                subController.AssignView(subView);
            }

            AddSubController(subController);

            // Parent is null here because the view already exists, so no instantiation happens.
            LoadSubControllerTasks(subController, subView, null, onViewInstantiated, onViewControllerReady);
        }


        /// <summary>
        /// Load View in a model data loader cycle ( Without linking to a database or configuration )
        /// </summary>
        protected void LoadDataViewSubController<TView>(SubController subController, Transform parent, Action<TView> onViewInstantiated = null, Action<TView, SubController> onViewControllerReady = null) where TView : SubView
        {
            // Registered before loading, so Destroy reaches it even while its view asset is still
            // loading.
            AddSubController(subController);

            LoadSubControllerTasks(subController, null, parent, onViewInstantiated, onViewControllerReady);
        }

        protected Coroutine StartCorouterCoroutine(IEnumerator coroutine)
        {
            return Corouter.StartCoroutine(coroutine);
        }

        protected void StopCorouterCoroutine(Coroutine coroutine)
        {
            Corouter.StopCoroutine(coroutine);
        }

        /// <summary>
        /// Execute when data change but controller and view are loaded and ready to spread data
        /// </summary>
        protected virtual void OnDataChange()
        {

        }

        public virtual void OnViewReady()
        {
            // IsReady is set before OnDataChange so overrides can rely on it;
            // RouterController.Close reads it to choose an immediate close.
            IsReady = true;

            OnDataChange();
        }

        /// <summary>
        /// Execute before open to do something before displaying the view
        /// </summary>
        public virtual IEnumerator PreOpenProcess(AsyncProcessReport preLoadReport)
        {
            // The default preload succeeds at once and yields one frame; overrides complete the
            // report with OK or an error.
            preLoadReport.CompleteProcess(ErrorTypes.OK);
            yield return null;
        }

        private void ProcessViewDependency(SubView subView, AsyncProcessReport report)
        {
            //Ask the view what need to synch/process
            AssetDependencyClaim dependency = new AssetDependencyClaim(subView);

            subView.DeclareAssetDependencies(dependency);

            // This replaces any error callback on the report, so failures are only logged; the OK
            // callback set by the caller is kept.
            report.onCompleteError = OnSubViewDependenciesError;

            m_NestContext.m_AssetManager.ProcessDependency(dependency, report);
        }

        private void OnSubViewDependenciesError(AsyncProcessReport report)
        {
            Debug.LogError("Dependency Error on subview");
        }

        /// <summary>
        /// Destroy element of the controller including subcontroller
        /// </summary>
        public virtual void Destroy()
        {
            // Iterating from the end keeps indices valid if a child's Destroy raises OnDestroy and
            // its handler removes it from this list.
            for (int i = m_SubControllers.Count - 1; i >= 0; i--)
                m_SubControllers[i].Destroy();

            // Clear drops any entries still present, and IsReady false makes a later
            // RouterController.Close happen immediately.
            m_SubControllers.Clear();
            IsReady = false;

            m_ViewBehaviour = null;
        }

        /// <summary>
        /// Describes a deferred data task run by RouterLoader.ExecuteTasks: loadBeforeOpen picks
        /// the pass it belongs to, and both callbacks fire when it runs.
        /// </summary>
        public class Task
        {
            public bool loadBeforeOpen;
            public IModelData m_Data;
            public Action OnReceive;

            public Action<TaskReport, IModelData> OnReceiveDetailed;
        }

        public struct TaskReport
        {
            public bool m_Success;
        }

        /// <summary>
        /// Lets code test a controller reference with if (controller), which is true when it is
        /// non-null.
        /// </summary>
        public static implicit operator bool(NestController n) => n != null;


        /// <summary>
        /// Container of instance to give access to controller global objects definition
        /// </summary>
        public class Context
        {
            /// <summary>
            /// Shared by reference: a sub controller receives this same object.
            /// </summary>
            public AssetManager m_AssetManager;
            public Corouter m_Corouter;
            public MediatorControllerGroup m_Mediators;
            public RouterManipulator m_RouterAccessor;
            public Transform m_WaitingPool;
        }

        /// <summary>
        /// True by default: opening waits for PreOpenProcess before resolving view dependencies,
        /// and a preload error destroys a sub controller.
        /// </summary>
        public bool PreLoadBeforeOpen { get; protected set; } = true;

    }
}
