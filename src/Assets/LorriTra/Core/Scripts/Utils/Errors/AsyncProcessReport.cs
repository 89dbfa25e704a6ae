/*
 * Tree of named asynchronous steps, each completing once with an error code. A parent creates
 * children with AddProcess under unique keys, and children marked as needed report back to it.
 * After SetAsWaitForNeededSubOperationToComplete, once every needed child has finished, the parent
 * completes with the first child error found, or with OK. Callers can poll ProcessComplete and OK,
 * look children up by key, and print the whole tree with GetDetails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Utils.Errors
{
    public class AsyncProcessReport
    {
        public ErrorTypes m_Error = ErrorTypes.OK;
        /// <summary>
        /// Parallel to m_AsyncProcessKeys: the child at index i is stored under the key at the same
        /// index.
        /// </summary>
        protected List<AsyncProcessReport> m_AsyncProcess = new List<AsyncProcessReport>();
        protected List<string> m_AsyncProcessKeys = new List<string>();
        protected int m_SubProcessCount = 0;
        public int subProcessCompleted = 0;
        private bool m_WaitForSubCompleteProcess = false;

        public Action<AsyncProcessReport> onCompleteError;
        public Action<AsyncProcessReport> onCompleteOK;
        public Action<AsyncProcessReport> onSubProcessComplete;

        private bool processComplete = false;
        protected float startTime = 0;
        /// <summary>
        /// Compared with differences of UnityEngine.Time.time, which counts seconds.
        /// </summary>
        protected const int MaximumProcessTime = 5000;
        public string Name { get; protected set; }

        public AsyncProcessReport(Action<AsyncProcessReport> onCompleteOK, Action<AsyncProcessReport> onCompleteError)
        {
            this.onCompleteOK = onCompleteOK;
            this.onCompleteError = onCompleteError;
            this.startTime = UnityEngine.Time.time;
        }

        public AsyncProcessReport(Action<AsyncProcessReport> onCompleteOK, Action<AsyncProcessReport> onCompleteError, object subject)
        {
            this.onCompleteOK = onCompleteOK;
            this.onCompleteError = onCompleteError;
            Subject = subject;
            this.startTime = UnityEngine.Time.time;
        }

        public AsyncProcessReport(object subject)
        {
            Subject = subject;
            startTime = UnityEngine.Time.time;
        }

        public AsyncProcessReport()
        {
            this.startTime = UnityEngine.Time.time;
        }

        public object Subject { get; private set; }

        /// <summary>
        /// False until the process has completed, then true only when the error is OK.
        /// </summary>
        public bool OK
        {
            get
            {
                if (!processComplete)
                {
                    return false;
                }
                return m_Error == ErrorTypes.OK;
            }
        }

        //ProcessComplete means that all child process are completed
        public bool ProcessComplete
        {
            get
            {
                // Reading this property has a side effect: once more than MaximumProcessTime has
                // passed since construction, it completes the process with TimeOut, which fires
                // onCompleteError if the process was not yet complete.
                if (UnityEngine.Time.time - startTime > MaximumProcessTime)
                {
                    CompleteProcess(ErrorTypes.TimeOut);
                }

                // Returns false while any child, needed or not, is incomplete; each child's getter
                // applies its own timeout check, so the check recurses down the tree.
                for (int i = 0; i < m_AsyncProcess.Count; i++)
                {
                    if (!m_AsyncProcess[i].ProcessComplete)
                    {
                        return false;
                    }
                }

                return processComplete;
            }
        }

        /// <summary>
        /// Unlike ProcessComplete, this ignores this report's own state and only checks the
        /// children.
        /// </summary>
        public bool SubProcessComplete
        {
            get
            {
                for (int i = 0; i < m_AsyncProcess.Count; i++)
                {
                    if (!m_AsyncProcess[i].ProcessComplete)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        private ErrorTypes SubError
        {
            get
            {
                // The first non-OK child in insertion order wins, with not-needed children
                // included: children with errors OK, X, Y give X.
                for (int i = 0; i < m_AsyncProcess.Count; i++)
                {
                    if (m_AsyncProcess[i].m_Error != ErrorTypes.OK)
                    {
                        return m_AsyncProcess[i].m_Error;
                    }
                }

                return ErrorTypes.OK;
            }
        }

        /// <summary>
        /// Returns null for an unknown key, whereas GetProcess throws for one.
        /// </summary>
        public AsyncProcessReport this[string key]
        {
            get
            {
                int indexOf = m_AsyncProcessKeys.IndexOf(key);
                if (indexOf < 0)
                {
                    return null;
                }
                return m_AsyncProcess[indexOf];
            }
        }

        public AsyncProcessReport AddProcess(string keyName, object subject = null, bool neededToComplete = true)
        {
            //If a process has already been started with this name, return
            if (m_AsyncProcessKeys.Contains(keyName))
            {
                // A duplicate key is refused: the error is logged and null is returned, leaving
                // the existing child untouched.
                Debug.LogError("an Async Operation already exist");
                return null;
            }

            AsyncProcessReport process = new AsyncProcessReport(subject);
            process.Name = keyName;
            if (neededToComplete)
            {
                // Both outcomes count toward the parent, so a failing child still lets the parent
                // finish, and the failure then surfaces through SubError.
                process.onCompleteOK += OnSubProcessComplete;
                process.onCompleteError += OnSubProcessComplete;
                m_SubProcessCount++;
            }
            //Create a new asyncprocess and add it to the list
            m_AsyncProcess.Add(process);
            m_AsyncProcessKeys.Add(keyName);
            return process;
        }

        public AsyncProcessReport AddProcess(string keyName, Action<AsyncProcessReport> onCompleteOK, Action<AsyncProcessReport> onCompleteError, object subject = null, bool neededToComplete = true)
        {
            var process = AddProcess(keyName, subject, neededToComplete);
            // These are added after the parent's counter, so when the child completes, the parent
            // counts it, and may complete itself, before these callbacks run.
            process.onCompleteOK += onCompleteOK;
            process.onCompleteError += onCompleteError;
            return process;
        }

        protected void OnSubProcessComplete(AsyncProcessReport reportCompleted)
        {
            // Example: with two needed children and the wait flag set, the first completion gives
            // 1 of 2 and nothing else happens; the second gives 2 of 2 and the parent completes.
            subProcessCompleted++;
            CheckSubProcessComplete();
        }

        public void SetProcessSubject(object subject)
        {
            Subject = subject;
        }

        public void SetAsWaitForNeededSubOperationToComplete()
        {
            m_WaitForSubCompleteProcess = true;
            CheckSubProcessComplete();
        }

        private void CheckSubProcessComplete()
        {
            if (subProcessCompleted >= m_SubProcessCount && m_WaitForSubCompleteProcess)
            {
                // onSubProcessComplete runs each time this check passes, while CompleteProcess
                // only acts the first time.
                onSubProcessComplete?.Invoke(this);
                CompleteProcess(SubError);
            }
        }

        public AsyncProcessReport GetProcess(string keyName)
        {
            // An unknown key gives IndexOf -1, and the list indexer then throws
            // ArgumentOutOfRangeException.
            return m_AsyncProcess[m_AsyncProcessKeys.IndexOf(keyName)];
        }

        public void CompleteProcess(ErrorTypes error = ErrorTypes.OK)
        {
            // Once complete, later calls are ignored, including the timeout raised from
            // ProcessComplete.
            if (processComplete)
            {
                return;
            }

            processComplete = true;
            m_Error = error;
            if (error == ErrorTypes.OK)
            {
                if (onCompleteOK != null)
                {
                    onCompleteOK(this);
                }
            }
            else
            {
                if (onCompleteError != null)
                {
                    onCompleteError(this);
                }
            }
        }

        /// <summary>
        /// Output is a "Base : error" line followed by one "key : error" line per descendant,
        /// indented six spaces per depth level.
        /// </summary>
        public string GetDetails()
        {
            string report = "";
            int indentLevel = 0;
            report += "Base : " + m_Error + "\n";
            GetDetailsRecursive(ref report, ref indentLevel);
            return report;
        }

        private string GetDetailsRecursive(ref string report, ref int indentLevel)
        {
            // indentLevel is passed by ref, so the decrement at the end restores the depth before
            // control returns to the parent's loop.
            indentLevel++;
            string indent = "";
            for (int i = 0; i < indentLevel; i++)
            {
                indent += "      ";
            }
            for (int i = 0; i < m_AsyncProcessKeys.Count; i++)
            {
                report += indent + m_AsyncProcessKeys[i] + " : " + m_AsyncProcess[i].m_Error + "\n";
                m_AsyncProcess[i].GetDetailsRecursive(ref report, ref indentLevel);
            }
            indentLevel--;
            return report;
        }
    }
}
