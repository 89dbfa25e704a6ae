// Stand-in for the UnityGoogleDrive library's Drive data types (the part the game vendored without them).
// Not that library's code. A file's id is its path relative to GoogleDriveSettings.LocalFolder ('/' separated).
using System.Collections.Generic;

namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API.Data
{
    public abstract class ResourceData
    {
    }

    public sealed class File : ResourceData
    {
        public string Id { get; internal set; }
        public string Name { get; internal set; }
        public string MimeType { get; internal set; }

        /// <summary>The file's bytes, for a download.</summary>
        public byte[] Content { get; internal set; }
    }

    public sealed class FileList : ResourceData
    {
        public List<File> Files { get; internal set; }
    }
}
