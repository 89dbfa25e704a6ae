/*
 * Typed asynchronous operation that completes once with a value and an error code, invoking either
 * the OK or the error callback. A parent counts the children added as needed and, after
 * SetAsWaitForNeededSubOperationToComplete has been called and all of them have finished,
 * completes itself. The non-generic base keeps the error code and the child list used to print an
 * indented status tree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Utils.Errors
{
    public class AsyncProcess<TReturn> : AsyncProcess
    {
        public Action<AsyncResult<TReturn>> onCompleteError;
        public Action<AsyncResult<TReturn>> onCompleteOK;
        TReturn m_Result;

        protected float m_StartTime;
        bool m_ProcessComplete = false;

        /// <summary>
        /// Counts needed children that finished, whether with OK or with an error.
        /// </summary>
        public int m_SubProcessCompleted = 0;
        protected int m_SubProcessCount = 0;
        private bool m_WaitForSubCompleteProcess = false;

        public AsyncProcess(Action<AsyncResult<TReturn>> onCompleteOK, Action<AsyncResult<TReturn>> onCompleteError)
        {
            this.onCompleteOK = onCompleteOK;
            this.onCompleteError = onCompleteError;
            m_StartTime = UnityEngine.Time.time;
        }

        public AsyncProcess()
        {
            m_StartTime = UnityEngine.Time.time;
        }

        /// <summary>
        /// Needed children get OnSubProcessComplete on both callbacks; this compiles because the
        /// method takes AsyncResult, the base of AsyncResult&lt;TSubReturn&gt;, so it converts to
        /// either callback type. Children not needed only join the detail tree.
        /// </summary>
        public AsyncProcess<TSubReturn> AddProcess<TSubReturn>(AsyncProcess<TSubReturn> process, object subject = null, bool neededToComplete = true)
        {
            if (neededToComplete)
            {
                process.onCompleteOK += OnSubProcessComplete;
                process.onCompleteError += OnSubProcessComplete;
                m_SubProcessCount++;
            }
            m_AsyncSubProcess.Add(process);
            return process;
        }

        protected void OnSubProcessComplete(AsyncResult reportCompleted)
        {
            m_SubProcessCompleted++;
            CheckSubProcessComplete();
        }

        private void CheckSubProcessComplete()
        {
            // Both conditions are required: without the wait flag, a parent could complete after
            // its first child while further children are still being added.
            if (m_SubProcessCompleted >= m_SubProcessCount && m_WaitForSubCompleteProcess)
            {
                // Completes with the stored result and the default OK error, whatever the children
                // reported.
                CompleteProcess(m_Result);
            }
        }

        /// <summary>
        /// Call after the last AddProcess; with no needed children, or all of them already
        /// finished, it completes at once.
        /// </summary>
        public void SetAsWaitForNeededSubOperationToComplete()
        {
            m_WaitForSubCompleteProcess = true;
            CheckSubProcessComplete();
        }

        public void CompleteProcess(TReturn value, ErrorTypes error = ErrorTypes.OK)
        {
            // Later calls are ignored, so the callbacks run at most once.
            if (m_ProcessComplete)
            {
                return;
            }

            m_ProcessComplete = true;
            m_Error = error;
            if (error == ErrorTypes.OK)
            {
                onCompleteOK?.Invoke(new AsyncResult<TReturn>(this, value));
            }
            else
            {
                onCompleteError?.Invoke(new AsyncResult<TReturn>(this, value));
            }
        }
    }

    public class AsyncProcess
    {
        public ErrorTypes m_Error = ErrorTypes.OK;
        protected string m_Name = "NotDefined";

        protected List<AsyncProcess> m_AsyncSubProcess = new List<AsyncProcess>();

        public string GetDetails()
        {
            string report = "";
            int indentLevel = 0;
            report += "Base : " + m_Error + "\n" + GetDetailsRecursive(ref report, indentLevel);
            return report;
        }

        /// <summary>
        /// Appends one line per child, indented six spaces per depth level, then that child's own
        /// children one level deeper; report is passed by ref so every level writes to the same
        /// string.
        /// </summary>
        protected string GetDetailsRecursive(ref string report, int indentLevel)
        {
            indentLevel++;
            string indent = "";
            for (int i = 0; i < indentLevel; i++)
            {
                indent += "      ";
            }
            for (int i = 0; i < m_AsyncSubProcess.Count; i++)
            {
                report += indent + m_AsyncSubProcess[i] + " : " + m_AsyncSubProcess[i].m_Error + "\n";
                m_AsyncSubProcess[i].GetDetailsRecursive(ref report, indentLevel);
            }
            return report;
        }
    }

    /// <summary>
    /// Empty base so that one handler taking AsyncResult can subscribe to results of any type.
    /// </summary>
    public class AsyncResult
    {
    }

    public class AsyncResult<TData> : AsyncResult
    {
        public AsyncResult(AsyncProcess<TData> process, TData result)
        {
            Process = process;
            Result = result;
        }
        public AsyncProcess<TData> Process { get; protected set; }

        public TData Result { get; }
    }
}
