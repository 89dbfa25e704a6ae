using System.Collections.Generic;

namespace Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric
{
    /// <summary>
    /// Calls, once a frame, the refresh listeners of the models whose data was rebuilt.
    /// </summary>
    public static class ModelUpdateManager
    {
        private static readonly List<IModelData> m_ListenedModels = new List<IModelData>();

        public static void Register(IModelData model)
        {
            if (!m_ListenedModels.Contains(model))
                m_ListenedModels.Add(model);
        }

        public static void Unregister(IModelData model)
        {
            m_ListenedModels.Remove(model);
        }

        public static void CallUpdates()
        {
            foreach (IModelData model in m_ListenedModels.ToArray())
                model.CallUpdateIfNeeded();
        }
    }
}
