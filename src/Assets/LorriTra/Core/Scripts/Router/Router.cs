/*
 * Keeps one routing layer per Route value and moves MainController instances into, out of and
 * between those layers. Initialize builds the layers, links each one to the layer before it, and
 * sets up the mediator group and a context template that every opened controller gets a clone of.
 * GoTo checks a controller and then does one of three things: adds it to its layer, rebuilds that
 * layer around it as a new root, or hands it to a loader that switches scenes first. Every layer
 * calls RefreshFocus when its hierarchy changes. The two manipulator classes give callers narrower
 * handles onto these operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.DataSystem;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave;
using Assets.LorriTra.Core.Scripts.Loadings;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Router.RouterBase.LoadingPhase;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Router.View.Mediator;
using Assets.LorriTra.Core.Scripts.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = System.Object;


namespace Assets.LorriTra.Core.Scripts.Router
{
    public sealed class Router : MonoBehaviour
    {
        /// <summary>
        /// Set only in Initialize. SaveState, ApplyState and the manipulators built there all read
        /// it, so Initialize must run first.
        /// </summary>
        public GlobalDataManager GlobalData { get; private set; }
        /// <summary>
        /// Holds the snapshot from the most recent SaveState call. Each call replaces it with a new
        /// object rather than updating it.
        /// </summary>
        public RouterSaveState SavedSaveState { get; private set; }
        
        [field: SerializeField] public AssetManager AssetManager { get; private set; }
        [field: SerializeField] public GlobalMediatorView MediatorView { get; private set; }
        [SerializeField] private EventSystem m_EventSystem;

        /// <summary>
        /// Holds one live layer per Route value. NewRouteProcess and ChangeSceneController replace
        /// entries in place, so a layer fetched from here earlier may since have been closed and
        /// swapped out.
        /// </summary>
        private readonly Dictionary<Route, RouterLayer> m_RouteLayers = new Dictionary<Route, RouterLayer>();
        
        private Corouter m_Corouter;
        private bool m_AsBeenInitialized = false;

        public MediatorControllerGroup m_ControllerMediators;
        
        public ThirdPartyServiceHandler Services { get; private set; }
        
        private SpecificSystemProcess m_SpecificSystem;

        public ViewQualityTypes viewQuality = ViewQualityTypes.HIGHEST;

        /// <summary>
        /// Template only. GoTo hands each controller the result of Clone rather than this instance.
        /// </summary>
        private Controller.RouterController.Context m_ControllerContext;
        
        public RouterSaveState SaveState()
        {
            // Builds a new RouterSaveState on every call from the current game save. Its name and
            // version keep their defaults.
            SavedSaveState = new RouterSaveState();
            SavedSaveState.DataSave = GlobalData.GameSave.CreateSave();
            return SavedSaveState;
        }

        public void ApplyState(RouterSaveState saveState)
        {
            // Only DataSave is applied; the state's name and version are ignored.
            GlobalData.GameSave.ApplySave(saveState.DataSave);
        }
        
        private ExecutionProcessHandler m_ExecutionProcess;

        void Update()
        {
            // The null check covers frames before Initialize, when the mediator group does not
            // exist yet.
            m_ControllerMediators?.Update();
        }

        private void OnGUI()
        {
            m_ControllerMediators?.OnGUI();
        }

        public void OnNewScene()
        {
            AssetManager.OnNewScene();
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            m_ControllerMediators.OnApplicationFocus(hasFocus);
        }
        
        private void OnApplicationPause(bool pauseStatus)
        {
            m_ControllerMediators.OnApplicationPause(pauseStatus);
        }

        public void Destroy()
        { 
            // Destroys the whole router GameObject, which triggers OnDestroy and the service
            // teardown.
            UnityEngine.Object.Destroy(gameObject);
        }

        private void OnDestroy()
        {
            // Destroys every service that was created on demand through Services.
            Services.Destroy();
        }

        /// <summary>
        /// Order matters here. The specific system is told about the router first so it can wait,
        /// and OnRouterInitializeComplete is called only as the final step, once layers, services
        /// and mediators all exist.
        /// </summary>
        public void Initialize(GlobalDataManager data, RouterState state, SpecificSystemProcess specificSystem)
        {
            //SpecificSystemProcess will wait for this router initialization
            m_SpecificSystem = specificSystem;
            m_SpecificSystem.Initialize(this, state);
                
            // Reuses a Corouter or AssetManager already on this object and adds one only when
            // absent. This means the serialized AssetManager reference is replaced by whatever
            // component is on this object.
            m_Corouter = GetComponent<Corouter>();
            if (m_Corouter == null) m_Corouter = gameObject.AddComponent<Corouter>();
            
            GlobalData = data;
            // Created before the mediators because both manipulators take it as an argument.
            Services = new ThirdPartyServiceHandler(GlobalData);
            
            AssetManager = GetComponent<AssetManager>();
            if (AssetManager == null) AssetManager = gameObject.AddComponent<AssetManager>();

            //Create Routes
            foreach (Route routeType in Enum.GetValues(typeof(Route)))
            {
                // CreateRouteLayer skips values already present, so enum members that share a
                // value produce a single layer.
                CreateRouteLayer(routeType);
            }
            
            // Must run after the loop, because linking looks up every layer by its index.
            LinkRouteLayers();

            GlobalData.InitializeContext(AssetManager);

            // The mediators get a plain RouterManipulator, which can only open controllers. The
            // controller context below gets a RouterMainManipulator, which can also close, go back
            // and refresh layering.
            m_ControllerMediators = new MediatorControllerGroup(
                new RouterManipulator(this, GlobalData.GameSave, GlobalData.Config, Services), 
                GlobalData, m_EventSystem, m_Corouter);
            
            m_ControllerContext = new Controller.RouterController.Context()
            {
                m_Mediators = m_ControllerMediators,
                m_Corouter = m_Corouter,
                m_Router = this,
                m_WaitingPool = MediatorView.WaitingPool,
                m_AssetManager = AssetManager,
                m_RouterAccessor = new RouterMainManipulator(this, GlobalData.GameSave, GlobalData.Config, Services),
            };
            
            m_SpecificSystem.OnRouterInitializeComplete();
        }

        public void SetModeDualRouter(int playerIndex)
        {
            // Copies the camera's current rect and overrides all four fields. Both players get a
            // centred strip from x 0.2 to x 0.8. Player 0 spans y 0 to 0.5, the lower half, since
            // viewport y starts at the bottom. Player 1 starts at y 0.5 with height 1.
            Rect viewSize = new Rect(MediatorView.UICamera.rect)
            {
                y = playerIndex == 0 ? 0f : 0.5f,
                height = playerIndex == 0 ? 0.5f : 1f,
                
                x = 0.2f,
                width = 0.6f
            };

            MediatorView.UICamera.rect = viewSize;

            // Only player 1's camera has its AudioListener disabled, so player 0's listener is the
            // one left enabled.
            if (playerIndex == 1 && MediatorView.UICamera.GetComponent<AudioListener>())
            {
                MediatorView.UICamera.GetComponent<AudioListener>().enabled = false;
            }
        }
        
        private void LinkRouteLayers()
        {
            // Treats the Route values as the integers 0 to count-1. Each layer's RouteBehind is
            // the layer one value below it, and value 0 gets null. With three values, layer 2 sits
            // on layer 1 and layer 1 on layer 0. Runs again whenever a layer is swapped so the new
            // layer gets linked in.
            for (int a = 0; a < Enum.GetValues(typeof(Route)).Length; a++)
            {
                m_RouteLayers[(Route) a].RouteBehind = a > 0 ? m_RouteLayers[(Route) (a - 1)] : null;
            }
        }

        private void CreateRouteLayer(Route routeType)
        {
            // A route that already exists is left untouched.
            if (m_RouteLayers.ContainsKey(routeType)) return;
            m_RouteLayers.Add(routeType, CreateRoute(routeType));
        }

        public bool HasFocus { get; set; }
        /// <summary>
        /// Each failed check below logs an error and returns without opening anything. The one
        /// exception is an OpenOnce refusal, which returns silently.
        /// </summary>
        public void GoTo(MainController mainController, bool newRoot = false)
        {
            if (mainController == null)
            {
                Debug.LogError("No mainController sent to router");
                return;
            }

            if (!m_RouteLayers.ContainsKey(mainController.RouteLayerType))
            {
                Debug.LogError("No route called : " + mainController.RouteLayerType + " exist");
                return;
            }

            if (String.IsNullOrEmpty(mainController.ViewID))
            {
                Debug.LogError($"No mainView set for this mainController : {mainController.GetType().Name}");
                return;
            }

            if (!CheckIfValidOpening(mainController))
                return;

            // The clone is assigned before any branch, so the controller has its context whichever
            // path ends up opening it.
            mainController.AssignContext(m_ControllerContext.Clone());
                
            // A controller tied to a scene, named by its RouteScene member name, that isn't the
            // active scene goes through a scene load first. The newRoot flag is not applied on
            // that path.
            if (mainController.SceneSwitch != RouteScene.AllScene)
            {
                if (SceneManager.GetActiveScene().name != mainController.SceneSwitch.ToString())
                {
                    ChangeSceneController(mainController, mainController.RouteLayerType, mainController.SceneSwitch.ToString());
                    return;
                }
            }

            // With newRoot set, the whole layer is rebuilt around this controller instead of
            // stacking it on the current one.
            if (newRoot)
            {
                StartCoroutine(NewRouteProcess(mainController, mainController.RouteLayerType));
                return;
            }

            // Default path: the controller is stacked onto the existing layer of its route.
            m_RouteLayers[mainController.RouteLayerType].AddView(mainController);
        }
        
        public void Close(MainController flow, bool immediate = false)
        {
            if (!m_RouteLayers.ContainsKey(flow.RouteLayerType))
            {
                Debug.LogError("No route called : " + flow.RouteLayerType + " exist");
                return;
            }
            
            m_RouteLayers[flow.RouteLayerType].Close(flow, immediate);
        }

        public void Back(uint numbBack, MainController author, bool immediate = false)
        {
            if (!m_RouteLayers.ContainsKey(author.RouteLayerType))
            {
                Debug.LogError("No route called : " + author.RouteLayerType + " exist");
                return;
            }
            
            m_RouteLayers[author.RouteLayerType].Back(numbBack, immediate);
        }

        /// <summary>
        /// An unknown route makes the dictionary lookup throw instead of logging an error.
        /// </summary>
        public void BackTo<TController>(Route route, bool immediate = false) where TController : MainController
        {
            m_RouteLayers[route].BackTo<TController>(immediate);
        }

        //Close and open a new controller together in the same animation
        public void CloseOpenController(MainController toClose, MainController toOpen)
        {
            // Both controllers must be on the same route. Otherwise only an error is logged, and
            // nothing is closed or opened.
            if (toClose.RouteLayerType == toOpen.RouteLayerType)
            {
                m_RouteLayers[toClose.RouteLayerType].CloseOpenController(toClose, toOpen);
            }
            else
            {
                Debug.LogError("Controllers aren't on the same route");
            }
        }
        
        private IEnumerator NewRouteProcess(MainController rootMainController, Route routeName)
        {
            // The replacement layer starts at the old layer's sortingLayerProgress and receives
            // the root controller while the old layer is still live.
            RouterLayer newRoute = CreateRoute(routeName);
            newRoute.sortingLayerProgress = m_RouteLayers[routeName].sortingLayerProgress;
            
            newRoute.AddView(rootMainController);

            // The old layer stays in place until the new one reports operational, so the route
            // never has an empty gap during the swap.
            yield return new WaitUntil(() => newRoute.m_IsOperational);
            
            // The old layer is closed immediately, then its slot is replaced. The new layer has no
            // RouteBehind, and nothing sits on it, until LinkRouteLayers runs.
            m_RouteLayers[routeName].CloseRouteImmediate(CloseRouteReason.NoReason);
            m_RouteLayers[routeName] = newRoute;
            
            LinkRouteLayers();
        }

        private void ChangeSceneController(MainController mainController, Route routeName, String newSceneName)
        {
            // The old layer is read before its slot is replaced. ChangeSceneProcess is an
            // iterator, so its arguments, including the old layer, are captured now, while its
            // body runs only when the loader drives it.
            RouterLoader loader = new RouterLoader(this, mainController, m_RouteLayers[routeName].sortingLayerProgress, ChangeSceneProcess(newSceneName, m_RouteLayers[routeName], routeName));

            // A fresh layer takes the slot and listens to the loader, which carries the controller
            // and the old layer's sortingLayerProgress.
            m_RouteLayers[routeName] = CreateRoute(routeName);
            m_RouteLayers[routeName].ListenLoader(loader);
            
            LinkRouteLayers();
            loader.Start();
        }
        
        private IEnumerator ChangeSceneProcess(String newScene, RouterLayer oldRoute, Route routeName)
        {
            // Loading the Empty scene in the default single mode unloads the current scene first.
            // The layers are closed only after this first load completes.
            AsyncOperation process = SceneManager.LoadSceneAsync("Empty");
            yield return process;
            
            oldRoute.CloseRouteImmediate(CloseRouteReason.ChangeScene);
            // Every other layer is also closed but not replaced. The slot for routeName already
            // holds the fresh layer, so it is skipped.
            foreach (Route names in m_RouteLayers.Keys)
            {
                if (names != routeName)
                    m_RouteLayers[names].CloseRouteImmediate(CloseRouteReason.ChangeScene);
            }
            
            // Runs between the two loads, after the old scene and layers are gone, so their assets
            // can be released.
            Resources.UnloadUnusedAssets();
            
            process = SceneManager.LoadSceneAsync(newScene);
            
            yield return process;
        }
        
        private RouterLayer CreateRoute(Route routeName)
        {
            // The layer's name is the Route's numeric value as text; for example, value 2 gives
            // "2".
            RouterLayer result = new RouterLayer(this, ((int)routeName).ToString()) ;
            // Every layer, replacements included, calls RefreshFocus whenever its hierarchy
            // changes.
            result.OnHierarchyChange += RefreshFocus;
            
            return result;
        }

        public void RefreshFocus()
        {
            // Starts from the layer of the last Route value, which is the top of the RouteBehind
            // chain. The current viewQuality is applied from there as well.
            RouterLayer layer = m_RouteLayers[(Route)(Enum.GetValues(typeof(Route)).Length -1)];
            layer.ComputeFocus(true);
            layer.ComputeViewQualities(viewQuality);
        }
        
        private bool CheckIfValidOpening(MainController controller)
        {
            // GetCustomAttributes(false) ignores attributes declared on base classes, so OpenOnce
            // only counts when it is on the controller's own class.
            foreach (object customAttribute in controller.GetType().GetCustomAttributes(false))
            {
                if (customAttribute is OpenOnceAttribute)
                {
                    // An OpenOnce controller is refused when any layer reports already holding its
                    // type.
                    if (ContainsController(controller.GetType()))
                        return false;
                }
            }
            
            return true;
        }
        
        private bool ContainsController(Type controllerType)
        {
            foreach (KeyValuePair<Route,RouterLayer> r in m_RouteLayers)
            {
                if (r.Value.ContainsControllerType(controllerType))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Serializable snapshot that RouterManager writes to and reads from JSON. Its name becomes
        /// the save file's name.
        /// </summary>
        [Serializable]
        public class RouterSaveState
        {
            /// <summary>
            /// Private but marked SerializeField, so JsonUtility still writes and reads it.
            /// DataSave is its only accessor.
            /// </summary>
            [SerializeField] private GameStateSave m_GameSave;
            
            public GameStateSave DataSave
            {
                get { return m_GameSave; }
                set { m_GameSave = value; }
            }
            
            public String name = "none"; 
            public String version = "0.0"; 
        }
    }
    
    /// <summary>
    /// Gives its holder the router's GoTo plus the save, config and service managers, but not
    /// closing or going back. RouterMainManipulator adds those.
    /// </summary>
    public class RouterManipulator
    {
        protected Router m_Router;

        public RouterManipulator(Router router, GameSaveManager data, GameConfigurationManager config, ThirdPartyServiceHandler serviceHandler)
        {
            m_Router = router;
            DataManager = data;
            ConfigManager = config;
            ThirdPartyServiceHandler = serviceHandler;
        }

        public void GoTo(MainController controller)
        {
            m_Router.GoTo(controller);
        }
        
        public GameSaveManager DataManager { get; }
        public GameConfigurationManager ConfigManager { get; }
        public ThirdPartyServiceHandler ThirdPartyServiceHandler { get; }
    }

    public sealed class RouterMainManipulator : RouterManipulator
    {
        public RouterMainManipulator(Router router, GameSaveManager data, GameConfigurationManager config, ThirdPartyServiceHandler serviceHandler) : base(router, data, config, serviceHandler)
        {
            
        }

        public void Back(uint numbTime, MainController author)
        {
            m_Router.Back(numbTime, author);
        }

        public void Close(MainController mainController, bool immediate = false)
        {
            // A controller that isn't ready yet is always closed immediately, whatever the caller
            // asked for.
            if (!mainController.IsReady)
            {
                immediate = true;
            }
            
            m_Router.Close(mainController, immediate);
        }

        /// <summary>
        /// Recomputes focus and view quality starting from the top layer.
        /// </summary>
        public void RefreshLayering()
        {
            m_Router.RefreshFocus();
        }

        public void BackTo<TController>(Route routeType) where TController : MainController
        {
            m_Router.BackTo<TController>(routeType);
        }

        public void ChainOpenClose(MainController toClose,MainController toOpen)
        {
            m_Router.CloseOpenController(toClose, toOpen);
        }
    }
    
}
