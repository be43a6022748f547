using System;
using Cyledex.AX.Services.Contracts.CompositionRoot;
using Cyledex.AX.Services.Contracts.Logging;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;

namespace Cyledex.AX.Services.Logging
{
    /// <summary>
    /// Runs in the Services domain and sends telemetry to the Application Insights endpoint named by
    /// the context's connection string.
    /// </summary>
    internal sealed class MainTelemetryLogger : IMainTelemetryLogger, IDisposable
    {
        private readonly TelemetryConfiguration _configuration;
        private readonly TelemetryClient _client;

        public MainTelemetryLogger(ServicesBootstrapperContext context)
        {
            _configuration = new TelemetryConfiguration { ConnectionString = context.AppInsightsConnectionString };
            _client = new TelemetryClient(_configuration);
        }

        public void TrackException(ExceptionTelemetryDto dto) => _client.TrackException(dto.Exception, dto.Properties);

        public void TrackEvent(EventTelemetryDto dto) => _client.TrackEvent(dto.EventName, dto.Properties, dto.Metrics);

        public void Flush() => _client.Flush();

        public void Dispose() => _configuration.Dispose();
    }
}
