/*
 * Base for handlers over part of a main handler's data, sharing its data context. Listeners added
 * through AddListenerToModel form one delegate, and the handler stays registered with
 * ModelUpdateManager while that delegate has any. BuildData marks an update as needed, so the next
 * CallUpdateIfNeeded, which ModelUpdateManager runs once a frame, calls the listeners one time.
 * TransferInvocationTo moves the listeners onto a replacing model and unregisters this one.
 */
using System;
using Assets.LorriTra.Core.Scripts.AssetManagement;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig;

namespace Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric
{
    /// <summary>
    /// A handler over a part of its main handler's data (a row of a configuration, a club of a save...).
    /// </summary>
    public abstract class ModelSubHandler<TData, TMain> : IModelData where TMain : ModelHandlerSO
    {
        private Action m_OnModelUpdate;
        private bool m_UpdateNeeded;

        protected ModelSubHandler(TData data, GlobalDataManager.DataContext context, TMain mainHandler)
        {
            Data = data;
            Context = context;
            MainHandler = mainHandler;
        }

        protected TData Data { get; set; }

        protected TMain MainHandler { get; }

        protected GlobalDataManager.DataContext Context { get; }

        protected GameConfigurationManager Config => Context.Config;

        protected AssetManager AssetBank => Context.AssetBank;

        /// <summary>Resolves what the data refers to; called once the handler is built.</summary>
        protected virtual void BuildData()
        {
        }

        public T BuildData<T>() where T : ModelSubHandler<TData, TMain>
        {
            BuildData();
            // The flag is consumed by the next CallUpdateIfNeeded, so one rebuild leads to one
            // listener call whatever the number of frames in between.
            m_UpdateNeeded = true;
            return (T)this;
        }

        /// <summary>
        /// Lets code write `if (handler)` as a reference null check.
        /// </summary>
        public static implicit operator bool(ModelSubHandler<TData, TMain> handler) => handler != null;

        public IModelData AddListenerToModel(Action onSuccessRefresh)
        {
            m_OnModelUpdate += onSuccessRefresh;
            // Register skips models already in its list, so several listeners on one handler
            // register it only once.
            ModelUpdateManager.Register(this);
            return this;
        }

        public void RemoveListenerToModel(Action onSuccessRefresh)
        {
            m_OnModelUpdate -= onSuccessRefresh;
            // The handler stays registered until the last listener is gone.
            if (m_OnModelUpdate == null)
                ModelUpdateManager.Unregister(this);
        }

        public void CallUpdateIfNeeded()
        {
            if (!m_UpdateNeeded) return;
            // The flag is cleared before the listeners run.
            m_UpdateNeeded = false;
            m_OnModelUpdate?.Invoke();
        }

        public Delegate[] GetUpdateInvocationList()
        {
            return m_OnModelUpdate?.GetInvocationList() ?? new Delegate[0];
        }

        public void CopyInvocations(Action copy)
        {
            m_OnModelUpdate += copy;
        }

        public TModelData TransferInvocationTo<TModelData>(TModelData newModel) where TModelData : IModelData
        {
            // Each entry is cast back to Action, the only delegate type this class adds.
            foreach (Delegate invocation in GetUpdateInvocationList())
                newModel.CopyInvocations((Action)invocation);
            m_OnModelUpdate = null;
            ModelUpdateManager.Unregister(this);
            return newModel;
        }
    }
}
