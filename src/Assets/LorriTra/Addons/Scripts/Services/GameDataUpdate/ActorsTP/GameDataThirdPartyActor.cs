/*
 * Sets the common contract for game data backends: fetching the version manifest, clearing, saving
 * and loading game saves, and reading or writing configuration entries. Results come back through
 * the report objects rather than return values. This lets a backend finish synchronously, as the
 * local one does, or later from a callback, as the Firebase one does.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;

namespace Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate.ActorsTP
{
    public abstract class GameDataThirdPartyActor : ThirdPartyActor
    {
        protected GameDataThirdPartyActor(ThirdPartyContext context) : base(context) { }

        public abstract void GetManifest(AsyncProcess<VersionConfigDetail> report);
        public abstract void ClearGameSave(AsyncProcessReport report, bool newUser);
        public abstract void SaveGameSave(AsyncProcessReport report, List<ModelHandlerSO> list);
        public abstract void GetGameSave(AsyncProcessReport report, List<ModelHandlerSO> list);
        public abstract void GetEntry(AsyncProcess<Dictionary<ConfigurationVersion, string>> report, Dictionary<ConfigurationVersion, string> entriesNeeded);
        public abstract void SetEntry(ConfigurationVersion version, string json);
        /// <summary>
        /// Overwrites the fields of an existing object from JSON instead of creating a new one.
        /// Subclasses may override how that data is filled in.
        /// </summary>
        protected virtual void SerializeProcess(string json, object data) => JsonUtility.FromJsonOverwrite(json, data);
    }
}
