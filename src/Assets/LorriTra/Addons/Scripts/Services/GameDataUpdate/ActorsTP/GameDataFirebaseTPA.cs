/*
 * Serves game data from Firebase: it reads a version manifest from Remote Config and downloads
 * configuration entries from Firestore through its REST interface. Its game-save operations report
 * success without storing anything. GetManifest registers an empty default for the manifest key,
 * then fetches with a time limit. It always completes the report with whatever manifest is
 * currently active, even on a timeout or failure, so callers get a parsed object along with the
 * error type. GetEntry needs FirebaseTP to have signed in already, because it sends that token
 * with a batchGet POST. FirestoreRequestCompleted parses the response and matches it back to the
 * requested versions by version name.
 */
using UnityEngine;
using UnityEngine.Networking;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Firebase.RemoteConfig;
using Assets.LorriTra.Addons.Scripts.Services.FireBase;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script;
using Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;
using Assets.LorriTra.Core.Scripts.Services;
using Assets.LorriTra.Core.Scripts.Utils.Errors;

namespace Assets.LorriTra.Addons.Scripts.Services.GameDataUpdate.ActorsTP
{
    public class GameDataFirebaseTPA : GameDataThirdPartyActor
    {
        // Firebase Remote Config
        private const string m_RemoteConfigKey_VersionManifest = "version_manifest";
        /// <summary>
        /// Cache expiration passed to FetchAsync. In development builds and the editor it is
        /// overwritten with zero on the first fetch and stays zero afterwards.
        /// </summary>
        private TimeSpan m_RemoteConfigTimeSpan = TimeSpan.FromMinutes(60);

        // Firebase Firestore
        private string m_ProjectId = "your-project-id";
        private string m_DatabaseId = "(default)";
        private string m_CollectionId = "test_collection";
        /// <summary>
        /// Milliseconds. The Firestore value is divided by 1000 later because
        /// UnityWebRequest.timeout is in seconds.
        /// </summary>
        private int m_TimeoutRemoteConfig = 15000;
        private int m_TimeoutFirestore = 15000;

        public GameDataFirebaseTPA(ThirdPartyContext context) : base(context) { }
        /// <summary>
        /// Nothing is set up here and the report completes at once, so FirebaseTP must start
        /// Firebase itself.
        /// </summary>
        public override void Initialize(AsyncProcessReport report)
        {
            Debug.Log("FirebaseTPA Initialize");
            report.CompleteProcess(ErrorTypes.OK);
        }
        public override void Destroy() { }

        #region RemoteConfig
        public override void GetManifest(AsyncProcess<VersionConfigDetail> report)
        {
            // Defaults are registered before the fetch so that a read on the timeout or failure
            // path returns a defined value.
            InitRemoteConfigDefaults();
            FetchManifestAsync(report);
        }   

