/*
 * Read-only client credentials: authorization and token endpoint strings plus a client ID and
 * secret.
 */
namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.Authorization
{
    public interface IClientCredentials
    {

        string AuthUri { get; }
        string TokenUri { get; }
        string ClientId { get; }
        string ClientSecret { get; }
    }

}
