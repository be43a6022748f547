/*
 * Holds one execution failure, which cannot be changed after construction: the node's type name,
 * the message and the stack trace text built by ExecutionContext. ToString returns only the
 * message.
 */
namespace Cyledex.ReportingServices.Programming
{
    public class ExecutionError
    {
        public ExecutionError(string executionNode, string message, string stackTrace)
        {
            ExecutionNode = executionNode;
            Message = message;
            StackTrace = stackTrace;
        }

        public string ExecutionNode { get; private set; }
        public string Message { get; private set; }
        public string StackTrace { get; private set; }

        public override string ToString()
        {
            return Message;
        }
    }
}