        /// <summary>
        /// Until a fetched value is activated, GetValue for the manifest key returns the default
        /// registered here. An exception is only logged, and the fetch in GetManifest still runs.
        /// </summary>
        public void InitRemoteConfigDefaults()
        {
            try
            {
                Dictionary<string, object> defaults = new Dictionary<string, object>();
                defaults.Add(m_RemoteConfigKey_VersionManifest, "");
                FirebaseRemoteConfig.SetDefaults(defaults);

                if (Debug.isDebugBuild || Application.isEditor)
                {
                    Debug.Log("<color=yellow>[Firebase Remote Config]</color> Current version_manifest:" + GetConfigManifestJson());
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("An exception occured while initializing Firebase Remote Config: " + exception.ToString());
            }
        }

        public async void FetchManifestAsync(AsyncProcess<VersionConfigDetail> report)
        {
            // Note: In your app, you should call FetchAsync() with a higher cacheExpiration value to avoid network throttling.
            // For example, if you're fetching content that changes rarely, and you want to call FetchAsync() at most once per day,
            // you should pass in TimeSpan.FromHours(24)
            // For the purposes of this codelab, we'll be calling it with Zero so the fetch data is updated in real time
            // Reference: https://firebase.google.com/docs/reference/unity/class/firebase/remote-config/firebase-remote-config#fetchasync

            try
            {
                if (Debug.isDebugBuild || Application.isEditor)
                {
                    // A zero expiration skips the cache, so every fetch in development builds goes
                    // to the server.
                    m_RemoteConfigTimeSpan = TimeSpan.Zero;
                }
                Task fetchTask = FirebaseRemoteConfig.FetchAsync(m_RemoteConfigTimeSpan);
                // Uses the same race as FirebaseTP. If the fetch is not done within 15 seconds,
                // the report is completed with the current manifest and a timeout error, and
                // FetchManifestComplete is not called.
                if (await Task.WhenAny(fetchTask, Task.Delay(m_TimeoutRemoteConfig)) == fetchTask)
                {
                    FetchManifestComplete(fetchTask, report);
                }
                else
                {
                    report.CompleteProcess(GetConfigManifest(), ErrorTypes.FirebaseTimeout);
                }
            }
            catch(Exception exception)
            {
                Debug.LogError("An exception occured while fetching Firebase Remote Config: " + exception.ToString());
                report.CompleteProcess(GetConfigManifest(), ErrorTypes.FirebaseRemoteConfigError);
            }       
        }

        /// <summary>
        /// Reads the outcome from FirebaseRemoteConfig.Info instead of from the task. It completes
        /// the report once at the end, with the manifest parsed after any activation.
        /// </summary>
        private void FetchManifestComplete(Task fetchTask, AsyncProcess<VersionConfigDetail> report)
        {
            VersionConfigDetail data = new VersionConfigDetail();
            // Stays Unknow if a LastFetchStatus value not handled below comes back or if an
            // exception is thrown.
            ErrorTypes error = ErrorTypes.Unknow;

            try
            {
                ConfigInfo info = FirebaseRemoteConfig.Info;
                switch (info.LastFetchStatus)
                {
                    case LastFetchStatus.Success:

                        // Fetch successful. Parameter values that were fetched by the service become available after activating them.
                        FirebaseRemoteConfig.ActivateFetched();

                        if (Debug.isDebugBuild || Application.isEditor)
                        {
                            Debug.Log("<color=yellow>[Firebase Remote Config]</color> New version_manifest fetched:" + GetConfigManifestJson());
                        }

                        error = ErrorTypes.OK;
                        break;


                    case LastFetchStatus.Failure:

                        // Fetch failed. This usually happens when a device doesn't have an internet connection or when there is some kind of server issue.
                        // Typically, your game should continue to work normally even when the Fetch call fails.
                        switch (info.LastFetchFailureReason)
                        {
                            case FetchFailureReason.Throttled:

                                // Fetch was throttled, so a new fetch request could not be made.
                                Debug.LogWarning("RemoteConfig: Fetch throttled until " + info.ThrottledEndTime);
                                break;


                            case FetchFailureReason.Error:

                                // Fetch failed for an unknown reason (for example, the device is offline).
                                Debug.LogWarning("RemoteConfig: Fetch failed for unknown reason");
                                break;
                        }

                        // Both failure reasons only log a warning. Either way, the report carries
                        // the manifest that is still active, plus this error.
                        error = ErrorTypes.FirebaseRemoteConfigError;
                        break;


                    case LastFetchStatus.Pending:

                        // Fetch is pending. This will never happen because we are awaiting the Task so thats sure to be complete by now.
                        Debug.LogError("RemoteConfig: Latest Fetch call still pending.");

                        error = ErrorTypes.FirebaseRemoteConfigError;
                        break;
                }
            }
            catch(Exception exception)
            {
                Debug.LogError("An exception occured while reading Manifest from RemoteConfig " + exception.ToString());
            }
            
            // Reached on every path, so a failed fetch still yields a manifest object alongside a
            // non-OK error.
            report.CompleteProcess(GetConfigManifest(), error);
        }

        private string GetConfigManifestJson()
        {
            return FirebaseRemoteConfig.GetValue(m_RemoteConfigKey_VersionManifest).StringValue;
        }

        /// <summary>
        /// Always returns an object. Parsing overwrites a fresh VersionConfigDetail, and if parsing
        /// throws, that fresh object is returned as it was.
        /// </summary>
        private VersionConfigDetail GetConfigManifest()
        {
            VersionConfigDetail configDetail = new VersionConfigDetail();
            try
            {
                JsonUtility.FromJsonOverwrite(GetConfigManifestJson(), configDetail);
            }
            catch (Exception exception)
            {
                Debug.LogError("An exception occured while parsing the Version manifest: " + exception.ToString());
            }
            return configDetail;
        }
        #endregion

        #region GameSave
        /// <summary>
        /// Firebase holds no game saves: this method and the two below complete OK at once and
        /// leave the models untouched.
        /// </summary>
        public override void ClearGameSave(AsyncProcessReport report, bool newUser)
        {
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void SaveGameSave(AsyncProcessReport report, List<ModelHandlerSO> list)
        {
            report.CompleteProcess(ErrorTypes.OK);
        }

        public override void GetGameSave(AsyncProcessReport report, List<ModelHandlerSO> list)
        {
            report.CompleteProcess(ErrorTypes.OK);
        }
        #endregion

        #region GameDataEntries
        public override void GetEntry(AsyncProcess<Dictionary<ConfigurationVersion, string>> report, Dictionary<ConfigurationVersion, string> entriesNeeded)
        {
            // Each value in entriesNeeded is a document id that becomes a full document name under
            // the configured collection. The keys are used later only to match results back by
            // version name.
            string documentBaseUrl = "projects/" + m_ProjectId + "/databases/" + m_DatabaseId + "/documents/" + m_CollectionId + "/";
            
            List<string> documentArray = new List<string>();
            foreach (KeyValuePair<ConfigurationVersion, string> entry in entriesNeeded)
            {
                documentArray.Add(documentBaseUrl + entry.Value);
            }
            
            // Without a token from FirebaseTP, the report gets an empty dictionary and a Firestore
            // error, and no request is sent.
            if (String.IsNullOrEmpty(Services.Get<FirebaseTP>().CurrentUserToken))
            {
                Debug.LogError("Firebase> Firestore: invalid userToken");

                report.CompleteProcess(new Dictionary<ConfigurationVersion, string>(), ErrorTypes.FirebaseFirestoreError);
                return;
            }
            
            
            string url = "https://firestore.googleapis.com/v1/projects/" + m_ProjectId + "/databases/" + m_DatabaseId + "/documents:batchGet";
            FirestorePostRequest bodyRequest = new FirestorePostRequest();
            bodyRequest.documents.AddRange(documentArray);
            string json = JsonUtility.ToJson(bodyRequest);

            if (Debug.isDebugBuild || Application.isEditor)
            {
                Debug.Log("<color=yellow>[Firebase Firestore]</color> Fetching url " + url + "\n... PostData : " + json);
            }

            // UnityWebRequest.Put attaches the JSON body through an upload handler. The method is
            // then switched to POST, which batchGet expects.
            var firestoreRequest = UnityWebRequest.Put(url, json);
            firestoreRequest.method = "POST";
            firestoreRequest.SetRequestHeader("Authorization", "Bearer " + Services.Get<FirebaseTP>().CurrentUserToken);
            firestoreRequest.SetRequestHeader("Content-Type", "application/json");
            firestoreRequest.SetRequestHeader("Accept", "application/json");

            // 15000 / 1000 gives 15 seconds. This is integer division, so 15500, for example,
            // would also give 15.
            firestoreRequest.timeout = m_TimeoutFirestore / 1000;
            UnityWebRequestAsyncOperation httpAsyncOp = firestoreRequest.SendWebRequest();
            // The callback captures the report, the request and the requested entries, so the
            // report is completed only when the request finishes.
            httpAsyncOp.completed += (AsyncOperation asynOperation) => FirestoreRequestCompleted(report, firestoreRequest, entriesNeeded);
        }

        #region FirestoreJsonParsing
        /// <summary>
        /// Mirrors the request body {"documents": [...]} so that JsonUtility can serialise it.
        /// </summary>
        [Serializable]
        private class FirestorePostRequest
        {
            public List<string> documents = new List<string>();
        }

        /// <summary>
        /// batchGet answers with a top-level JSON array, which JsonUtility cannot parse. The
        /// response is therefore wrapped under an items field that matches this container.
        /// </summary>
        [Serializable]
        private class FirestoreResultContainer
        {
            public List<FirestoreResult> items = new List<FirestoreResult>();
        }

        /// <summary>
        /// Each array element carries either missing, holding the absent document's name, or found,
        /// holding the document.
        /// </summary>
        [Serializable]
        private class FirestoreResult
        {
            public string readTime;
            public string missing;
            public FirestoreFieldContainer found;
        }

        [Serializable]
        private class FirestoreFieldContainer
        {
            public string createTime;
            public FirestoreConfigField fields;
            public string name;
        }

        /// <summary>
        /// Firestore wraps each field value in a typed object. Only a string field named config is
        /// read, and that string is itself JSON configuration data.
        /// </summary>
        [Serializable]
        private class FirestoreConfigField
        {
            public FirestoreConfigFieldType config;
        }

        [Serializable]
        private class FirestoreConfigFieldType
        {
            public string stringValue;
        }
        #endregion FirestoreJsonParsing

        /// <summary>
        /// Builds the result only from found documents, each keyed by the requested version whose
        /// name equals the versionName inside the document. Requested versions with no matching
        /// document are simply absent from the result.
        /// </summary>
        private void FirestoreRequestCompleted(AsyncProcess<Dictionary<ConfigurationVersion, string>> report, UnityWebRequest request, Dictionary<ConfigurationVersion, string> entriesNeeded)
        {
            Dictionary<ConfigurationVersion, string> entriesResult = new Dictionary<ConfigurationVersion, string>();

            if (request == null)
            {
                Debug.LogError("Firebase> Firestore: invalid FirestoreRequest.");
                report.CompleteProcess(entriesResult, ErrorTypes.FirebaseFirestoreError);
                return;
            }

            // A network or HTTP failure completes the report with an empty dictionary and skips
            // parsing.
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.LogError("Firebase> Firestore error: " + request.error + " " + request.isNetworkError + " / " + request.isHttpError);
                report.CompleteProcess(entriesResult, ErrorTypes.FirebaseFirestoreError);
                return;
            }

            if (Debug.isDebugBuild || Application.isEditor)
            {
                Debug.Log("<color=yellow>[Firebase Firestore]</color> Request finished: " + request.isNetworkError + " / " + request.isHttpError + " \n" + request.downloadHandler.text);
            }
            try
            {
                // Wrapping example: a response of [ {...}, {...} ] becomes { "items":[ {...},
                // {...} ] }.
                FirestoreResultContainer firestoreResult = JsonUtility.FromJson<FirestoreResultContainer>("{ \"items\":" + request.downloadHandler.text + "}");

                foreach (FirestoreResult result in firestoreResult.items)
                {
                    // Missing documents are skipped, not treated as errors.
                    if (!String.IsNullOrEmpty(result.missing))
                    {
                        continue;
                    }
                    Debug.Log(result.found.fields.config.stringValue);
                    // The config string is parsed only to read versionName. The unparsed string is
                    // what gets stored in the result.
                    GameConfigurationData gameConfigurationData = JsonUtility.FromJson<GameConfigurationData>(result.found.fields.config.stringValue);
                    
                    Debug.Log(gameConfigurationData.versionName);

                    //Copy over to the entriesResult
                    foreach (KeyValuePair<ConfigurationVersion, string> entry in entriesNeeded)
                    {
                        if(entry.Key.name == gameConfigurationData.versionName)
                        {
                            // If two found documents carry the same versionName, Add throws. The
                            // catch then completes the report with the entries gathered so far and
                            // a Firestore error.
                            entriesResult.Add(entry.Key, result.found.fields.config.stringValue);
                        }
                    }
                }
                
                report.CompleteProcess(entriesResult, ErrorTypes.OK);
            }
            catch (Exception exception)
            {
                Debug.LogError("An exception occured while parsing Firestore data: " + exception.ToString());
                report.CompleteProcess(entriesResult, ErrorTypes.FirebaseFirestoreError);
            }
        }

        public override void SetEntry(ConfigurationVersion version, string json)
        {
            // This should not be used because we have no write privileges
        }
        #endregion
    }
}
