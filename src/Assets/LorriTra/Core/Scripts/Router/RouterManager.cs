/*
 * A persistent singleton that creates Router instances from a prefab and tells each of them about
 * scene loads. Each router gets its own clone of the specific system process and, by default, its
 * own copy of the global data. Awake enforces a single instance, survives scene changes, hooks
 * sceneLoaded and starts the first routing. RestartRoutingProcess replaces the current router. It
 * also drives model updates every frame and has helpers that read, write and delete
 * RouterSaveState JSON files under Application.dataPath/Saves/.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.LorriTra.Core.Scripts.DataSystem;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.Loadings;
using Assets.LorriTra.Core.Scripts.Router.Controller;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Utils.Device;
using Assets.LorriTra.Core.Scripts.Utils.Time;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.LorriTra.Core.Scripts.Router
{
    public sealed class RouterManager : MonoBehaviour
    {
        private const String SavePath = "Saves/";

        /// <summary>
        /// Static, so any later RouterManager, such as one in a reloaded scene, finds the existing
        /// instance and destroys itself.
        /// </summary>
        private static RouterManager m_Instance;
        
        public SpecificSystemProcess m_SpecificSystemProcess;
        /// <summary>
        /// Holds the most recently created router. In dual mode the second router overwrites the
        /// first here, so RestartRoutingProcess only replaces the second one.
        /// </summary>
        private Router m_ActualRouter;
        
        private readonly List<Router.RouterSaveState> m_AvailableState = new List<Router.RouterSaveState>();
        
        public bool m_DuplicateDataPerRouter = true;
        public bool m_DualRouterMode = false;
        
        public GlobalDataManager m_DataHandler;
        public Router m_RouterPrefab;

        private void Awake()
        {
            // Returns before the scene hook and the settings, so a duplicate never subscribes or
            // starts a router.
            if (m_Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            m_Instance = this;

            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneSwitch;

            InitializeGlobalSettings();
        }

        private void InitializeGlobalSettings()
        {
            //Global setings
            Application.targetFrameRate = 60;
            Screen.orientation = ScreenOrientation.Portrait;
            
            // Both flags are reset here before any router starts, replacing whatever the inspector
            // set.
            m_DuplicateDataPerRouter = true;
            m_DualRouterMode = false;
            
            //Start the routing
            Router firstRouter = StartNewRouting(RouterState.First);
            if (m_DualRouterMode)
            {
                Router secondRouter = StartNewRouting(RouterState.First);

                firstRouter.SetModeDualRouter(0);
                secondRouter.SetModeDualRouter(1);
            }
        }

        public void RestartRoutingProcess()
        {
            if (m_ActualRouter)
            {
                // Removed from the list before it is destroyed, so OnSceneSwitch no longer calls
                // it.
                m_RouterInProcess.Remove(m_ActualRouter);
                m_ActualRouter.Destroy();
            }
                

            StartNewRouting(RouterState.Restart);
        }

        private readonly List<Router> m_RouterInProcess = new List<Router>();
        
        private Router StartNewRouting(RouterState state)
        {
            // Parented under this persistent object, so routers survive scene loads along with it.
            m_ActualRouter = Instantiate(m_RouterPrefab, transform);
            m_ActualRouter.gameObject.SetActive(true);
            
            m_RouterInProcess.Add(m_ActualRouter);

            GlobalDataManager dataManager = m_DataHandler;

            // When duplicating, each router gets an Instantiate clone of the data handler,
            // prepared by Duplicate, instead of the shared m_DataHandler.
            if (m_DuplicateDataPerRouter)
            {
                dataManager = Instantiate(m_DataHandler);
                dataManager.Duplicate();
            }

            // Each router gets its own SpecificSystemProcess clone, because Initialize ties it to
            // that router.
            m_ActualRouter.Initialize(dataManager, state, Instantiate(m_SpecificSystemProcess));

            return m_ActualRouter;
        }

        private void OnSceneSwitch(Scene scene, LoadSceneMode mode)
        {
           
            // Each router forwards this to its AssetManager.
            m_RouterInProcess.ForEach(router => router.OnNewScene());
        }
        
        private void Update()
        {
           // Called once per frame for the whole app, from this persistent object.
           ModelUpdateManager.CallUpdates();
        }
        
        private void LoadSaves()
        {
            m_AvailableState.Clear();
            
            // Reads every file in the folder, whatever its extension, in the order GetFiles
            // returns. A file JsonUtility can't parse is skipped. Afterwards a Restart routing is
            // started.
            foreach (String file in Directory.GetFiles(Path.Combine(Application.dataPath, SavePath)))
            {
                String rawJson = File.ReadAllText(file);
                Router.RouterSaveState state = new Router.RouterSaveState();
                
                try
                {
                    JsonUtility.FromJsonOverwrite(rawJson, state);
                }
                catch
                {
                    //Invalid save file
                    continue;
                }
                
                m_AvailableState.Add(state);
            }
            
            StartNewRouting(RouterState.Restart);
        }

        private void DeleteSave(Router.RouterSaveState save)
        {
            File.Delete(Path.Combine(Application.dataPath, SavePath) + save.name + ".json");
            m_AvailableState.Remove(save);
        }

        private void SaveState(Router.RouterSaveState save)
        {
            DateTime actualTime = DorrobexDate.Now;   
       
            // Builds the name from the current culture's short date and time. Slashes become
            // dashes and colons become apostrophes, followed by a space and the seconds. Two saves
            // within the same second get the same file name.
            save.name =  actualTime.ToShortDateString().Replace("/", "-");
            save.name += "-" + actualTime.ToShortTimeString().Replace("/", "-").Replace(":", "'");
            save.name += " " + actualTime.Second;
            
            m_AvailableState.Add(save);
            File.WriteAllText(Path.Combine(Application.dataPath, SavePath) + save.name + ".json", JsonUtility.ToJson(save));
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Acts only when the app resumes, not when it pauses.
            if (!pauseStatus)
            {
                ApplicationPauseTrigger.OnPauseEnd();
            }
        }
    }
}
