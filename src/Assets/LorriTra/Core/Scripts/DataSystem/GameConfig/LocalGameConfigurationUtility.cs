/*
 * Reads configuration JSON files from a fixed folder under Application.dataPath.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace Assets.LorriTra.Core.Scripts.DataSystem.GameConfig
{
    public static class LocalGameConfigurationUtility
    {
        public const string Format = ".json";

        /// <summary>
        /// Keys are file names with their extension, and only files whose extension is exactly
        /// ".json" are read. Directory.GetFiles throws if the folder does not exist.
        /// </summary>
        public static Dictionary<string,string> GetAllConfigs()
        {
            var output = new Dictionary<string, string>();
            string[] files = Directory.GetFiles(GetConfigFolder());

            for (int i = 0; i < files.Length; i++)
            {
                if (Path.GetExtension(files[i]) != Format) continue;
                var filename = Path.GetFileName(files[i]);
                output.Add(filename, GetConfigJsonLocal(filename));
            }
            return output;
        }
        
        /// <summary>
        /// Both "levels" and "levels.txt" become "&lt;folder&gt;/levels.json".
        /// </summary>
        public static string GetGlobalJsonPath(string jsonName)
            => Path.Combine(GetConfigFolder(), Path.ChangeExtension(jsonName,Format));

        public static string GetConfigFolder()
            => Path.Combine(Application.dataPath, "Data/GameConfiguration/Local/");

        public static string GetConfigJsonLocal(string jsonName)
        {
            // A missing file gives "{}", an empty JSON object, rather than an error.
            if (!File.Exists(GetGlobalJsonPath(jsonName)))
            {
                return "{}";
            }
            StreamReader reader = new StreamReader(GetGlobalJsonPath(jsonName));
            string output = reader.ReadToEnd();
            reader.Close();
            return output;
        }
    }

}
