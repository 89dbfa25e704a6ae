/*
 * Wraps one asset loaded from Resources by path: the non-generic base gives untyped access, and
 * AssetLink<T> holds the typed object. Synchronous loads go through LoadAssetIfNeeded and
 * asynchronous ones through LoadDataIfNeededAsync. Both end in AssignAsset, which stores the asset
 * and runs the queued callbacks once.
 */
using System;
using System.Collections;
using System.IO;
using Assets.LorriTra.Core.Scripts.AssetManagement.Assets.Assets_container;
using Assets.LorriTra.Core.Scripts.Router.RouterBase;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.LorriTra.Core.Scripts.AssetManagement.Links
{
    [Serializable]
    public abstract class AssetLink
    {
        public string m_AssetPath = "Assets/";

        public AssetLinkClearTypes m_ClearMemoryType;
        /// <summary>
        /// Resources paths carry no extension: "Assets/UI/Icon.png" becomes "Assets/UI/Icon".
        /// </summary>
        public string AssetPathWithoutExtension => Path.ChangeExtension(m_AssetPath, null);
        /// <summary>
        /// Reads the first generic argument of the direct base, so SpriteLink yields Sprite; a
        /// non-generic base yields object.
        /// </summary>
        public Type GetViewType()
        {
            if (GetType().BaseType.GetGenericArguments().Length > 0)
                return GetType().BaseType.GetGenericArguments()[0];
            
            return typeof(object);
        } 
        public abstract Object GetAssetInstance(Transform parent = null);

        public abstract Object GetAsset();

        public abstract bool AssetInMemory();

        public abstract void ClearMemory(bool asset, bool pooling);
        protected abstract IEnumerator LoadAssetAsync();

        public abstract void LoadDataIfNeededAsync(Action onLoaded);

        protected abstract void LoadAsset();
        
        public void LoadAssetIfNeeded()
        {
            if (!AssetInMemory())
            {
                LoadAsset();
            }
        }

        /// <summary>
        /// Lets a link be tested as "if (link)"; any non-null reference is true.
        /// </summary>
        public static implicit operator bool(AssetLink a) => a != null;
    }

    public abstract class AssetLink<T> : AssetLink where T : Object
    {
        public T Asset => m_Asset;

        protected T m_Asset;
        private bool m_AssetInLoading;

        public override bool AssetInMemory()
        {
            return m_Asset != null && !m_AssetInLoading;
        }

        /// <summary>
        /// The pooling flag is not used here. Clearing drops the reference and asks Resources to
        /// unload unreferenced assets.
        /// </summary>
        public override void ClearMemory(bool asset, bool pooling)
        {
            if (asset)
            {
                m_Asset = null;
                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// With OnUse clearing, the asset is released right after instantiation, so the next call
        /// returns null until the asset is reloaded.
        /// </summary>
        public override Object GetAssetInstance(Transform parent = null)
        {
            if (m_Asset == null) return null;
            var output = GameObject.Instantiate(m_Asset, parent);

            if (m_ClearMemoryType == AssetLinkClearTypes.OnUse)
            {
                ClearMemory(true, false);
            }

            return output;
        }

        public override Object GetAsset()
        {
            return m_Asset;
        }

        /// <summary>
        /// The callbacks are cleared after running, so each queued one fires once.
        /// </summary>
        public virtual void AssignAsset(T asset)
        {
            m_Asset = asset;
            m_OnAssetLoaded?.Invoke();
            m_OnAssetLoaded = null;
        }

        protected override IEnumerator LoadAssetAsync()
        {
            // A path with no extension ends the coroutine at once, with nothing assigned.
            if (string.IsNullOrEmpty(Path.GetExtension(m_AssetPath))) yield break;

            var asyncRequest = GetAsyncLoadRequest();

            yield return asyncRequest;
            
            if (asyncRequest.asset == null)
            {
                Debug.LogError("View asset path incorrect : " + m_AssetPath);
            }

            // A failed load still assigns null and runs the callbacks.
            AssignAsset(asyncRequest.asset as T);
        }


        public ResourceRequest GetAsyncLoadRequest()
        {
            return Resources.LoadAsync<T>(AssetPathWithoutExtension);
        }
        
        /// <summary>
        /// Coroutines need a MonoBehaviour, so the load runs on a Corouter found in the scene. Each
        /// call made while the asset is not in memory queues its callback and starts its own load.
        /// </summary>
        public override void LoadDataIfNeededAsync(Action onLoaded)
        {
            Corouter router = GameObject.FindObjectOfType<Corouter>();

            if (AssetInMemory())
            {
                onLoaded?.Invoke();
            }
            else
            {
                m_OnAssetLoaded += onLoaded;
                router.StartCoroutine(LoadAssetAsync());
            }
        }

        private Action m_OnAssetLoaded;

        protected override void LoadAsset()
        {
            T asset = Resources.Load<T>(AssetPathWithoutExtension);

            if (asset == null)
            {
                Debug.LogError("View asset path incorrect : " + m_AssetPath);
            }

            AssignAsset(asset);
        }
    }

    [Serializable]
    public class ObjectLink : AssetLink<Object>
    {
    }

    [Serializable]
    public class SpriteLink : AssetLink<Sprite>
    {
    }

    [Serializable]
    public class AssetDictionaryLink : AssetLink<AssetDictionaryObject>
    {
    }
}
