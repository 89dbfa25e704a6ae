/*
 * List elements hold model data; the constraint gives Data the IModelData listener methods.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;

namespace Assets.LorriTra.Core.Scripts.Router.Controller.Sub
{
    public interface ISubControllerListElement<TData> where TData : IModelData
    {
        TData Data { get; set; }
    }
}
