/*
 * Holds version metadata for a configuration category, read from JSON; every field starts as
 * "NotDefined".
 */
using System;
using UnityEngine;
using Assets.LorriTra.Core.Scripts.DataSystem.HandlerGeneric;

namespace Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric
{
    [Serializable]
    public class GameConfigurationData
    {
        public string creationdate = "NotDefined";
        public string driveId = "NotDefined";
        public string version = "NotDefined";
        public string versionName ="NotDefined";
        
        public GameConfigurationData(string json,string categoryName)
        {
            GameConfigurationData gd = JsonUtility.FromJson<GameConfigurationData>(json);
            version = gd.version;
            creationdate = gd.creationdate;
            // A defined versionName gets the category as a prefix: "v3" in category "Levels"
            // becomes "Levels_v3".
            versionName = gd.versionName == "NotDefined" ? gd.versionName : categoryName + "_" + gd.versionName;
            // An empty or null driveId in the JSON keeps "NotDefined".
            if (!string.IsNullOrEmpty(gd.driveId))
            {
                driveId = gd.driveId;
            }
        }

        public GameConfigurationData()
        {
        }
    }
    
}
