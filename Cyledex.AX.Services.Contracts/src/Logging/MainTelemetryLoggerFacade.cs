/*
 * Caller-side IMainTelemetryLogger that forwards TrackException, TrackEvent and Flush. Each call
 * is wrapped in a closure and handed to an IsolatedCallGate, which runs it against a
 * MainTelemetryLoggerPortal. The facade keeps only those two references, both set once by Create,
 * and adds no logic of its own. Results and exceptions are therefore whatever the gate and the
 * portal produce.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Reflection;

using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;


#nullable enable
#pragma warning disable CS1591

namespace Cyledex.AX.Services.Contracts.Logging
{
    [Cyledex.IsolatedServices.ServiceFacade(typeof(global::Cyledex.AX.Services.Contracts.Logging.IMainTelemetryLogger), typeof(global::Cyledex.AX.Services.Contracts.Logging.MainTelemetryLoggerPortal), false)]
    [DebuggerStepThrough]
    internal sealed class MainTelemetryLoggerFacade : global::Cyledex.AX.Services.Contracts.Logging.IMainTelemetryLogger
    {
        private readonly global::Cyledex.AX.Services.Contracts.Logging.MainTelemetryLoggerPortal _portal;
        private readonly global::Cyledex.IsolatedServices.Client.IsolatedCallGate _callGate;
        
        private MainTelemetryLoggerFacade(global::Cyledex.AX.Services.Contracts.Logging.MainTelemetryLoggerPortal portal, global::Cyledex.IsolatedServices.Client.IsolatedCallGate callGate)
        {
            _portal = (portal);
            _callGate = (callGate);
        }
        
        /// <summary>
        /// The portal arrives as object and is cast here, so a portal of the wrong type fails with
        /// InvalidCastException at creation instead of on the first call.
        /// </summary>
        [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static new MainTelemetryLoggerFacade Create(object portal, global::Cyledex.IsolatedServices.Client.IsolatedCallGate callGate) => new MainTelemetryLoggerFacade((global::Cyledex.AX.Services.Contracts.Logging.MainTelemetryLoggerPortal)portal, callGate);
    
        
        public void TrackException(global::Cyledex.AX.Services.Contracts.Logging.ExceptionTelemetryDto dto) =>
            _callGate.Invoke(() => _portal.TrackException(dto));
        
        public void TrackEvent(global::Cyledex.AX.Services.Contracts.Logging.EventTelemetryDto dto) =>
            _callGate.Invoke(() => _portal.TrackEvent(dto));
        
        /// <summary>
        /// Flush takes no arguments but still goes through the gate, like the other two calls.
        /// </summary>
        public void Flush() =>
            _callGate.Invoke(() => _portal.Flush());
    }
}
