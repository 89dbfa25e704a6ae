using System;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;

namespace Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric
{
    /// <summary>
    /// A save handler: its data is the player's saved state, generated new when there is none.
    /// </summary>
    public abstract class ModelGSH<TData> : ModelHandlerSO<TData>, IGameState where TData : GameSaveData
    {
        public bool UnsavedData => Data != null;

        public string GUID => ExternalDataKey;

        public void ApplySave(string json)
        {
            SetDataFromJSON(json);
            BuildSubHandlers();
        }

        public abstract object GenerateNewSave(NewSaveOption newSaveOption);
    }

    /// <summary>
    /// A handler over a part of a save (a club, a player, the currencies...).
    /// </summary>
    public abstract class ModelSubGSH<TData, TMain> : ModelSubHandler<TData, TMain> where TMain : ModelHandlerSO
    {
        protected ModelSubGSH(TData data, GlobalDataManager.DataContext context, TMain mainHandler) : base(data, context, mainHandler) { }
    }

    [Serializable]
    public class GameSaveData
    {
    }
}
