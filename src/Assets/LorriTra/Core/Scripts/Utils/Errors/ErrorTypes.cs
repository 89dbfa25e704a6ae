/*
 * Error codes for reporting; OK comes first, so the value 0 and any unset ErrorTypes read as OK.
 * Appending new codes keeps the integer values of existing ones unchanged.
 */
namespace Assets.LorriTra.Core.Scripts.Utils.Errors
{
    public enum ErrorTypes
    {
        OK,
        Unknow,
        NotFind,
        Initialization,
        BridgeAccessKeyNotSetUp,
        TimeOut,
        PlayFabError,
        JsonParsing,
        ConfigLoading,
        BridgeProcess,
        writingError,
        AssetLoadError,
        FirebaseError,
        FirebaseAuthError,
        FirebaseRemoteConfigError,
        FirebaseFirestoreError,
        FirebaseTimeout
    }
}
