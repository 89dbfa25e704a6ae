// Stand-in for the UnityGoogleDrive library's generic request and yield instructions (the part the game vendored
// without them). Not that library's code. The game's own abstract, non-generic GoogleDriveRequest is in the game
// project, which this project cannot reference, so the requests here derive from GoogleDriveRequest<TResponse> only.
// A request runs against the local folder when sent; its completion comes on the main thread (posted to the
// SynchronizationContext captured at Send), or at once when there is none.
using System;
using System.Threading;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API.Data;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime
{
    public abstract class GoogleDriveRequest<TResponse> where TResponse : ResourceData
    {
        private GoogleDriveRequestYeildInstruction<TResponse> m_Instruction;

        internal GoogleDriveRequest() { }

        public bool IsDone { get; private set; }

        public bool IsError => !string.IsNullOrEmpty(Error);

        /// <summary>The error message when the request failed, otherwise an empty string.</summary>
        public string Error { get; private set; } = "";

        /// <summary>The answer; null when the request failed or is not done.</summary>
        public TResponse ResponseData { get; private set; }

        public GoogleDriveRequestYeildInstruction<TResponse> Send()
        {
            if (m_Instruction != null) return m_Instruction;
            GoogleDriveRequestYeildInstruction<TResponse> instruction = new GoogleDriveRequestYeildInstruction<TResponse>();
            m_Instruction = instruction;

            TResponse response = Execute(out string error);
            SendOrPostCallback complete = _ =>
            {
                ResponseData = response;
                Error = error ?? "";
                IsDone = true;
                if (IsError) Debug.Log("[Google Drive] " + Describe() + " failed: " + Error);
                else Debug.Log("[Google Drive] " + Describe() + " done");
                instruction.Complete(response);
            };
            SynchronizationContext context = SynchronizationContext.Current;
            if (context == null) complete(null);
            else context.Post(complete, null);
            return instruction;
        }

        /// <summary>Does the request against the local folder; a failure is given through error and returns null.</summary>
        internal abstract TResponse Execute(out string error);

        internal abstract string Describe();
    }

    public abstract class GoogleDriveRequestYeildInstruction : CustomYieldInstruction
    {
        internal bool m_Done;

        internal GoogleDriveRequestYeildInstruction() { }

        /// <summary>A coroutine waits until the request is done.</summary>
        public override bool keepWaiting => !m_Done;
    }

    public sealed class GoogleDriveRequestYeildInstruction<TResponse> : GoogleDriveRequestYeildInstruction where TResponse : ResourceData
    {
        private Action<TResponse> m_OnDone;
        private TResponse m_Response;

        internal GoogleDriveRequestYeildInstruction() { }

        /// <summary>Raised with the response data when the request is done; a handler added after that is called at once.</summary>
        public event Action<TResponse> OnDone
        {
            add
            {
                if (m_Done) value?.Invoke(m_Response);
                else m_OnDone += value;
            }
            remove => m_OnDone -= value;
        }

        internal void Complete(TResponse response)
        {
            m_Response = response;
            m_Done = true;
            Action<TResponse> handlers = m_OnDone;
            m_OnDone = null;
            handlers?.Invoke(response);
        }
    }
}
