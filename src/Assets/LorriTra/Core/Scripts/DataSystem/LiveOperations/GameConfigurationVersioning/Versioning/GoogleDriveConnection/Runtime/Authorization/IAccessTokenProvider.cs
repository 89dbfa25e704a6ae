/*
 * ProvideAccessToken starts the request, and OnDone passes the provider back so one handler can
 * read IsDone and IsError from its argument.
 */
using System;

namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.Authorization
{
    public interface IAccessTokenProvider
    {
        bool IsDone { get; }
        bool IsError { get; }

        event Action<IAccessTokenProvider> OnDone;
        void ProvideAccessToken();
    }

}
