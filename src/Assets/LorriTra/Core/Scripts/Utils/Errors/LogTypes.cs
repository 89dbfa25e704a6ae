/*
 * Log categories; the enum shares its name with UnityEngine.LogType, so a file that imports both
 * namespaces must qualify it.
 */
namespace Assets.LorriTra.Core.Scripts.Utils.Errors
{
    public enum LogType
    {
        GameLogic,
        Data,
        AssetManagment,
        View,
        Controller
    }
}
