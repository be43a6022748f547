using System;
using Autofac;
using Cyledex.AX.Services.Documents;

namespace Cyledex.AX.Reporting.Engines
{
    /// <summary>
    /// Hands a call to the Legacy or the NextGen implementation of a service, as the engine type
    /// says. Each implementation is resolved on first use, so an engine never asked for is never
    /// started, and an engine whose service is missing fails only when it is asked.
    /// </summary>
    internal sealed class EngineDispatcher<TLegacy, TNextGen>
    {
        private readonly Lazy<TLegacy> _legacy;
        private readonly Lazy<TNextGen> _nextGen;

        public EngineDispatcher(ILifetimeScope scope)
        {
            _legacy = new Lazy<TLegacy>(() => scope.Resolve<TLegacy>());
            _nextGen = new Lazy<TNextGen>(() => scope.Resolve<TNextGen>());
        }

        public TResult Dispatch<TResult>(DocumentsEngineType engine, Func<TLegacy, TResult> legacy, Func<TNextGen, TResult> nextGen)
        {
            switch (engine)
            {
                case DocumentsEngineType.Legacy:
                    return legacy(_legacy.Value);
                case DocumentsEngineType.NextGen:
                    return nextGen(_nextGen.Value);
                default:
                    throw new ArgumentOutOfRangeException(nameof(engine), engine, "Unknown document engine.");
            }
        }

        public void Dispatch(DocumentsEngineType engine, Action<TLegacy> legacy, Action<TNextGen> nextGen)
        {
            Dispatch<object>(engine, s => { legacy(s); return null; }, s => { nextGen(s); return null; });
        }
    }
}

namespace Cyledex.AX.Reporting.Engines.Caching
{
    /// <summary>
    /// Where a font set is loaded.
    /// </summary>
    internal enum FontTarget
    {
        LegacyEngine,
        NextGenEngine,
        PdfSharp
    }

    /// <summary>
    /// The id of the host's current custom-font set; a new id means the fonts changed.
    /// </summary>
    internal interface IFontManagerVersionProvider
    {
        Guid GetCurrentVersionId();
    }

    internal interface IFontLoadErrorLogger
    {
        void LogFontSetReadFailure(FontTarget target, Exception exception);
        void LogFontLoadFailure(FontTarget target, Exception exception);
        void LogFontLoadWaitTimeout(FontTarget target, TimeSpan waited);
    }
}
