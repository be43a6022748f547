using System;
using System.Collections.Generic;
using Cyledex.AX.Reporting.Engines;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.AX.Services.Documents;
using Legacy = Cyledex.AX.Services.Contracts.Documents.Legacy;
using NextGen = Cyledex.AX.Services.Contracts.Documents.NextGen;

namespace Cyledex.AX.Services.Diagnostics
{
    /// <summary>
    /// Runs in the Services domain and reports the assemblies loaded there.
    /// </summary>
    internal sealed class MainDiagnosticsService : IMainDiagnosticsService
    {
        public DomainAssembliesDto GetDomainAssemblies() => DomainAssemblyReader.Read();
    }

    /// <summary>
    /// Collects the assembly reports of every isolated domain; a domain that cannot report is
    /// listed with its error instead.
    /// </summary>
    internal sealed class DiagnosticsServiceGateway
    {
        private readonly IMainDiagnosticsService _main;
        private readonly EngineDispatcher<Legacy.Diagnostics.IDiagnosticsService, NextGen.Diagnostics.IDiagnosticsService> _engines;

        public DiagnosticsServiceGateway(IMainDiagnosticsService main,
            EngineDispatcher<Legacy.Diagnostics.IDiagnosticsService, NextGen.Diagnostics.IDiagnosticsService> engines)
        {
            _main = main;
            _engines = engines;
        }

        public IEnumerable<DomainAssembliesDto> GetDomainAssemblies()
        {
            yield return Read("Services", () => _main.GetDomainAssemblies());
            foreach (DocumentsEngineType engine in new[] { DocumentsEngineType.Legacy, DocumentsEngineType.NextGen })
                yield return Read(engine.ToString(), () => _engines.Dispatch(engine, s => s.GetDomainAssemblies(), s => s.GetDomainAssemblies()));
        }

        private static DomainAssembliesDto Read(string domain, Func<DomainAssembliesDto> read)
        {
            try
            {
                return read();
            }
            catch (Exception ex)
            {
                return new DomainAssembliesDto { DomainName = domain, Error = ex.Message };
            }
        }
    }
}
