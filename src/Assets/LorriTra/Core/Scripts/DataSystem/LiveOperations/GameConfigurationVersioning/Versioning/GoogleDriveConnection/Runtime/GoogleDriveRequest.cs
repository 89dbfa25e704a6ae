using System;
using UnityEngine;
using UnityEngine.Networking;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API.Data;


namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime
{
    /// <summary>
    /// Abstraction of the Google Drive Request.
    /// </summary>
    public abstract class GoogleDriveRequest : IDisposable
    {
        /// <summary>
        /// Returns the request URI.
        /// </summary>
        public abstract string Uri { get; protected set; }

        /// <summary>
        /// Returns the request method. Available options: GET, POST, PATCH, DELETE, UPLOAD.
        /// </summary>
        public abstract string Method { get; protected set; }

        /// <summary>
        /// Returns the progress of the request completion. If the request is not running, then this property will return a nan.
        /// </summary>
        public abstract float Progress { get; }

        /// <summary>
        /// Returns true if the request is still running.
        /// </summary>
        public abstract bool IsRunning { get; }

        /// <summary>
        /// Returns true is the request is finished.
        /// </summary>
        public abstract bool IsDone { get; protected set; }

        /// <summary>
        /// Returns true is the request failed because of an error.
        /// </summary>
        public abstract bool IsError { get; }

        /// <summary>
        /// If error happened with the request, then returns an error message, otherwise empty string.
        /// </summary>
        public abstract string Error { get; protected set; }

        /// <summary>
        /// Free resources that is in use by this request instance.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Sends the request to the API.
        /// </summary>
        /// <returns>Returns the YeildInstruction for the coroutine.</returns>
        public abstract GoogleDriveRequestYeildInstruction SendNonGeneric();

        /// <summary>
        /// Returns response data in specified type, the specified type must contain all the fields corrensponding to the Json fields in the response.
        /// </summary>
        public abstract T GetResponseData<T>() where T : ResourceData;

        /// <summary>
        /// Aborts the request.
        /// </summary>
        public abstract void Abort();
        /// <summary>
        /// Marks a parameter of the request as a query parameter.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        protected sealed class QueryParameterAttribute : Attribute
        {
        }
    }
}
