/*
 * Serializable telemetry event; the name and string properties must be set, while numeric metrics
 * default to an empty dictionary.
 */
using System;
using System.Collections.Generic;

namespace Cyledex.AX.Services.Contracts.Logging
{
    [Serializable]
    internal sealed class EventTelemetryDto
    {
        public required string EventName { get; init; }
        public required Dictionary<string, string> Properties { get; init; }
        public Dictionary<string, double> Metrics { get; init; } = new();
    }
}
