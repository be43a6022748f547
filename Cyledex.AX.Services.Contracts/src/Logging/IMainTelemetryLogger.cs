using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Logging;

/// <summary>
/// Sends telemetry to the endpoint named by the bootstrapper context's connection string.
/// </summary>
[ServiceContract(ServiceLifetime.Singleton)]
internal interface IMainTelemetryLogger
{
    void TrackException(ExceptionTelemetryDto dto);
    void TrackEvent(EventTelemetryDto dto);
    void Flush();
}

/// <summary>
/// Writes errors to the host's event log; handed across domains by reference.
/// </summary>
internal interface IEventLogWriter
{
    void WriteError(IsolatedServiceException exception);
}
