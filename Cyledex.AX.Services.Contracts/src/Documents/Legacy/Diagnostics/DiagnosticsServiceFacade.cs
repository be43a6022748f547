/*
 * Implements IDiagnosticsService by forwarding each call to a DiagnosticsServicePortal through an
 * IsolatedCallGate. Create is the only way to build one. It takes the portal as object and casts
 * it, so an object of another type fails with InvalidCastException.
 */
#pragma warning disable CS1591

#nullable enable

using System.Diagnostics;
using System.Reflection;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy.Diagnostics
{
    [DebuggerStepThrough]
    [ServiceFacade(typeof(IDiagnosticsService), typeof(DiagnosticsServicePortal), false)]
    internal sealed class DiagnosticsServiceFacade : IDiagnosticsService
    {
        private readonly DiagnosticsServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private DiagnosticsServiceFacade(DiagnosticsServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static DiagnosticsServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            return new DiagnosticsServiceFacade((DiagnosticsServicePortal) portal, callGate);
        }

        public DomainAssembliesDto GetDomainAssemblies()
        {
            // The portal call runs only inside the gate's Invoke, and the DomainAssembliesDto it
            // yields is returned to the caller unchanged.
            return _callGate.Invoke(() =>
            {
                return _portal.GetDomainAssemblies();
            });
        }
    }
}
