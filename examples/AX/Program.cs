// Does the Dynamics AX host's part: starts the Cyledex AX services, then asks a helper for the
// assemblies loaded in every isolated domain, and reports the licence status.
using System;
using Cyledex.AX;
using Cyledex.AX.Framework;
using Cyledex.AX.Framework.ToolkitEngine;
using Cyledex.AX.Licensing;

internal static class Program
{
    private static int Main()
    {
        // Telemetry goes to the setting's endpoint; unless one is given, to a closed port on this machine.
        if (Environment.GetEnvironmentVariable("CYLEDEX_AX_TELEMETRY_CONNECTION_STRING") == null)
            Environment.SetEnvironmentVariable("CYLEDEX_AX_TELEMETRY_CONNECTION_STRING",
                "InstrumentationKey=00000000-0000-0000-0000-000000000000;IngestionEndpoint=http://127.0.0.1:9/");

        // The host answers the engine rollout context while its X++ session runs.
        using (new XppRolloutContextScope(new DocEngineRolloutContext(DocGenerationEngineRolloutPhase.NextGen, DocEngineType.NextGen)))
            Console.WriteLine("Initialize: " + CyledexAX.Initialize());

        foreach (DocDomainAssemblies domain in DocDiagnosticManager.GetLoadedAssembliesReport())
            Console.WriteLine($"{domain.DomainName}: {domain.Assemblies.Count} assemblies {domain.Error}");

        Console.WriteLine($"Licence: {DocAxLicenseManager.LicenseStatus} ({DocAxLicenseManager.LicenseErrorMessage})");
        return 0;
    }
}
