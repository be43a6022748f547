/*
 * Implements IMainDiagnosticsService for callers by sending GetDomainAssemblies through the
 * IsolatedCallGate to a MainDiagnosticsServicePortal and returning the DomainAssembliesDto it
 * produces. Instances are built only through Create.
 */
using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.Service;
using Cyledex.AX.Services.Contracts.Diagnostics;

namespace Cyledex.AX.Services.Contracts.Diagnostics;

[DebuggerStepThrough]
[ServiceFacade(typeof(IMainDiagnosticsService), typeof(MainDiagnosticsServicePortal), false)]
internal sealed class MainDiagnosticsServiceFacade : IMainDiagnosticsService
{
    private readonly MainDiagnosticsServicePortal _portal;
    private readonly IsolatedCallGate _callGate;

    private MainDiagnosticsServiceFacade(MainDiagnosticsServicePortal portal, IsolatedCallGate callGate)
    {
        _portal = portal;
        _callGate = callGate;
    }

    /// <summary>
    /// Create takes the portal as object and casts it, so a wrong type fails with
    /// InvalidCastException at construction rather than on the first call.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public static MainDiagnosticsServiceFacade Create(object portal, IsolatedCallGate callGate)
    {
        return new MainDiagnosticsServiceFacade((MainDiagnosticsServicePortal)portal, callGate);
    }

    public DomainAssembliesDto GetDomainAssemblies()
    {
        return _callGate.Invoke<DomainAssembliesDto>(() => _portal.GetDomainAssemblies());
    }
}
