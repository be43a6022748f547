/*
 * Service-side endpoint of the telemetry logger: a marshal-by-reference object that holds the real
 * IMainTelemetryLogger and forwards each call to it unchanged. Every forward sits in a try whose
 * catch carries an exception filter. When ExceptionPassThroughFilter.ShouldWrap returns true, the
 * exception is rethrown as an IsolatedServiceInvocationException built from the interface name,
 * the method name and the original exception. When it returns false, the catch never runs and the
 * original exception propagates as thrown.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;


#nullable enable
#pragma warning disable CS1591

namespace Cyledex.AX.Services.Contracts.Logging
{
    [DebuggerStepThrough]
    internal sealed class MainTelemetryLoggerPortal : Cyledex.IsolatedServices.CrossAppDomainDelegates.InfiniteMarshalByRefObject
    {
        private readonly global::Cyledex.AX.Services.Contracts.Logging.IMainTelemetryLogger _service;
        /// <summary>
        /// Decides for each exception whether it is wrapped or passed through; the same instance
        /// serves all three methods.
        /// </summary>
        private readonly Cyledex.IsolatedServices.Service.ExceptionPassThroughFilter _exceptionPassThroughFilter;
        
        public MainTelemetryLoggerPortal(global::Cyledex.AX.Services.Contracts.Logging.IMainTelemetryLogger service, Cyledex.IsolatedServices.Service.ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = (service);
            _exceptionPassThroughFilter = (exceptionPassThroughFilter);
        }
        
        
        [ExcludeFromCodeCoverage]
        public void TrackException(global::Cyledex.AX.Services.Contracts.Logging.ExceptionTelemetryDto dto)
        {
            try
            {
                _service.TrackException(dto);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // The interface and method names are string literals, so renaming a member means
                // editing this text too.
                throw new IsolatedServiceInvocationException("IMainTelemetryLogger", "TrackException", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public void TrackEvent(global::Cyledex.AX.Services.Contracts.Logging.EventTelemetryDto dto)
        {
            try
            {
                _service.TrackEvent(dto);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IMainTelemetryLogger", "TrackEvent", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public void Flush()
        {
            try
            {
                _service.Flush();
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IMainTelemetryLogger", "Flush", ex);
            }
        }
    }
}
