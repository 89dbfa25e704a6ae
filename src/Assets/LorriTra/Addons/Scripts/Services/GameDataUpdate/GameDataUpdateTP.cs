/*
 * Loads game configuration and the local save during startup, using a local actor and a Firebase
 * actor. InitializeConfig fetches a version manifest from the Firebase actor. Entries whose
 * bundled asset already matches are dropped, and the rest are requested from each actor in
 * m_ActorUseOrder until none remain. Anything the Firebase actor supplies is written back through
 * the local actor. Initialize, TestIfTestDevice and InitializeGameSave each complete the
 * AsyncProcessReport they are given, and they rely on GameState, which the local actor fills in.
 */
using Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate.ActorsTP;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.GameSave.GSHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script;
using Assets.LorriTra.Core.Scripts.Localization;
using Assets.LorriTra.Core.Scripts.Router.Controller.Mediator;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;
using Assets.Scripts.Game.Data.GameConfigurations.ServiceGlobals;
using Assets.Scripts.Game.Data.GameSaves;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate
{
    public class GameDataUpdateTP : ThirdPartyService<GameDataThirdPartyActor>
    {
        /// <summary>
        /// Priority order for config lookups: index 0 is the local actor, index 1 the Firebase
        /// actor. IterateOverActors walks it by index.
        /// </summary>
        private List<GameDataThirdPartyActor> m_ActorUseOrder = new List<GameDataThirdPartyActor>();
        public event Action OnConfigReady;

        /// <summary>
        /// Only used for GetManifest.
        /// </summary>
        private readonly GameDataThirdPartyActor m_ManifestActor;
        /// <summary>
        /// Receives, through SetEntry, every config entry supplied by an actor other than itself.
        /// </summary>
        private readonly GameDataThirdPartyActor m_ConfigSaveActor;
        /// <summary>
        /// Set at the very end of config loading, after OnConfigReady has already been raised.
        /// </summary>
        private bool m_IsConfigReady;
        /// <summary>
        /// Accumulated rich-text log. InitializeConfig resets it, and it is written with Debug.Log
        /// once all actors have been tried.
        /// </summary>
        private string m_ReportDetails;
        private GameDataThirdPartyActor m_GameSaveStateActor;
        private GameDataThirdPartyActor m_SaveLocalActor;
        private GameDataThirdPartyActor m_SaveExternalActor;

        /// <summary>
        /// Cached once in the constructor, so Initialize, TestIfTestDevice and InitializeGameSave
        /// all work on the same handler instance.
        /// </summary>
        private LocalUserGSH GameState { get; }

        public GameDataUpdateTP(ThirdPartyContext context) : base(context)
        {
            // The save, save-state and config-cache roles all resolve to the same local actor.
            m_ManifestActor = Get<GameDataFirebaseTPA>();
            m_ConfigSaveActor = Get<GameDataLocalTPA>();
            m_GameSaveStateActor = Get<GameDataLocalTPA>();
            m_ActorUseOrder.Add(Get<GameDataLocalTPA>());
            m_ActorUseOrder.Add(Get<GameDataFirebaseTPA>());
            GameState = GameSave.GetGSH<LocalUserGSH>();
            m_SaveLocalActor = m_GameSaveStateActor;
        }

        public void InitializeConfig(AsyncProcessReport report)
        {
            m_ReportDetails = "<color=green>Initialize Config</color>";

            VersionConfigDetail data = new VersionConfigDetail();
            AsyncProcessReport reportManifestFBConfig = report.AddProcess("ExternalGameConfigurationLoad");
            // Both callbacks of this sub-process fall back to the empty VersionConfigDetail
            // created above.
            reportManifestFBConfig.onCompleteOK = delegate (AsyncProcessReport processReport) { OnGameConfigManifestObtained(data, report); };
            reportManifestFBConfig.onCompleteError = delegate (AsyncProcessReport processReport) { m_ReportDetails += "\n InitializeConfig: onCompleteError " + processReport.m_Error; OnGameConfigManifestObtained(data, report); };
            // The error branch also continues with result.Result, so config loading still reaches
            // the final report completion.
            AsyncProcess<VersionConfigDetail> onOk = new AsyncProcess<VersionConfigDetail>(delegate (AsyncResult<VersionConfigDetail> result)
            {
                OnGameConfigManifestObtained(result.Result, report);
            }, delegate (AsyncResult<VersionConfigDetail> result)
            {
                Debug.LogError("Manifest can't be obtained");
                OnGameConfigManifestObtained(result.Result, report);
            });
            m_ManifestActor.GetManifest(onOk);
        }
        protected void OnGameConfigManifestObtained(VersionConfigDetail detail, AsyncProcessReport report)
        {
            // Keys are the manifest entries and values their version names. The actors later
            // return JSON for these same keys.
            Dictionary<ConfigurationVersion, string> versions = detail.Versions.ToDictionary(version => version, version => version.name);
            versions = CheckGameConfigAssetValidity(versions);
            IterateOverActors(0, versions, report);
        }

        /// <summary>
        /// Recursive step. The callbacks of actor `index` decide whether to ask actor `index + 1`,
        /// and configStateNeeded shrinks as entries are found.
        /// </summary>
        private void IterateOverActors(int index, Dictionary<ConfigurationVersion, string> configStateNeeded, AsyncProcessReport report)
        {
            AsyncProcess<Dictionary<ConfigurationVersion, string>> process = new AsyncProcess<Dictionary<ConfigurationVersion, string>>(
                delegate (AsyncResult<Dictionary<ConfigurationVersion, string>> result)
                {
                    foreach (KeyValuePair<ConfigurationVersion, string> pair in result.Result)
                    {
                        // Removing each found key means the next actor is only asked for what is
                        // still missing. For example, if the local actor returns A out of {A, B},
                        // only B goes to the Firebase actor.
                        configStateNeeded.Remove(pair.Key);
                        ModelHandlerSO SO = Config.GetHandlerByExternalKey(pair.Key.ExternalKey);
                        // UseLocal false marks that the handler's data comes from the JSON just
                        // applied, not from its bundled asset.
                        SO.UseLocal = false;
                        LogConfigUpdate(pair.Key.ExternalKey, m_ActorUseOrder[index].GetType().Name);
                        SO.SetDataFromJSON(pair.Value);
                        // Data obtained from the Firebase actor is cached locally. Entries that
                        // came from the local actor are not written back.
                        if (m_ActorUseOrder[index] != m_ConfigSaveActor)
                        {
                            m_ConfigSaveActor.SetEntry(pair.Key, pair.Value);
                        }
                    }

                    // Stops early once everything is found. With two actors, at most indexes 0 and
                    // 1 are queried.
                    if (configStateNeeded.Count > 0 && index < m_ActorUseOrder.Count - 1)
                    {
                        index++;
                        IterateOverActors(index, configStateNeeded, report);
                    }
                    else
                    {
                        if (configStateNeeded.Count > 0)
                        {
                            m_ReportDetails += "\n <color=red>GameConfigUpdate: all configStates have not been updated </color>" + " among the " + m_ActorUseOrder.Count + " actors. (remaining: " + configStateNeeded.Count + ")";
                        }
                        // Sub-handlers are rebuilt only after every actor has been tried, so they
                        // see all applied JSON.
                        Config.m_AvailableConfigHandlers.ForEach(delegate (ModelHandlerSO so) { so.BuildSubHandlers(); });
                        Debug.Log(m_ReportDetails);
                        // The report completes OK even when entries remain. Missing entries only
                        // appear in the log text.
                        report.CompleteProcess(ErrorTypes.OK);
                        OnConfigReady?.Invoke();
                        m_IsConfigReady = true;
                    }
                },
                delegate (AsyncResult<Dictionary<ConfigurationVersion, string>> result)
                {
                    Debug.LogError("Iteration actor error " + result.Process.GetDetails());
                    // On an actor error the next actor is tried regardless of how many entries are
                    // still needed. The final branch below mirrors the success path.
                    if (index < m_ActorUseOrder.Count - 1)
                    {
                        IterateOverActors(index + 1, configStateNeeded, report);
                    }
                    else
                    {
                        if (configStateNeeded.Count > 0)
                        {
                            m_ReportDetails += "\n <color=red>GameConfigUpdate: all configStates have not been updated </color>" + " among the " + m_ActorUseOrder.Count + " actors. (remaining: " + configStateNeeded.Count + ")";
                        }
                        Config.m_AvailableConfigHandlers.ForEach(delegate (ModelHandlerSO so) { so.BuildSubHandlers(); });
                        Debug.Log(m_ReportDetails);
                        report.CompleteProcess(ErrorTypes.OK);
                        OnConfigReady?.Invoke();
                        m_IsConfigReady = true;
                    }
                }
                );
            m_ActorUseOrder[index].GetEntry(process, configStateNeeded);
        }
        private void LogConfigUpdate(string key, string actorName)
        {
            m_ReportDetails += "\n <b>Config :</b> " + "<color=green>" + key + "</color> updated by <b>" + actorName + "</b>";
        }
        /// <summary>
        /// Returns a new filtered dictionary and leaves `needed` untouched. It drops keys with no
        /// handler, and keys whose handler's DataVersion equals the manifest version name, which
        /// are switched to UseLocal.
        /// </summary>
        private Dictionary<ConfigurationVersion, string> CheckGameConfigAssetValidity(Dictionary<ConfigurationVersion, string> needed)
        {
            return needed.Where(
                delegate (KeyValuePair<ConfigurationVersion, string> pair)
                {
                    ModelHandlerSO handler = Config.GetHandlerByExternalKey(pair.Key.ExternalKey);
                    if (handler == null)
                    {
                        return false;
                    }
                    // Handlers that do not implement ICHVersion compare as "NotDefined", so they
                    // are normally kept and fetched from the actors.
                    string version = "NotDefined";
                    if (handler is ICHVersion cH)
                    {
                        version = cH.DataVersion;
                    }
                    if (version == pair.Key.name)
                    {
                        handler.UseLocal = true;
                        LogConfigUpdate(pair.Key.ExternalKey, "Local Asset");
                        return false;
                    }
                    return true;
                }
                ).ToDictionary(pair => pair.Key, pair => pair.Value);
        }
        /// <summary>
        /// Declared async void, so callers cannot await it. Completion is signalled only through
        /// `report`.
        /// </summary>
        public async void Initialize(AsyncProcessReport report)
        {
            // On success, localization is set up from the loaded state. On failure, the parent
            // report completes with ErrorTypes.Unknow.
            AsyncProcessReport process = report.AddProcess("getGameSaveState", delegate (AsyncProcessReport result) { OnGameSaveState(report); }, delegate(AsyncProcessReport result) { report.CompleteProcess(ErrorTypes.Unknow); });

            await Task.Delay(100);
            // Only GameState is loaded here, not the full save.
            m_GameSaveStateActor.GetGameSave(process, new List<ModelHandlerSO> { GameState });
        }
        private void OnGameSaveState(AsyncProcessReport report)
        {
            var localizationC = Config.GetCH<LocalizationCH>();
            localizationC.BuildSubHandlers();
            // Relies on GameState having been filled by the load above, since it reads
            // LanguageKey.
            localizationC.InitializeIdealTranslation(GameState.LanguageKey);
            report.CompleteProcess(ErrorTypes.OK);
        }

        public void TestIfTestDevice(AsyncProcessReport report)
        {
            // A quick answer from the last stored advertising ID. If it already identifies a test
            // device, the report completes before the fresh ID arrives.
            bool state = Config.GetCH<ServiceGlobalsCH>().IsTestDevice(GameState.UnityAdvertisingID);
            MediatorControllerGroup.m_GUIEnabled = state;
            if (state)
            {
                report.CompleteProcess(ErrorTypes.OK);
            }
            // Always fetches the current ID. It updates GameState and can flip the GUI flag set
            // above.
            Application.RequestAdvertisingIdentifierAsync(delegate (string advertisingId, bool trackingEnabled, string error)
            {
                bool isTestDevice = Config.GetCH<ServiceGlobalsCH>().IsTestDevice(advertisingId);
                GameState.UnityAdvertisingID = advertisingId;
                GameState.IsTestDevice = isTestDevice;
                MediatorControllerGroup.m_GUIEnabled = isTestDevice;
                Debug.Log("test device " + isTestDevice);
                // Completes the report only if the stored-ID check above did not already complete
                // it.
                if (!state)
                {
                    report.CompleteProcess(ErrorTypes.OK);
                }
            });
        }

        public void InitializeGameSave(AsyncProcessReport report)
        {
            // Added before any sub-process starts, so every game-save handler builds its
            // sub-handlers once the report succeeds.
            report.onCompleteOK += delegate (AsyncProcessReport result) { GameSave.m_AvailableGameSaveHandlers.ForEach(delegate (ModelHandlerSO so) { so.BuildSubHandlers(); }); };

            LocalUserGSH UserLocalSaved = GameSave.GetGSH<LocalUserGSH>();
            if (UserLocalSaved.State == GameSaveStateType.Ok)
            {
                // Existing user: load every game-save handler through the local actor, and let the
                // report wait for that sub-process.
                m_SaveLocalActor.GetGameSave(report.AddProcess("save"), GameSave.m_AvailableGameSaveHandlers);
                report.SetAsWaitForNeededSubOperationToComplete();
            }
            else
            {
                // NewUser maps to NewCleared, and any other non-Ok state maps to NewUninstalled.
                GameSave.InitializeNewGameSave(UserLocalSaved.State == GameSaveStateType.NewUser ? NewSaveOption.NewCleared : NewSaveOption.NewUninstalled);

                // State is set to Ok before saving, so the persisted user handler records Ok.
                UserLocalSaved.State = GameSaveStateType.Ok;
                m_GameSaveStateActor.SaveGameSave(report.AddProcess("saveGameState"), new List<ModelHandlerSO> { UserLocalSaved });
                report.SetAsWaitForNeededSubOperationToComplete();
                // Writes all freshly initialized handlers. Its report is separate and not awaited
                // by `report`.
                SaveAllUnsavedStates();
            }
        }
       
        /// <summary>
        /// Saves every game-save handler through the local actor. The new AsyncProcessReport is not
        /// kept, so its outcome is not passed back to the caller.
        /// </summary>
        public void SaveAllUnsavedStates()
        {
            m_SaveLocalActor.SaveGameSave(new AsyncProcessReport(), GameSave.m_AvailableGameSaveHandlers);
        }

        public void ClearSave(bool totalClear = true)
        {
            // Delegates to the local actor and passes totalClear through unchanged.
            m_GameSaveStateActor.ClearGameSave(new AsyncProcessReport(), totalClear);
        }
    }
}
