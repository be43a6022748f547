/*
 * Bundles what service registration and startup need: a telemetry connection string, an event log
 * writer, a font source provider and an Aspose initializer, all fixed at construction and exposed
 * as read-only properties.
 */
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;

namespace Cyledex.AX.Services.Contracts.Documents.NextGen.CompositionRoot
{
    using Cyledex.AX.Services.Contracts.Fonts;
    using Cyledex.AX.Services.Contracts.Logging;

    using System;

    /// <summary>
    /// Data bag for the registration of services and application/library initialization.
    /// </summary>
    [Serializable]
    internal sealed class DocumentsBootstrapperContext
    {
        /// <summary>
        /// The Serializable mark lets a formatter copy the whole object graph, so each stored
        /// collaborator must itself be serializable or passed by reference for that copy to
        /// succeed.
        /// </summary>
        public DocumentsBootstrapperContext(
            string appInsightsConnectionString,
            IEventLogWriter eventLogWriter,
            IFontSourceProvider fontSourceProvider,
            IAsposeInitializer asposeInitializer)
        {
            // No argument is checked, so a null is stored as given.
            AppInsightsConnectionString = appInsightsConnectionString;
            EventLogWriter = eventLogWriter;
            FontSourceProvider = fontSourceProvider;
            AsposeInitializer = asposeInitializer;
        }

        public string AppInsightsConnectionString { get; }

        public IEventLogWriter EventLogWriter { get; }

        public IFontSourceProvider FontSourceProvider { get; }

        public IAsposeInitializer AsposeInitializer { get; }
    }
}
