using Assets.LorriTra.Core.Scripts.Utils.Errors;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Loadings
{
    /// <summary>
    /// Represents a handler for executing a list of processes.
    /// </summary>
    [Serializable]
    public class ExecutionProcessHandler
    {
        /// <summary>
        /// The list of processes to be executed.
        /// </summary>
        public List<ExecutionProcess> m_Process = new List<ExecutionProcess>();

        /// <summary>
        /// Rises from 0 toward 1 as processes finish without error.
        /// </summary>
        public float Progression { get; private set; }

        public event Action<float> OnExecutionProgress;

        /// <summary>
        /// Schedules a process to be executed.
        /// </summary>
        /// <param name="process">The process to be scheduled.</param>
        public void ScheduleExecution(ExecutionProcess process)
        {
            m_Process.Add(process);
        }

        private int m_IndexProgression = 0;
        private AsyncProcessReport m_Report;
        private string m_ReportDetails;
        private float m_ProgressPerExecution;

        /// <summary>
        /// Executes the scheduled process report.
        /// </summary>
        /// <param name="report">The async process report to report progress and completion.</param>
        public void ExecuteProcess(AsyncProcessReport report)
        {
            m_Report = report;

            // Expects at least one scheduled process; with none, IterateOverExecutionIndex indexes
            // an empty list and throws. With 4 processes each adds 0.25.
            m_ProgressPerExecution = 1f / m_Process.Count;
            // Ascending by priority. The order among equal priorities is not kept, which does not
            // matter because they run as one batch.
            m_Process.Sort((process, executionProcess) => process.m_PriorityIndex >= executionProcess.m_PriorityIndex ? 1 : -1);
            // Only the first batch is started here; each finished batch starts the next.
            RecursiveProcess(report.AddProcess($"ExecuteIndex_{m_IndexProgression}", null, true));
        }

        /// <summary>
        /// Executes each process in the list recursively.
        /// </summary>
        /// <param name="report">The async process report to report progress and completion.</param>
        private void RecursiveProcess(AsyncProcessReport report)
        {
            report.onCompleteOK += delegate
            {                
                // After a batch, m_IndexProgression holds its last index, so this means every
                // process has run.
                if (m_IndexProgression == m_Process.Count - 1)
                {
                    Debug.Log(m_ReportDetails);
                    m_Report.CompleteProcess(ErrorTypes.OK);
                    return;
                }
                // Moves to the first process of the next priority.
                m_IndexProgression++;
                RecursiveProcess(m_Report.AddProcess($"ExecuteIndex_{m_IndexProgression}", null, true));
            };
            // Replaces any earlier error handler; a stopped batch starts no later batch.
            report.onCompleteError = delegate (AsyncProcessReport processReport)
            {
                m_ReportDetails += report.Name + ("  <color=red>STOPPED</color>\n");
                Debug.Log(m_ReportDetails);
            };

            IterateOverExecutionIndex(m_IndexProgression, report);
        }

        /// <summary>
        /// Iterates over the executions that share the same priority index.
        /// </summary>
        /// <param name="startIndex">The starting index.</param>
        /// <param name="report">The async process report to report progress and completion.</param>
        private void IterateOverExecutionIndex(int startIndex, AsyncProcessReport report)
        {
            // Every process sharing this priority starts now, without waiting for the others.
            var priorityIndex = m_Process[startIndex].m_PriorityIndex;
            m_ReportDetails += string.Format("{0} - {1}\n", priorityIndex, report.Name);
            for (int i = startIndex; i < m_Process.Count; i++)
            {
                var process = m_Process[i];
                if (process.m_PriorityIndex != priorityIndex) break;
                // Left at the batch's last index for the completion handler to continue from.
                m_IndexProgression = i;
                // logReport wraps subReport so a non-blocking error can be turned into OK before
                // it reaches the batch report.
                var logReport = report.AddProcess($"ExecutionProcess_{i}", null, process.m_WaitUntilComplete);
                var subReport = logReport.AddProcess($"ExecutionProcess_{i}", null, process.m_WaitUntilComplete);
                subReport.onCompleteOK += delegate
                {
                    m_ReportDetails += string.Format("        -{0} <color=green>{1}</color>\n",process.Name, subReport.m_Error);
                    // Only successes add progress; 4 processes with one non-blocking error end at
                    // 0.75.
                    Progression += m_ProgressPerExecution;
                    OnExecutionProgress?.Invoke(Progression);
                    logReport.CompleteProcess(ErrorTypes.OK);
                };
                subReport.onCompleteError += delegate
                {
                    m_ReportDetails += string.Format("        -{0} <color=red>{1}</color>\n", process.Name, subReport.m_Error);
                    // Only blocking processes pass their error up to the batch.
                    if(process.m_BlockExecutionIfError)
                    {
                        logReport.CompleteProcess(subReport.m_Error);
                    } else
                    {
                        logReport.CompleteProcess(ErrorTypes.OK);
                    }
                };
                // The execution must complete subReport, or the batch never finishes.
                process.m_Execution(subReport);
            }
            report.SetAsWaitForNeededSubOperationToComplete();
        }


    }
}
