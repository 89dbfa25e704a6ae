/*
 * Serializable model of configuration versions: the container lists version entries, and each
 * entry lists the configuration files it uses. Each file is described by its folder, name and
 * Drive id, and from these the Drive path and lookup keys are derived.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script
{
    [System.Serializable]
    public class GameConfigurationVersionsContainer
    {
        public List<VersionConfigDetail> Versions = new();
    }
    [System.Serializable]
    public class VersionConfigDetail
    {
        public string m_Version = "NotDefined";
        public List<ConfigurationVersion> Versions = new();
    }

    /// <summary>
    /// We are storing the description of the configuration model into a json, that contains the files information and drive id
    /// </summary>
    [System.Serializable]
    public class ConfigurationVersion
    {
        public bool isMultipleSheet = false;
        public string driveId = "NotDefined";
        public string folder = "NotDefined";
        public string name = "NotDefined";
        public ConfigurationVersion(string folderName, string fileName)
        {
            folder = folderName;
            name = fileName;
            // A name containing " - " is flagged as multi-sheet, for example "Items - Shop".
            isMultipleSheet = name.Contains(" - ");
        }
        public string DrivePath
        {
            get
            {
                // A folder with no underscore maps straight to folder/name.json; otherwise the
                // first part is the folder and the rest becomes a name suffix.
                var folderParts = folder.Split('_');
                if (folderParts.Length == 1)
                {
                    // Path.Combine uses the platform separator, for example "Config" and "Items"
                    // give "Config/Items.json" or "Config\Items.json".
                    return System.IO.Path.Combine(folder, name) + ".json";
                }
                else
                {
                    string foldersAfterRoot = "";
                    for (int i = 1; i < folderParts.Length; i++)
                    {
                        foldersAfterRoot += folderParts[i] + (i < folderParts.Length - 1 ? "_" : "");
                    }

                    // For example, folder "Config_Shop_Daily" with name "Items" gives
                    // "Config/Items - Shop_Daily.json".
                    return folderParts[0] + "/" + name + " - " + foldersAfterRoot + ".json";
                }
            }
        }
        public string ExternalKey => folder;
        /// <summary>
        /// For example, folder "Config" with name "Items" gives "Config_Items".
        /// </summary>
        public string MatchVersionName => folder + "_" + name;
    }

}
