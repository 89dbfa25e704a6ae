/*
 * Runs the opening of one main controller as coroutines on the router. StartProcess starts an
 * optional transition view, waits for the transition to signal, runs an extra preload enumerator,
 * then instantiates the controller's view hidden and links it. The data phase runs PreOpenProcess
 * and marks the data cycle done, which lets a waiting transition end. It then waits for the
 * transition cycle, resolves the view's asset dependencies, and finally shows the view and calls
 * OnViewReady. Progress goes out through OnLoadProgess, and errors open an
 * ErrorDisplayerController.
 */
using Assets.LorriTra.Addons.Scripts;
using Assets.LorriTra.Addons.Scripts.ViewControllers.ErrorDisplayer;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.View.Transition;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TView = Assets.LorriTra.Core.Scripts.Router.View.MainView;

namespace Assets.LorriTra.Core.Scripts.Router.RouterBase.LoadingPhase
{
    /// <summary>
    /// Class Handling the Opening Phase of a MainController.
    /// Stack animation then data depending on the open controller configuration
    /// </summary>
    public class RouterLoader
    {
        private readonly MainController m_MainController;
        private readonly IEnumerator m_PreLoadProcess;
        private readonly Router m_Router;
        private readonly int m_SortingIndex;

        /// <summary>
        /// Set once the preload step has finished or has been started in parallel; a transition
        /// that waits for data blocks on it.
        /// </summary>
        private bool m_DataCycleComplete;


        private float m_LoadProgress;


        public Action<RouterLoader> OnEndLoad;
        public Action<float> OnLoadProgess;

        public Action<MainController, TView> OnViewCreated;

        public Action OnViewDisplayed;

        protected AsyncProcessReport preOpeningReport = new AsyncProcessReport();

        /// <param name="mainController"> MainController managing this view </param>
        public RouterLoader(Router router, MainController mainController, int sortingIndex, IEnumerator preLoad = null)
        {
            m_Router = router;
            m_MainController = mainController;
            m_SortingIndex = sortingIndex;
            m_PreLoadProcess = preLoad;
        }

        public float LoadProgress
        {
            get { return m_LoadProgress; }
            set
            {
                m_LoadProgress = value;
                OnLoadProgess?.Invoke(value);
            }
        }

        public void Start()
        {
            m_Router.StartCoroutine(StartProcess());
        }

        public TView m_MainView;

        /// <summary>
        /// These two flags gate StartProcess and the data phase. The cycle flag is set when there
        /// is no transition, on the transition's happen event, or after CallEnd. The hide flag is
        /// set on the transition's hide-complete event.
        /// </summary>
        private bool m_TransitionCycleComplete;
        private bool m_TransitionHiddeComplete;


        /// <summary>
        /// ( View/Controller )
        /// Start the routine :
        ///     - Create view
        ///     - Create controller
        ///     - Associate View to controller
        ///     - Register Needing asset in process
        ///     - Update assets
        ///     - Finish flow if process is success
        ///     - Run onDataLoadedCallback
        /// </summary>
        private IEnumerator StartProcess()
        {
            LoadProgress = 0f;

            StartTransitions();

            // With a transition that waits for data, the cycle flag depends on
            // m_DataCycleComplete, which is only set later in this flow, so here the hide-complete
            // event is what lets the process go on.
            yield return new WaitUntil(() => m_TransitionHiddeComplete || m_TransitionCycleComplete);

            // The optional enumerator is yielded inside this coroutine, so it finishes before the
            // view asset is requested.
            if (m_PreLoadProcess != null)
                yield return m_PreLoadProcess;

            LoadProgress = 0.2f;

            //Resolve dependency
            m_Router.AssetManager.ProcessDependencySingle(new DependencyClaim.Standalone(m_MainController.ViewID), () => {

                m_MainView = GetMainViewInstance<TView>(m_MainController.ViewID);
                m_MainView.Render(false);

                LoadProgress = 0.5f;

                AssociateViewFlow();

                LoadProgress = 0.7f;

                BeginDataLoadPhase();
            });
        }

        private void StartTransitions()
        {
            // No transition id means no transition; the cycle flag is set at once so the waits
            // pass.
            if (!string.IsNullOrEmpty(m_MainController.TransitionID))
            {
                m_Router.StartCoroutine(ProcessTransition(m_MainController.TransitionID));
            } else
            {
                m_TransitionCycleComplete = true;
            }
        }

        private T GetMainViewInstance<T>(string idAsset) where T : TView
        {
            T instance = m_Router.AssetManager.GetAssetAsInstance<T>(idAsset, m_Router.MediatorView.transform);

            instance.Render(false);

            instance.transform.localPosition = Vector3.zero;

            instance.AssignContext(m_Router.AssetManager, m_Router.MediatorView);

            return instance;
        }

        /// <summary>
        /// Resolve dependency then get a instance as child of Mediator Layers
        /// </summary>
        private IEnumerator ProcessTransition(string id)
        {
            bool loadTransition = false;
            //Resolve dependency
            m_Router.AssetManager.ProcessDependencySingle(new DependencyClaim.Standalone(id), () => {
                loadTransition = true;
            });

            yield return new WaitUntil(() => loadTransition);

            //Get the View
            TransitionView transition = GetMainViewInstance<TransitionView>(id);

            // Subscribed only after the transition asset has loaded, so progress values set before
            // that, such as the initial 0, are missed.
            OnLoadProgess += transition.OnTransitionProgress;

            //Set translation Sorting Index
            transition.m_WaitForEnd = m_MainController.TransitionWaitingData;
            transition.ApplySortingIndex(m_SortingIndex, GenericGlobals.TopLayer);
            transition.Render(true);

            transition.Display(false);

            transition.OnTransitionHideCompleteAnim.AddListener(OnTransitionHide);

            // A data-waiting transition is ended with CallEnd once the data cycle is done;
            // otherwise its happen event alone completes the cycle.
            if (m_MainController.TransitionWaitingData)
            {
                yield return new WaitUntil(() => m_DataCycleComplete);

                transition.CallEnd();

                m_TransitionCycleComplete = true;
            }
            else
            {
                transition.OnTransitionHappenAnim.AddListener(OnTransitionHappen);
            }

            yield return new WaitUntil(() => !transition.IsPlaying);

            OnLoadProgess -= transition.OnTransitionProgress;

            transition.Dispose(false);
        }

