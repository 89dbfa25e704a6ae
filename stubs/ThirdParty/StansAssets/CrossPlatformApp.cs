// Stand-in for Stan's Assets Ultimate Mobile build info (the version the game shows). Not Stan's Assets' code.
using UnityEngine;

namespace SA.CrossPlatform.App
{
    public static class UM_Build
    {
        public static UM_iBuildInfo Info { get; } = new UM_iBuildInfo();
    }

    public sealed class UM_iBuildInfo
    {
        internal UM_iBuildInfo() { }

        /// <summary>The application's version, as the engine reports it.</summary>
        public string Version => Application.version;
    }
}
