/*
 * Groups an Application Insights connection string with an event-log writer, an Aspose initializer
 * and two font providers in one [Serializable] object. The constructor assigns each value once and
 * every property is get-only, so the set cannot change after construction; no argument is checked
 * for null here.
 */
using System;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Fonts;
using Cyledex.AX.Services.Contracts.Logging;

namespace Cyledex.AX.Services.Contracts.CompositionRoot;

[Serializable]
internal sealed class ServicesBootstrapperContext
{
    public ServicesBootstrapperContext(
        string appInsightsConnectionString,
        IEventLogWriter eventLogWriter,
        IAsposeInitializer asposeInitializer,
        IFontSourceProvider fontSourceProvider,
        IPdfSharpFontProvider pdfSharpFontProvider
    )
    {
        AppInsightsConnectionString = appInsightsConnectionString;
        EventLogWriter = eventLogWriter;
        AsposeInitializer = asposeInitializer;
        FontSourceProvider = fontSourceProvider;
        PdfSharpFontProvider = pdfSharpFontProvider;
    }

    public string AppInsightsConnectionString { get; }
    public IEventLogWriter EventLogWriter { get; }
    public IAsposeInitializer AsposeInitializer { get; }
    public IFontSourceProvider FontSourceProvider { get; }
    public IPdfSharpFontProvider PdfSharpFontProvider { get; }
}
