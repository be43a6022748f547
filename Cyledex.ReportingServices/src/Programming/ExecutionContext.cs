/*
 * Tracks one run of execution nodes using a stack of active nodes, a parallel stack of position
 * counters that gives each node a dotted offset, and a list of errors. Pushes and pops must pair
 * around each node's execution. A push increments the counter at the current level and opens a new
 * level at zero. AddError records the top node's type name, the message and a stack trace, and
 * sets a flag that stays set until ClearExecutionErroneous.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cyledex.ReportingServices.Programming.Commands;

namespace Cyledex.ReportingServices.Programming
{
    public class ExecutionContext
    {
        private Stack<ExecutionNode> _executionStack = new Stack<ExecutionNode>();
        private List<ExecutionError> _errors = new List<ExecutionError>();
        /// <summary>
        /// Always holds one more entry than _executionStack. The bottom entry counts top-level
        /// nodes started, and each entry above it counts the children started under the node at
        /// that depth.
        /// </summary>
        private Stack<int> _executionOffsetStack = new Stack<int>();

        public ExecutionContext()
        {
            _executionOffsetStack.Push(0);
        }

        public ExecutionError[] Errors
        {
            // Returns a copy, so callers cannot change the recorded errors.
            get { return _errors.ToArray(); }
        }

        public bool IsExecutionErroneous { get; private set; }

        internal void PushExecutionNodeToStack(ExecutionNode executionNode)
        {
            _executionStack.Push(executionNode);
            // Example: starting from [0], pushing node A gives [1, 0] (bottom to top). Popping A
            // and pushing a sibling gives [2, 0], and pushing a child of that sibling gives [2, 1,
            // 0].
            var executionOffsetStep = _executionOffsetStack.Pop();
            _executionOffsetStack.Push(++executionOffsetStep);
            _executionOffsetStack.Push(0);
        }

        internal ExecutionNode PopExecutionNodeToStack()
        {
            _executionOffsetStack.Pop();
            return _executionStack.Pop();
        }

        internal string GetCurrentExecutionOffset()
        {
            // A Stack enumerates from the top, so Skip(1) drops the innermost level's child
            // counter and Reverse puts the outermost level first. For [2, 1, 0] this yields "2.1".
            return string.Join(".",
                _executionOffsetStack.Skip(1).Reverse().Select(eos => eos.ToString()).ToArray());
        }

        internal string GetCurrentStackTrace()
        {
            // Both arrays are ordered top first, so index i pairs each node with its own position.
            // For [2, 1, 0] with nodes A then B, B gets 1 and A gets 2.
            var executionOffsets = _executionOffsetStack.Skip(1).Select(eos => eos).ToArray();
            var nodes = _executionStack.ToArray();

            StringBuilder stackTrace = new StringBuilder();
            for (int i = 0; i < _executionStack.Count; i++)
            {
                if (i > 0)
                {
                    stackTrace.AppendLine();
                }

                stackTrace.Append(nodes[i].GetType().Name);
                stackTrace.Append("\tOffset: ").Append(executionOffsets[i]).Append(")");
            }
            return stackTrace.ToString();
        }

        public void AddError(string message)
        {
            IsExecutionErroneous = true;
            // Needs at least one node on the stack, because Peek on an empty Stack throws
            // InvalidOperationException.
            _errors.Add(new ExecutionError(_executionStack.Peek().GetType().Name, message, GetCurrentStackTrace()));
        }

        internal void ClearExecutionErroneous()
        {
            IsExecutionErroneous = false;
        }
    }
}