        private void OnTransitionHappen()
        {

            m_TransitionCycleComplete = true;
        }

        private void OnTransitionHide()
        {
            m_TransitionHiddeComplete = true;
        }

        private void AssociateViewFlow()
        {
            // += combines the delegate that OnViewDisplayed holds at this moment, so it has to be
            // assigned before the view asset arrives; later changes to the field are not seen.
            m_MainController.OnFullyDisplayed += OnViewDisplayed;
            m_MainController.AssociateView(m_MainView);

            // OnViewCreated is invoked without a null check, so the owner assigns it before Start.
            OnViewCreated(m_MainController, m_MainView);
        }

        /// <summary>
        /// Start the data loading flow
        /// </summary>
        private void BeginDataLoadPhase()
        {
            m_Router.StartCoroutine(ControllerPreLoadProcess());
        }

        /// <summary>
        /// Wait Controller/view is ready to do an operation then send 0K/ERROR response through the delegate pass in new controller instance
        /// </summary>
        private IEnumerator ControllerPreLoadProcess()
        {
            // Without PreLoadBeforeOpen the preload runs beside the rest and the data cycle is
            // marked done at once; with it, this coroutine waits for the report.
            if (!m_MainController.PreLoadBeforeOpen)
                m_Router.StartCoroutine(PreLoadProcessErrorCheck());
            else
                yield return PreLoadProcessErrorCheck();

            m_DataCycleComplete = true;

            // View dependencies are processed only once the transition cycle is complete, so the
            // view is never shown before the transition allows it.
            yield return new WaitUntil(() => m_TransitionCycleComplete);

            OnControllerPreLoadComplete();
        }

        private IEnumerator PreLoadProcessErrorCheck()
        {
            m_Router.StartCoroutine(m_MainController.PreOpenProcess(preOpeningReport));

            yield return new WaitUntil(() => preOpeningReport.ProcessComplete);
            // An error opens the error displayer but does not stop ControllerPreLoadProcess;
            // FinishProcess checks the report again and closes the controller.
            if (!preOpeningReport.OK)
            {
                OnPreloadError(preOpeningReport);
                yield break;
            }
        }

        private void OnPreloadError(AsyncProcessReport report)
        {

            m_Router.GoTo(new ErrorDisplayerController(report), false);
        }

        private void KillProcess()
        {
            m_Router.Close(m_MainController, true);
        }

        /// <summary>
        /// Execute when a controller ask to open with view loaded and preload ended
        /// </summary>
        private void OnControllerPreLoadComplete()
        {
            ProcessViewDependency();
        }

        /// <summary>
        /// Prepare and process View Dependency
        /// </summary>
        private void ProcessViewDependency()
        {
            //Ask the view what need to synch/process
            AssetDependencyClaim dependency = new AssetDependencyClaim(m_MainView);

            m_MainView.DeclareAssetDependencies(dependency);

            // OK leads to FinishProcess; an asset error opens the error displayer.
            AsyncProcessReport assetErrorReport = new AsyncProcessReport
            {
                onCompleteOK = FinishProcess
            };

            assetErrorReport.onCompleteError = OnPreloadError;

            m_Router.AssetManager.ProcessDependency(dependency, assetErrorReport);
        }

        private void FinishProcess(AsyncProcessReport report)
        {
            //Remove delegate not useful anymore
            report.onCompleteOK = null;

            //Test is No Callback has been called to reject the view loading
            bool asOpeningError = m_MainController.PreLoadBeforeOpen && !preOpeningReport.OK;

            // An opening error counts only when the preload was awaited, since a parallel preload
            // may not have completed yet. Even then the view is shown and OnViewReady and
            // OnEndLoad run; only afterwards is the controller closed immediately.
            m_MainView.Render(true);

            m_MainController.OnViewReady();

            m_MainView.Display(false);

            if (OnEndLoad != null)
                OnEndLoad(this);

            if (asOpeningError)
                KillProcess();
        }

        /// <summary>
        /// Runs the tasks whose loadBeforeOpen matches the argument, from last to first. It waits
        /// 0.5 s per task in the before-open pass and 1 s otherwise, then fires both callbacks with
        /// a success report and the task's data. Example: tasks [A before, B after, C before] with
        /// loadBeforeOpen true run C then A, taking about 1 s in total, and B is skipped.
        /// </summary>
        public static IEnumerator ExecuteTasks(System.Collections.Generic.List<NestController.Task> tasks, bool loadBeforeOpen = true)
        {
            for (int i = tasks.Count - 1; i >= 0; i--)
                {
                    if (tasks[i].loadBeforeOpen != loadBeforeOpen)
                        continue;


                    yield return new WaitForSeconds(tasks[i].loadBeforeOpen ? 0.5f : 1f);

                    tasks[i].OnReceive?.Invoke();
                    tasks[i].OnReceiveDetailed?.Invoke(new NestController.TaskReport { m_Success = true }, tasks[i].m_Data);
                }
        }
    }
}
