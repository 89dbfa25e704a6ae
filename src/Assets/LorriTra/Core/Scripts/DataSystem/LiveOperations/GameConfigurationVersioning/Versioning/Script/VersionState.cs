/*
 * Six version check results; UpToDate is 0 and the default, and the others follow declaration
 * order.
 */
namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.Script
{
    public enum VersionState
    {
        UpToDate,
        OutDated,
        Missing,
        WrongConfig,
        NoModel,
        Modified
    }
}
