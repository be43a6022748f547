/*
 * Serializable telemetry record pairing an IsolatedServiceException with string properties; both
 * must be set in the initializer.
 */
using System;
using System.Collections.Generic;

using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Logging
{
    [Serializable]
    internal sealed class ExceptionTelemetryDto
    {
        public required IsolatedServiceException Exception { get; init; }
        public required Dictionary<string, string> Properties { get; init; }
    }
}
