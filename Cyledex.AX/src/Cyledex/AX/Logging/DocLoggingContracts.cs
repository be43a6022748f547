using System;
using System.Collections.Generic;
using System.Diagnostics;
using Cyledex.AX.Services.Contracts.Logging;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;

namespace Cyledex.AX.Logging
{
    /// <summary>
    /// The telemetry logger the host uses; <see cref="DocAxLogManager.GetInstance"/> returns it.
    /// </summary>
    public interface IDocAxLogger
    {
        bool LastCallSuccess { get; }
        string LastErrorMessage { get; }
        void LogException(Exception exception);
        void LogException(string executionId, Exception exception);
        void LogInstallationEvent(string fromVersion, string toVersion, string installationType, string status, string message);
        void LogAosInfoEvent(string eventType);
        void LogReportExecutionEvent(DocReportExecutionData data);
        void LogLicensingEvent(DocLicensingData data);
        void LogSendFeedbackChangedEvent(bool enabled);
        void Flush();
    }

    public interface IDocEventTelemetryProperties
    {
        void Add(string key, bool value);
        void Add(string key, string value);
        void Add(string key, int value);
        void Add(string key, DateTime value);
        void Add(string key, long value);
        void Add(string key, decimal value);
        void Add(string key, double value);
        void Clear();
        IEnumerable<string> GetKeys();
        string GetValue(string key);
    }

    public interface IDocMeasurementTelemetryProperties
    {
        void Add(string key, int value);
        void Add(string key, long value);
        void Add(string key, double value);
        void Clear();
        IEnumerable<string> GetKeys();
        double GetValue(string key);
    }

    /// <summary>
    /// Which telemetry resource events go to.
    /// </summary>
    public enum DocLoggingEnvironment
    {
        Production,
        Development
    }

    /// <summary>
    /// The event log of the main domain: writes errors to the trace listeners. Passed by reference
    /// into the isolated domains, so their errors land here too.
    /// </summary>
    internal sealed class TraceEventLogWriter : InfiniteMarshalByRefObject, IEventLogWriter
    {
        public void WriteError(IsolatedServiceException exception)
        {
            Trace.TraceError("{0} ({1}){2}{3}", exception.Message, exception.OriginalExceptionTypeFullName,
                Environment.NewLine, exception.OriginalExceptionDescription);
        }
    }
}
