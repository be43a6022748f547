using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Documents.NextGen.Diagnostics;

/// <summary>
///     Diagnostics service of the next-gen isolated services domain.
/// </summary>
[ServiceContract(ServiceLifetime.Singleton)]
internal interface IDiagnosticsService
{
    /// <summary>
    ///     Reports the assemblies of the next-gen isolated services AppDomain, for diagnostic
    ///     purposes.
    /// </summary>
    DomainAssembliesDto GetDomainAssemblies();
}
