using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric
{
    /// <summary>
    /// Base of every configuration (CH) and save (GSH) handler: an asset identified by its external key,
    /// whose data comes from the asset itself (local) or from an external source (remote config, save).
    /// </summary>
    public abstract class ModelHandlerSO : ScriptableObject
    {
        [SerializeField] private string m_ExternalDataKey;

        public string ExternalDataKey => m_ExternalDataKey;

        /// <summary>True: the data serialized in the asset is used; false: the data set from outside.</summary>
        public bool UseLocal { get; set; } = true;

        protected GlobalDataManager.DataContext Context { get; private set; }

        protected GameConfigurationManager Config => Context.Config;

        protected AssetManager AssetBank => Context.AssetBank;

        public virtual void AssignContext(GlobalDataManager.DataContext context)
        {
            Context = context;
        }

        public abstract void SetDataFromJSON(string json);

        public virtual void BuildSubHandlers()
        {
        }

        protected virtual void OnEnable()
        {
        }
    }

    public abstract class ModelHandlerSO<TData> : ModelHandlerSO
    {
        [SerializeField] private TData m_LocalData;
        private TData m_ExternalData;

        public TData Data
        {
            get => UseLocal ? m_LocalData : m_ExternalData;
            protected set
            {
                if (UseLocal) m_LocalData = value;
                else m_ExternalData = value;
            }
        }

        public override void SetDataFromJSON(string json)
        {
            Data = JsonUtility.FromJson<TData>(json);
        }

        /// <summary>The JSON of the data in use, as <see cref="SetDataFromJSON"/> reads it back.</summary>
        public override string ToString()
        {
            return JsonUtility.ToJson(Data);
        }
    }
}
