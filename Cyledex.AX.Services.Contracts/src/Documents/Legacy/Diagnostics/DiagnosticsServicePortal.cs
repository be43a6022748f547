/*
 * Holds the real IDiagnosticsService as an InfiniteMarshalByRefObject that the facade calls, and
 * forwards GetDomainAssemblies to it. The ExceptionPassThroughFilter decides, exception by
 * exception, which failures are rethrown as IsolatedServiceInvocationException.
 */
#pragma warning disable CS1591

#nullable enable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy.Diagnostics
{
    [DebuggerStepThrough]
    internal sealed class DiagnosticsServicePortal : InfiniteMarshalByRefObject
    {
        private readonly IDiagnosticsService _service;
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        public DiagnosticsServicePortal(IDiagnosticsService service, ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public DomainAssembliesDto GetDomainAssemblies()
        {
            try
            {
                // The when clause is evaluated before the stack unwinds. Exceptions for which
                // ShouldWrap is false leave this method unchanged; the rest are rethrown wrapped,
                // with the interface and method names and the original as inner exception.
                return _service.GetDomainAssemblies();
            }
            catch (Exception x) when (_exceptionPassThroughFilter.ShouldWrap(x))
            {
                throw new IsolatedServiceInvocationException("IDiagnosticsService", "GetDomainAssemblies", x);
            }
        }
    }
}
