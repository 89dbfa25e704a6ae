/*
 * Exposes a read-only data version string for the configuration types that implement it.
 */
namespace Assets.LorriTra.Core.Scripts.DataSystem.GameConfig.CHGeneric
{
    public interface ICHVersion
    {
        string DataVersion { get; }
    }
}
