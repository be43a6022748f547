/*
 * Interface for a source that returns the current DocEngineRolloutContext on request.
 */
namespace Cyledex.AX.CompositionRoot
{
    internal interface IEngineRolloutContextProvider
    {
        Cyledex.AX.Framework.ToolkitEngine.DocEngineRolloutContext GetContext();
    }
}
