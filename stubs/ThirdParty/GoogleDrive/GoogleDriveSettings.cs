// Stand-in for the UnityGoogleDrive library's settings (the part the game vendored without it). Not that library's code.
// There is no Drive here: files are served from a local folder, whose subfolders are the Drive folders.
using System.IO;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime
{
    public static class GoogleDriveSettings
    {
        private static string s_LocalFolder;

        /// <summary>The folder that stands for the Drive's root ("root"). Default: a "GoogleDrive" folder under
        /// Application.persistentDataPath. Setting null goes back to the default.</summary>
        public static string LocalFolder
        {
            get => s_LocalFolder ?? Path.Combine(Application.persistentDataPath, "GoogleDrive");
            set => s_LocalFolder = value;
        }
    }
}
