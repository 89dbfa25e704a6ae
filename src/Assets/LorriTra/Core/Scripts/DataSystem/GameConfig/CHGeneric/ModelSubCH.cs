/*
 * Thin base that forwards the data, the context and the owning handler to ModelSubHandler, and
 * requires that handler to be a ModelHandlerSO.
 */
using UnityEngine;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;

namespace Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric
{
   public abstract class ModelSubCH<TData, TDataContainer> : ModelSubHandler<TData, TDataContainer> where TDataContainer : ModelHandlerSO
    {
        protected ModelSubCH(TData data, GlobalDataManager.DataContext context, TDataContainer mainHandler) : base(data, context, mainHandler) { }
    } 
}
