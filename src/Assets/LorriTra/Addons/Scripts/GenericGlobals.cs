/*
 * Shared asset paths, folder names and scene and layer settings, read by other code through the
 * static class. Most are compile-time constants, while the three static fields are computed or
 * assigned at class initialization.
 */
using System;
using Assets.LorriTra.Core.Scripts.Router;

namespace Assets.LorriTra.Addons.Scripts
{
    public static class GenericGlobals
    {
        public const string ResourcePath = "Assets/Resources/";
        public const string EditorResourcesPath = "Assets/LorriTra/Addons/EditorResources/";
        public const string CreationScriptFolder = "CreationScripts/";
        public static string LocalizationLocalAssetsPath = "Localization/"; //Do not change, used by others 
        public const string GameConfigurationLocalPath = "Data/GameConfiguration/Local/"; //Do not change, used by others
        public const string DefaultAssetTag = "Default";
        public static string ConfigLocalizationPath = "Assets/Data/GameConfiguration/LocalizationCH.asset";
        public const string GlobalAssetLinkerPath = "Assets/Data/AssetLinkers/Global AssetLinker.asset";
        public const string GameConfigurationAssetPath = "Data/GameConfiguration/";
        public const string GameSaveAssetPath = "Data/GameSave/";
        public const string CoreAssetPath = "Data/Core/";
        public const string PrefabPresetsFolderPath = "Assets/GFX/Presets/";
        public const string AssetManagementAssetPath = "Data/Asset Management/";
        public const string ExecutionProcessAssetPath = "Assets/LorriTra/Addons/EditorResources/ExecutionProcessSettings.asset";
        /// <summary>
        /// Computed once, from the count of Route enum names plus one, so it is one above the
        /// number of routes; for example, five Route names would give "6".
        /// </summary>
        public static string TopLayer = (Enum.GetNames(typeof(Route)).Length+1).ToString();
        public const int UIPlaneDistance = 10;//Do not change, used by others 
        public const string TransitionScene = "Empty";
    }
}
