/*
 * Relays IDiagnosticsService calls across an isolation boundary in two halves. Callers use the
 * facade as the interface, and it hands each call to an IsolatedCallGate that runs a lambda
 * against the portal. The portal holds the real service and an exception filter, invokes the
 * service and rewraps the exceptions the filter selects. The facade is built through Create from a
 * portal instance, and the portal is built with the service it forwards to.
 */
namespace Cyledex.AX.Services.Contracts.Documents.NextGen.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;

    using Cyledex.AX.Services.Contracts.Diagnostics;
    using Cyledex.AX.Services.Contracts.Documents.NextGen;

    using Cyledex.IsolatedServices;
    using Cyledex.IsolatedServices.Buffers;
    using Cyledex.IsolatedServices.Client;
    using Cyledex.IsolatedServices.CrossAppDomainDelegates;
    using Cyledex.IsolatedServices.Service;

    /// <summary>
    /// The attribute pairs the served interface with the portal type that Create expects as its
    /// first argument.
    /// </summary>
    [ServiceFacade(typeof(IDiagnosticsService), typeof(DiagnosticsServicePortal))]
    [DebuggerStepThrough]
    internal sealed class DiagnosticsServiceFacade : IDiagnosticsService
    {
        readonly DiagnosticsServicePortal _portal;
        readonly IsolatedCallGate callGate;

        DiagnosticsServiceFacade(DiagnosticsServicePortal portal, IsolatedCallGate callGate)
        {
            this._portal = portal;
            this.callGate = callGate;
        }

        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static DiagnosticsServiceFacade Create(Object portal, IsolatedCallGate callGate)
        {
            // The cast throws InvalidCastException if the object given is not a
            // DiagnosticsServicePortal, so a wrong portal fails here rather than on first use.
            return new DiagnosticsServiceFacade((DiagnosticsServicePortal)portal, callGate);
        }
    
    
        public DomainAssembliesDto GetDomainAssemblies()
        {
            
            {
                return this.callGate.Invoke<Cyledex.AX.Services.Contracts.Diagnostics.DomainAssembliesDto>(()=>  _portal.GetDomainAssemblies());
            }
            
            

        }
        
    }
    
    
    [DebuggerStepThrough]
    internal sealed class DiagnosticsServicePortal : InfiniteMarshalByRefObject
    {
        readonly IDiagnosticsService _service;
        readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public DiagnosticsServicePortal(IDiagnosticsService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            this._service = service;
            this._exceptionPassThroughFilter = exceptionPassThroughFilter;

        }
        
    
        [ExcludeFromCodeCoverage]
        public DomainAssembliesDto GetDomainAssemblies()
        {
            try 
            {
                return this._service.GetDomainAssemblies();
            }
            catch (Exception exc) when (this._exceptionPassThroughFilter.ShouldWrap(exc))
            {
                // The when filter runs before the stack unwinds, so exceptions it declines pass
                // through unchanged. Those it accepts are replaced by an exception that names the
                // interface and the method and carries the original exception.
                throw new IsolatedServiceInvocationException("IDiagnosticsService", "GetDomainAssemblies", exc);
            }
        }
        
    }
}
