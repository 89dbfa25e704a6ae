/*
 * Keeps game saves and configuration entries in Unity PlayerPrefs on the device. Each save is
 * written as one string per model under its ExternalDataKey and read back into the same models.
 * Configuration entries live under each version's ExternalKey. Each operation runs synchronously,
 * and GetManifest returns an empty manifest with OK.
 */
using UnityEngine;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using Assets.Scripts.Game.Data.GameSaves;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script;
using System;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using System.Collections.Generic;
using Assets.LorriTra.Core.Scripts.Services;

namespace Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate.ActorsTP
{
    public class GameDataLocalTPA : GameDataThirdPartyActor
    {
        public GameDataLocalTPA(ThirdPartyContext context) : base(context) { }
        public override void Initialize(AsyncProcessReport report)
        {
            Debug.Log("Local TPA Initialize");
            report.CompleteProcess(ErrorTypes.OK);
        }
        public override void Destroy() { }

        public override void GetManifest(AsyncProcess<VersionConfigDetail> report)
        {
            report.CompleteProcess(new VersionConfigDetail(), ErrorTypes.OK);
        }

        #region GameSave
        public override void ClearGameSave(AsyncProcessReport report, bool newUser)
        {
            // When newUser is true the state becomes Restart, otherwise NewUser. DeleteAll then
            // wipes every PlayerPrefs key, including stored configuration entries.
            GameSave.GetGSH<LocalUserGSH>().State = (newUser) ? GameSaveStateType.Restart : GameSaveStateType.NewUser;
            PlayerPrefs.DeleteAll();
            // Only when newUser is false is the local user handler written back, so its new state
            // survives the wipe. This goes through SaveGameSave, which receives the same report.
            if (!newUser)
                SaveGameSave(report, new List<ModelHandlerSO> { GameSave.GetGSH<LocalUserGSH>() });
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void SaveGameSave(AsyncProcessReport report, List<ModelHandlerSO> list)
        {
            foreach(var model in list)
            {
                // Each model is stored as its ToString output, which GetGameSave later passes to
                // SetDataFromJSON.
                PlayerPrefs.SetString(model.ExternalDataKey, model.ToString());
            }
            // Writes the pending PlayerPrefs changes to disk before the report completes.
            PlayerPrefs.Save();
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void GetGameSave(AsyncProcessReport report, List<ModelHandlerSO> list)
        {
            foreach (var model in list)
            {
                string calledData = PlayerPrefs.GetString(model.ExternalDataKey);
                // An absent key reads as an empty string. Models that implement IGameState then
                // generate a new-user save instead of being loaded, while other models still
                // receive the empty string.
                if (String.IsNullOrEmpty(calledData))
                {
                    if (model is IGameState)
                    {
                         (model as IGameState).GenerateNewSave(NewSaveOption.NewUser);
                         continue;
                    }
                }
                model.SetDataFromJSON(calledData);
            }
            report.CompleteProcess(ErrorTypes.OK);
        }
        #endregion

        #region GameDataEntries
        public override void GetEntry(AsyncProcess<Dictionary<ConfigurationVersion, string>> report, Dictionary<ConfigurationVersion, string> entriesNeeded)
        {
            Dictionary<ConfigurationVersion, string> entriesResult = new Dictionary<ConfigurationVersion, string>();
            foreach (KeyValuePair<ConfigurationVersion, string> entry in entriesNeeded)
            {
                if (PlayerPrefs.HasKey(entry.Key.ExternalKey))
                {
                    string json = PlayerPrefs.GetString(entry.Key.ExternalKey);
                    // An entry is returned only when its stored JSON has a versionName equal to
                    // entry.Key.name. Stored data for any other version is left out.
                    if (JsonUtility.FromJson<GameConfigurationData>(json).versionName == entry.Key.name)
                    {
                        Debug.Log("Local version of : " + entry.Key.folder + " need a local Update");
                        entriesResult.Add(entry.Key, json);
                    }
                }
            }
            report.CompleteProcess(entriesResult, ErrorTypes.OK);
        }

        public override void SetEntry(ConfigurationVersion version, string json)
        {
            // No PlayerPrefs.Save is called here, so the value is written to disk only when
            // PlayerPrefs is next saved or the application quits.
            PlayerPrefs.SetString(version.ExternalKey, json);
        }
        #endregion
    }
}
