namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// Base class for all executable commands.
    /// </summary>
    public abstract class Command : ExecutionNode
    {
    }
}
