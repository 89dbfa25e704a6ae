/*
 * Fetches a JSON file from Google Drive by path, entirely through asynchronous callbacks. The
 * folder names in the path are resolved one level at a time starting from "root". The named file
 * is then listed inside the last folder, downloaded, and returned as UTF-8 text together with its
 * Drive id. Any failed lookup or download reports a message through onFail and stops the chain.
 */
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script.utils
{
    public class GoogleDriveHelper
    {
        public static void GetJsonContentByPath(string filePath, Action<GoogleDriveResult> onSuccess, Action<string> onFail)
        {
            var fileName = Path.GetFileName(filePath);
            // The directory is split on backslashes only, for example "Config\Shop\Items.json"
            // gives folders ["Config","Shop"] and file "Items.json".
            var pathParts = Path.GetDirectoryName(filePath).Split('\\').ToList();

            // The last resolved folder id arrives in fileID and becomes the parent used in the
            // file query.
            GetFileIDInsideFolderPath("root", pathParts, 0, s =>
            {
                GetJsonByGoogleID(s.fileID, fileName, onSuccess, onFail);
            }, onFail);
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
        /// are not doubled again. A null input returns null.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private static void GetJsonByGoogleID(string parentFolderId, string fileName, Action<GoogleDriveResult> onSuccess, Action<string> onFail)
        {
            var request = new GoogleDriveFiles.ListRequest
            {
                Fields = new List<string>() { "files(id, size, modifiedTime)" },
                Q = $"'{EscapeQueryValue(parentFolderId)}' in parents and name = '{EscapeQueryValue(fileName)}'"
            };
            request.Send().OnDone += list =>
            {
                if (request.IsError || request.ResponseData.Files == null || request.ResponseData.Files.Count == 0)
                {
                    string sf = $"Failed to retrieve '{fileName}' file.";
                    Debug.Log(sf);
                    onFail?.Invoke(sf);
                    return;
                }

                // When there are several matches, the first one listed is used, and a warning is
                // logged.
                if (request.ResponseData.Files.Count > 1)
                {
                    Debug.LogWarning($"Multiple '{fileName}' files been found.");
                }

                GoogleDriveFiles.Download(request.ResponseData.Files[0].Id).Send().OnDone += jsonFile =>
                {
                    if (jsonFile == null || jsonFile.Content == null)
                    {
                        string df = $"Failed to download '{fileName}' file.";
                        Debug.Log(df);
                        onFail?.Invoke(df);
                        return;
                    }
                    string f = Encoding.UTF8.GetString(jsonFile.Content);
                    // The returned fileID is the id of the file that was downloaded, not of its
                    // folder.
                    onSuccess?.Invoke(new GoogleDriveResult() { value = f, fileID=request.ResponseData.Files[0].Id});
                };
            };
        }
        /// <summary>
        /// Recurses one path level per request. For ["Config","Shop"], it finds "Config" under
        /// root, then "Shop" under Config's id, and then succeeds with Shop's id. Only non-trashed
        /// folders match.
        /// </summary>
        private static void GetFileIDInsideFolderPath(string parentId, IReadOnlyList<string> pathFolderNames, int index, Action<GoogleDriveResult> onSuccess, Action<string> onFail)
        {
            var request = new GoogleDriveFiles.ListRequest
            {
                Fields = new List<string>() { "files(id)" },
                Q = $"'{EscapeQueryValue(parentId)}' in parents and name = '{EscapeQueryValue(pathFolderNames[index])}' and mimeType = 'application/vnd.google-apps.folder' and trashed = false"
            };

            Debug.Log(request.Q);

            request.Send().OnDone += list =>
            {
                if (request.IsError || request.ResponseData.Files == null || request.ResponseData.Files.Count == 0)
                {
                    Debug.Log(request.Error);
                    string sf = $"Failed to retrieve '{pathFolderNames[index]}' part of '{pathFolderNames[index]}' file path.";

                    Debug.Log(sf);
                    onFail?.Invoke(sf);
                    return;
                }

                if (request.ResponseData.Files.Count > 1)
                {
                    Debug.LogWarning($"Multiple '{pathFolderNames[index]}' folders been found.");
                }

                if (index < pathFolderNames.Count - 1)
                {
                    // The first matching folder's id becomes the parent for the next name.
                    GetFileIDInsideFolderPath(request.ResponseData.Files[0].Id, pathFolderNames, ++index, onSuccess, onFail);
                }
                else
                {
                    // Both value and fileID carry the folder id.
                    onSuccess.Invoke(new GoogleDriveResult() { value = request.ResponseData.Files[0].Id , fileID= request.ResponseData.Files[0].Id });
                }
            };
        }

    }
    [System.Serializable]
    public class GoogleDriveResult
    {
        public string value;
        public string fileID;

        /// <summary>
        /// THIS SHOULD ONLY BE USED AFTER CHECKING FOR EMPTY STRING OR ERROR MESSAGE
        /// </summary>
        public string AddFileIDToJsonFields()
        {
            // Inserting at index 1 places the field just after the opening character, for example
            // "{\"a\":1}" becomes "{\n  \"driveId\":\"id\",\"a\":1}".
            return value.Insert(1, "\n  \"driveId\":\"" + fileID + "\",");
        }
    }
}
