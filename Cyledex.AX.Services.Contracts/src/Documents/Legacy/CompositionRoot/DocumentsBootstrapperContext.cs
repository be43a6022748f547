/*
 * Carries what a document bootstrapper needs, fixed at construction: a telemetry connection
 * string, an event log writer, an optional font source provider and an initializer. No property
 * has a setter, so the values cannot change after the constructor runs.
 */
#pragma warning disable CS1591

#nullable enable

using System;
using Cyledex.AX.Services.Contracts.Fonts;
using Cyledex.AX.Services.Contracts.Logging;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy.CompositionRoot
{
    [Serializable]
    internal sealed class DocumentsBootstrapperContext
    {
        /// <summary>
        /// Assigns each argument as given, with no null checks. Only fontSourceProvider is declared
        /// nullable, so null is an expected value there.
        /// </summary>
        public DocumentsBootstrapperContext(string appInsightsConnectionString, IEventLogWriter eventLogWriter, IFontSourceProvider? fontSourceProvider, IAsposeInitializer asposeInitializer)
        {
            AppInsightsConnectionString = appInsightsConnectionString;
            EventLogWriter = eventLogWriter;
            FontSourceProvider = fontSourceProvider;
            AsposeInitializer = asposeInitializer;
        }

        public string AppInsightsConnectionString
        {
            get;
        }

        public IEventLogWriter EventLogWriter
        {
            get;
        }

        public IFontSourceProvider? FontSourceProvider
        {
            get;
        }

        public IAsposeInitializer AsposeInitializer
        {
            get;
        }
    }
}
