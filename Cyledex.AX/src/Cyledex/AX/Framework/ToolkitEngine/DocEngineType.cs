using System;

namespace Cyledex.AX.Framework.ToolkitEngine
{
    /// <summary>
    /// The document engines: Legacy (Cyledex.Documents) and NextGen (Cyledex.Toolkit).
    /// </summary>
    public enum DocEngineType
    {
        Legacy,
        NextGen
    }

    /// <summary>
    /// Which engine documents run on: always Legacy, always NextGen, or the one the template declares.
    /// </summary>
    public enum DocGenerationEngineRolloutPhase
    {
        Legacy,
        TemplateBased,
        NextGen
    }

    /// <summary>
    /// Supplies the rollout context where no AOS answers (tests, the host stand-in): while a scope is
    /// open on this thread, the host's DocNextGenRolloutContextProvider answers with its context.
    /// </summary>
    public sealed class XppRolloutContextScope : IDisposable
    {
        [ThreadStatic]
        private static DocEngineRolloutContext _current;

        private readonly DocEngineRolloutContext _previous;

        public XppRolloutContextScope(DocEngineRolloutContext context)
        {
            _previous = _current;
            _current = context;
        }

        public static DocEngineRolloutContext Current => _current;

        public void Dispose()
        {
            _current = _previous;
        }
    }
}
