// The start: builds what Unity's boot scene and assets hold, then lets RouterManager.Awake start the game.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.AssetManagement.Assets;
using Assets.LorriTra.Core.Scripts.DataSystem;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using Assets.LorriTra.Core.Scripts.Router;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.Sounds;
using Assets.Scripts.Utils;
using Assets.Scripts.ViewController;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace FootballClub.Host
{
    public sealed class GameBoot
    {
        public const string TestDeviceId = "stand-in-test-device";

        private GameBoot() { }

        /// <summary>The checkout's src/Assets folder (Application.dataPath), found upward from this program.</summary>
        public static string FindDataPath()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Assets");
                if (Directory.Exists(Path.Combine(candidate, "Data"))) return candidate;
            }
            throw new DirectoryNotFoundException("src/Assets/Data not found above " + AppContext.BaseDirectory);
        }

        /// <summary>Starts a fresh engine on this thread and boots the game with the save kept in <paramref name="saveFolder"/>.</summary>
        /// <param name="pingUrl">Where the game pings to know it is online (the configuration's address when null).</param>
        /// <param name="offline">The device has no network (no ad can load).</param>
        public static GameBoot Start(string saveFolder, bool testDevice = false, string pingUrl = null, bool offline = false)
        {
            Engine.Reset(FindDataPath(), saveFolder);
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
            Application.advertisingIdentifier = testDevice ? TestDeviceId : "stand-in-device-" + Environment.MachineName;
            Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

            Resources.Load<KeySounds>("Sounds/KeySounds");
            GlobalDataManager dataManager = Resources.Load<GlobalDataManager>("Boot/GlobalDataManager");
            foreach (var config in LocalGameConfigurationUtility.GetAllConfigs())
                dataManager.Config.SetLocalDataToConfig(Path.GetFileNameWithoutExtension(config.Key), config.Value);
            if (pingUrl != null)
                dataManager.Config.GetCH<ServiceGlobalsCH>().Data.m_PingURL = pingUrl;

            GameObject routerManager = new GameObject("RouterManager");
            routerManager.SetActive(false);
            RouterManager manager = routerManager.AddComponent<RouterManager>();
            manager.m_DataHandler = dataManager;
            manager.m_SpecificSystemProcess = ScriptableObject.CreateInstance<GFC02SystemProcess>();
            manager.m_RouterPrefab = BuildRouterPrefab();
            routerManager.SetActive(true);
            return new GameBoot();
        }

        /// <summary>The Router prefab: Router, AssetManager and its asset catalogue, the game's mediator view, an EventSystem.</summary>
        private static Router BuildRouterPrefab()
        {
            GameObject prefab = new GameObject("Router");
            prefab.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(prefab);
            Router router = prefab.AddComponent<Router>();
            AssetManager assets = prefab.AddComponent<AssetManager>();
            SetField(assets, "m_GlobalAssetLinker", Resources.Load<GlobalAssetLinker>("Catalogue/GlobalAssetLinker"));
            prefab.AddComponent<Corouter>();

            GameObject mediatorPrefab = Resources.Load<GameObject>("Boot/" + nameof(GlobalGFCMediatorView));
            GlobalGFCMediatorView mediator = UnityEngine.Object.Instantiate(mediatorPrefab, prefab.transform).GetComponent<GlobalGFCMediatorView>();
            mediator.name = "MediatorView";
            SetField(router, "<MediatorView>k__BackingField", mediator);
            SetField(router, "<AssetManager>k__BackingField", assets);

            GameObject eventObject = new GameObject("EventSystem");
            eventObject.transform.SetParent(prefab.transform);
            SetField(router, "m_EventSystem", eventObject.AddComponent<EventSystem>());
            return router;
        }

        private static void SetField(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                info.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Lets the game run on the wall clock, about 60 frames a second.</summary>
        public void Wait(float seconds) => Engine.RunFor(seconds);

        /// <summary>The player leaves the game, as on a phone: it is paused, then quit.</summary>
        public void Quit()
        {
            Engine.SendApplicationPause(true);
            Engine.RunFrame();
            Engine.SendApplicationQuit();
            Engine.RunFrame();
        }
    }
}
