using System;
using Cyledex.Dml;

namespace Cyledex.ReportingServices.Programming
{
    /// <summary>
    /// Represents a node in the logical execution tree.
    /// </summary>
    public abstract class ExecutionNode : ManagedObject
    {
        /// <summary>
        /// Called by <see cref="Execute"/> when the node may execute.
        /// </summary>
        /// <param name="context">The execution context.</param>
        protected abstract void OnExecute(ExecutionContext context);

        /// <summary>
        /// Executes this node if execution is allowed.
        /// </summary>
        /// <param name="context">The execution context.</param>
        public void Execute(ExecutionContext context)
        {
            // The node is put on the context stack before running so errors raised inside it are
            // recorded against this node.
            context.PushExecutionNodeToStack(this);

            try
            {
                OnExecute(context);
            }
            catch (Exception ex)
            {
                // Any exception from OnExecute is turned into a context error, so one failing node
                // does not stop its callers; they must check the context to see it.
                context.AddError(String.Format("An unknown system error occurred during the execution: {0}", ex.Message));
            }

            context.PopExecutionNodeToStack();
        }
    }
}
