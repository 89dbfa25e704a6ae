/*
 * A saved game state reports unsaved changes, a GUID and an external data key, takes a data
 * context, loads from JSON, and builds a new save for a given NewSaveOption.
 */
namespace Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric
{
    public interface IGameState
    {
        bool UnsavedData { get; }

        string GUID { get; }

        string ExternalDataKey { get; }

        void AssignContext(GlobalDataManager.DataContext context);
        void ApplySave(string json);

        /// <summary>
        /// Returns object, so the result must be cast to the concrete save type.
        /// </summary>
        object GenerateNewSave(NewSaveOption newSaveOption);
    }


    public enum NewSaveOption
    {
        NewUser,
        UserRestart,
        NewCleared,
        NewUninstalled
    }
}
