/*
 * Refresh listeners can be added to and removed from a model, fired when needed, and copied or
 * moved to another model.
 */
using System;

namespace Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric
{
    public interface IModelData
    {
        IModelData AddListenerToModel(Action onSuccessRefresh);

        void RemoveListenerToModel(Action onSuccessRefresh);

        void CallUpdateIfNeeded();

        Delegate[] GetUpdateInvocationList();

        void CopyInvocations(Action copy);

        /// <summary>
        /// Returns the argument's own type, so callers need no cast.
        /// </summary>
        TModelData TransferInvocationTo<TModelData>(TModelData newModel) where TModelData : IModelData;
    }
}
