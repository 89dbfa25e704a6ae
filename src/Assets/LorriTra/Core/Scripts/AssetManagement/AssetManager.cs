/*
 * Loads assets named by dependency claims, caches them by key, and hands out the cached objects or
 * pooled or new instances of them. Each claim runs through a bridge type picked by the claim's
 * runtime type. On success the bridge's assets and links are merged into two dictionaries, and a
 * key counts as loaded once its link is stored. Instances go back onto per-key stacks under an
 * inactive POOL child, and GetAssetAsInstance draws from those stacks before instantiating. Awake
 * must run before any claim is processed, since it builds the pool and the claim-to-bridge map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.AssetManagement.Assets;
using Assets.LorriTra.Core.Scripts.AssetManagement.Bridge;
using Assets.LorriTra.Core.Scripts.AssetManagement.Claim;
using Assets.LorriTra.Core.Scripts.AssetManagement.Links;
using Assets.LorriTra.Core.Scripts.AssetManagement.Pooling;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using Assets.LorriTra.Core.Scripts.Router.View;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.LorriTra.Core.Scripts.AssetManagement
{
    public class AssetManager : MonoBehaviour
    {
        /// <summary>
        /// Maps a claim's exact runtime type to its bridge type; a claim type missing here makes
        /// CreateAssetManagementBridge throw KeyNotFoundException.
        /// </summary>
        protected Dictionary<Type, Type> TypeToMethods;


        /// <summary>
        /// When true, RemoveAssetFromPool tears instances down one child per frame instead of with
        /// a single Destroy.
        /// </summary>
        public bool m_SmoothDestroy;
        [SerializeField] private GlobalAssetLinker m_GlobalAssetLinker;
        /// <summary>
        /// HasAsset and IsAssetLoaded look only here, so a key is treated as loaded once its link
        /// is stored.
        /// </summary>
        private readonly Dictionary<string, AssetLink> m_AssetLinkLoaded = new Dictionary<string, AssetLink>();
        private readonly Dictionary<string, Object> m_AssetLoaded = new Dictionary<string, Object>();
        /// <summary>
        /// One stack per key, so the last instance pooled is the first handed back.
        /// </summary>
        private readonly Dictionary<string, Stack<MonoBehaviour>> m_PooledGameobjects = new Dictionary<string, Stack<MonoBehaviour>>();
        private SessionAssetContainer m_SessionAssetContainer;
        protected Transform m_Pool;

        void Awake()
        {
            Initialize();

            TypeToMethods = new Dictionary<Type, Type>()
            {
                { typeof(DependencyClaim.Standalone), typeof(AssetManagementBridge.Standalone) },
                { typeof(DependencyClaim.Dictionary), typeof(AssetManagementBridge.Dictionary) }
            };
        }
        
        void OnAssetClaimTemplate(DependencyClaim claim, AsyncProcessReport report)
        {
            report.CompleteProcess(ErrorTypes.OK);
        }

        public void Initialize()
        {
            InitializePool();
            m_SessionAssetContainer = new SessionAssetContainer();
        }

        /// <summary>
        /// Each group's NeededBeforeOpen flag is passed on as neededToComplete. The report is
        /// switched to waiting only after every group is registered.
        /// </summary>
        public void ProcessDependency(AssetDependencyClaim claim, AsyncProcessReport report)
        {
            for (var index = 0; index < claim.m_Dependencies.Count; index++)
            {
                DependencyProcess(claim.m_Dependencies[index], report.AddProcess("Dependency_" + index, neededToComplete: claim.m_Dependencies[index].NeededBeforeOpen));
            }

            report.SetAsWaitForNeededSubOperationToComplete();
        }

        /// <summary>
        /// When the key is already loaded, OnReady runs at once. Otherwise it runs when the bridge
        /// finishes, on success and on failure alike, so callers must check IsAssetLoaded to tell
        /// the two apart.
        /// </summary>
        public void ProcessDependencySingle(DependencyClaim claim, Action OnReady)
        {
            if (HasAsset(claim.ID_Key))
            {
                OnReady?.Invoke();
                return;
            }

            AsyncProcessReport op = new AsyncProcessReport(operation => { OnReady?.Invoke(); }, operation => { OnReady?.Invoke(); });
            CreateAssetManagementBridge(claim, op);
        }

        /// <summary>
        /// Activator passes the global linker and the claim as constructor arguments. On success,
        /// each obtained asset and link is copied in unless its key already exists, so the first
        /// load of a key wins. Either way the outer report is completed, with OK or with
        /// AssetLoadError.
        /// </summary>
        private void CreateAssetManagementBridge<TClaim>(TClaim dependencyClaim, AsyncProcessReport report) where TClaim : DependencyClaim
        {
            Type t = TypeToMethods[dependencyClaim.GetType()];

            var bridge = (AssetManagementBridge)Activator.CreateInstance(t, m_GlobalAssetLinker, dependencyClaim);

            var op = report.AddProcess("bridge asset",
                reportOk =>
                {
                    foreach (KeyValuePair<string, Object> keyValuePair in bridge.m_ObtainedAssets)
                    {
                        if (!m_AssetLoaded.ContainsKey(keyValuePair.Key))
                        {
                            m_AssetLoaded.Add(keyValuePair.Key, keyValuePair.Value);
                        }
                    }

                    foreach (KeyValuePair<string, AssetLink> keyValuePair in bridge.m_ObtainedLinks)
                    {

                        if (!m_AssetLinkLoaded.ContainsKey(keyValuePair.Key))
                        {
                            m_AssetLinkLoaded.Add(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                    report.CompleteProcess(ErrorTypes.OK);
                },
                reportError => { report.CompleteProcess(ErrorTypes.AssetLoadError); });
            
            // Runs only after op exists with its callbacks, so the merge is in place whenever the
            // bridge completes.
            bridge.Process(op);
        }

        /// <summary>
        /// OnDependencyReady is hooked to both outcomes, so a group's callback fires even when a
        /// load fails. Claims that are already loaded are skipped, while the others keep their
        /// original index in "Claim_&lt;i&gt;", so the numbering can have gaps.
        /// </summary>
        private void DependencyProcess(DependencyGroup dependencyGroup, AsyncProcessReport report)
        {
            report.onCompleteOK += processReport => { dependencyGroup.OnDependencyReady?.Invoke(); };
            report.onCompleteError += processReport => { dependencyGroup.OnDependencyReady?.Invoke(); };

            for (int i = 0; i < dependencyGroup.m_ClaimList.Count; i++)
            {
                if (HasAsset(dependencyGroup.m_ClaimList[i].ID_Key)) continue;

                CreateAssetManagementBridge(dependencyGroup.m_ClaimList[i], report.AddProcess("Claim_" + i, true));
            }

            report.SetAsWaitForNeededSubOperationToComplete();
        }


        private bool HasAsset(string assetID)
        {
            return m_AssetLinkLoaded.ContainsKey(assetID);
        }

        public bool IsAssetLoaded(string assetID)
        {
            return m_AssetLinkLoaded.ContainsKey(assetID);
        }

        private void OnApplicationQuit()
        {
            m_AssetLoaded.Clear();
            foreach (KeyValuePair<string, AssetLink> keyValuePair in m_AssetLinkLoaded)
            {
                keyValuePair.Value.ClearMemory(true, false);
            }
        }

        /// <summary>
        /// With applyDefaultKeyRule, a missing key is retried once with everything from the last
        /// underscore replaced: "Hero_Red" gives "Hero_Default", and a key without "_" gives
        /// "Default". The retry passes no rule, so it never chains. A key that is still missing
        /// throws on the indexer below, and the catch turns that into the linker's default.
        /// </summary>
        public T GetAsset<T>(string assetID, bool applyDefaultKeyRule = false) where T : Object
        {
            T output = default;
            try
            {
                if (!m_AssetLoaded.ContainsKey(assetID))
                {
                    if (applyDefaultKeyRule)
                    {
                        int lastIndex = assetID.LastIndexOf('_');
                        string defaultKey = lastIndex == -1 ? "" : assetID.Remove(lastIndex, assetID.Length - lastIndex) + "_";
                        return GetAsset<T>(defaultKey + "Default");
                    }

                    Debug.LogError("Loaded assets don't contains a key : " + assetID);
                }

                // Component types are stored as their GameObject, so the component is fetched from
                // it; a GameObject without it leaves output null.
                if (typeof(Component).IsAssignableFrom(typeof(T)))
                {
                    GameObject go = m_AssetLoaded[assetID] as GameObject;
                    if (go)
                    {
                        output = go.GetComponent<T>();
                    }
                }
                else
                {
                    output = m_AssetLoaded[assetID] as T;
                }

                if (output == null && m_AssetLoaded[assetID] != null)
                {
                    Debug.LogError("Cast invalid exception : " + assetID + "  is not " + typeof(T).Name + " its :" + m_AssetLoaded[assetID].GetType().Name);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);

                // The result is cast with as, so it is null when it is not a T.
                output = m_GlobalAssetLinker.m_Default.GetKeyInside(typeof(T)) as T;
            }

            return output;
        }


        /// <summary>
        /// The ID is written onto IPoolable instances so AddToPool can later file them back under
        /// the same key.
        /// </summary>
        public T GetAssetAsInstance<T>(string assetID, Transform parent, bool applyDefaultKeyRule = false) where T : Component
        {
            T gameObject = GetFromPool(assetID, parent) as T;
            if (gameObject is null)
            {
                gameObject = Instantiate(GetAsset<T>(assetID, applyDefaultKeyRule), parent);
            }

            if (gameObject is IPoolable poolable)
            {
                poolable.AssetID = assetID;
            }

            if (gameObject is ViewBehaviour viewBehaviour)
            {
                viewBehaviour.IsInstantiated = true;
            }

            return gameObject;
        }


        /// <summary>
        /// Pooled instances are hidden by this inactive parent without each being deactivated. It
        /// is a child of the manager, so it is destroyed along with it.
        /// </summary>
        private void InitializePool()
        {
            m_Pool = new GameObject("POOL").transform;
            m_Pool.SetParent(transform);
            m_Pool.gameObject.SetActive(false);
        }

        /// <summary>
        /// Drops a key once its stack empties, so a key that is present always has an entry; an
        /// unknown key returns null. SetParent with false keeps local values, and a null parent
        /// puts the instance at the scene root.
        /// </summary>
        public MonoBehaviour GetFromPool(string idView, Transform parent = null)
        {
            if (m_PooledGameobjects.ContainsKey(idView))
            {
                MonoBehaviour popped = m_PooledGameobjects[idView].Pop();

                if (m_PooledGameobjects[idView].Count == 0)
                {
                    m_PooledGameobjects.Remove(idView);
                }

                popped.transform.SetParent(parent, false);
                if (popped is IPoolable p)
                {
                    p.OnPoolExit();
                }

                return popped;
            }

            return null;
        }

        /// <summary>
        /// Instances without an AssetID are refused, since no key could find them again. Scale is
        /// reset after OnPoolEnter so the next user gets an unscaled instance.
        /// </summary>
        public void AddToPool<T>(T toDispose) where T : MonoBehaviour, IPoolable
        {
            if (string.IsNullOrEmpty(toDispose.AssetID))
            {
                Debug.LogError("There is no given Asset ID for " + toDispose.name);
                return;
            }

            if (!m_PooledGameobjects.ContainsKey(toDispose.AssetID))
            {
                m_PooledGameobjects.Add(toDispose.AssetID, new Stack<MonoBehaviour>());
            }

            m_PooledGameobjects[toDispose.AssetID].Push(toDispose);
            toDispose.transform.SetParent(m_Pool, false);

            toDispose.OnPoolEnter();
            toDispose.transform.localScale = Vector3.one;
        }


        /// <summary>
        /// An unknown key is ignored; each popped instance is destroyed smoothly or at once, as
        /// m_SmoothDestroy decides.
        /// </summary>
        public void RemoveAssetFromPool(string id)
        {
            if (m_PooledGameobjects.ContainsKey(id))
            {
                while (m_PooledGameobjects[id].Count > 0)
                {
                    DestroyInstance(m_PooledGameobjects[id].Pop());
                }

                m_PooledGameobjects.Remove(id);
            }
        }

        /// <summary>
        /// Files the object under its GameObject name, keeps its world position and calls no
        /// OnPoolEnter, unlike AddToPool.
        /// </summary>
        public void AddToLocalPool<T>(T toAdd) where T : MonoBehaviour, IPoolable
        {
            if (!m_PooledGameobjects.ContainsKey(toAdd.name))
            {
                m_PooledGameobjects.Add(toAdd.name, new Stack<MonoBehaviour>());
            }

            toAdd.transform.SetParent(m_Pool);
            m_PooledGameobjects[toAdd.name].Push(toAdd);
        }

        private void DestroyInstance(MonoBehaviour view)
        {
            if (m_SmoothDestroy)
            {
                StartCoroutine(SmoothDestroyProcessGeneric(view.gameObject));
            }
            else
            {
                Destroy(view.gameObject);
            }
        }


        /// <summary>
        /// Destroys the hierarchy from the last child backwards and recurses into children that
        /// have children of their own. The yield is needed because Destroy takes effect at frame
        /// end; without it childCount would not drop, and the loop would keep hitting the same
        /// child. The object itself is destroyed last.
        /// </summary>
        private IEnumerator SmoothDestroyProcessGeneric(GameObject gm)
        {
            gm.transform.SetParent(m_Pool);
            while (gm.transform.childCount > 0)
            {
                int index = gm.transform.childCount;

                if (gm.transform.GetChild(index - 1).childCount > 0)
                {
                    yield return StartCoroutine(SmoothDestroyProcessGeneric(gm.transform.GetChild(index - 1).gameObject));
                }
                else
                {
                    Destroy(gm.transform.GetChild(index - 1).gameObject);
                }

                yield return null;
            }

            Destroy(gm);
        }

        private IEnumerator ClearPoolMemoryByAssetPath(string path)
        {
            while (m_PooledGameobjects.ContainsKey(path))
            {
                Destroy(m_PooledGameobjects[path].Pop());
                if (m_PooledGameobjects[path].Count == 0)
                {
                    m_PooledGameobjects.Remove(path);
                }

                yield return null;
            }
        }

        private IEnumerator ClearPool()
        {
            foreach (KeyValuePair<string, Stack<MonoBehaviour>> stack in m_PooledGameobjects)
            {
                yield return StartCoroutine(ClearPoolMemoryByAssetPath(stack.Key));
            }
        }

        /// <summary>
        /// Pools each MainView tagged "Scene View" that is not linked to a router, keyed by its
        /// object name.
        /// </summary>
        public void OnNewScene()
        {
            MainView[] viewInstanceInScene = FindObjectsOfType<MainView>();
            foreach (MainView view in viewInstanceInScene)
            {
                if (view.LinkedToARouter) continue;
                if (view.tag != "Scene View") continue;
                AddToLocalPool(view);
            }
        }
    }
}
