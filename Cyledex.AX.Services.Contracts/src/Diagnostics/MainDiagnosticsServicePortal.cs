/*
 * Runs GetDomainAssemblies on the wrapped IMainDiagnosticsService and returns its DTO. Exceptions
 * that ExceptionPassThroughFilter.ShouldWrap accepts are rethrown as
 * IsolatedServiceInvocationException, which names the interface and method and keeps the original
 * as the inner exception; all others leave unchanged.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;
using Cyledex.AX.Services.Contracts.Diagnostics;

namespace Cyledex.AX.Services.Contracts.Diagnostics;

[DebuggerStepThrough]
internal sealed class MainDiagnosticsServicePortal : InfiniteMarshalByRefObject
{
    private readonly IMainDiagnosticsService _service;
    private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

    public MainDiagnosticsServicePortal(
        IMainDiagnosticsService service,
        ExceptionPassThroughFilter exceptionPassThroughFilter)
    {
        _service = service;
        _exceptionPassThroughFilter = exceptionPassThroughFilter;
    }

    [ExcludeFromCodeCoverage]
    public DomainAssembliesDto GetDomainAssemblies()
    {
        try
        {
            return _service.GetDomainAssemblies();
        }
        catch (Exception e) when (_exceptionPassThroughFilter.ShouldWrap(e))
        {
            // The interface and method names are literal strings, so they do not follow a rename
            // of either.
            throw new IsolatedServiceInvocationException("IMainDiagnosticsService", "GetDomainAssemblies", e);
        }
    }
}
