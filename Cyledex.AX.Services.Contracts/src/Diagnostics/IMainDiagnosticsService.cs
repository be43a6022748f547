using Cyledex.IsolatedServices;
using Cyledex.AX.Services.Contracts.Diagnostics;

namespace Cyledex.AX.Services.Contracts.Diagnostics;

/// <summary>
///     Diagnostics service of the main application domain.
/// </summary>
[ServiceContract(ServiceLifetime.Singleton)]
internal interface IMainDiagnosticsService
{
    /// <summary>
    ///     Reports the assemblies of the main application domain, for diagnostic purposes.
    /// </summary>
    DomainAssembliesDto GetDomainAssemblies();
}
