using Assets.LorriTra.Core.Scripts.Utils.Errors;
using System;

namespace Assets.LorriTra.Core.Scripts.Loadings
{
    /// <summary>
    /// Represents a process to be executed.
    /// </summary>
    [Serializable]
    public class ExecutionProcess
    {
        public bool m_WaitUntilComplete;
        public bool m_BlockExecutionIfError;
        /// <summary>
        /// A delegate that represents the process to be executed.
        /// The process takes an AsyncProcessReport as an argument.
        /// </summary>
        public Action<AsyncProcessReport> m_Execution;

        /// <summary>
        /// The priority index of the process.
        /// </summary>
        public int m_PriorityIndex = 100;

        /// <summary>
        /// Creates a new instance of the ExecutionProcess class.
        /// </summary>
        /// <param name="process">The delegate that represents the process to be executed.</param>
        /// <param name="priorityIndex">The priority index of the process.</param>
        /// <param name="shouldWaitProcess">Whether the process should wait until it is completed.</param>
        public ExecutionProcess(Action<AsyncProcessReport> process,
            int priorityIndex = 0,
            bool shouldWaitProcess = true,
            bool blockExecutionIfError = false)
        {
            // An instance made through this constructor always takes priorityIndex, which defaults
            // to 0. The field's default of 100 applies only to instances not built here.
            m_Execution = process;
            m_PriorityIndex = priorityIndex;
            m_WaitUntilComplete = shouldWaitProcess;
            m_BlockExecutionIfError = blockExecutionIfError;
        }

        /// <summary>
        /// Name reads the delegate's method, so it throws NullReferenceException when m_Execution
        /// is null.
        /// </summary>
        public string Name => m_Execution.Method.Name;
    }
}
