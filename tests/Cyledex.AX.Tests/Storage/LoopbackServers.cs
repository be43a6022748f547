using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

namespace Cyledex.AX.Tests.Storage;

/// <summary>
/// Under Mono, code first run in an isolated domain that is later unloaded can leave the next domains
/// (and this one) failing on System.Memory's types ("Method not found: ...ReadOnlySpan...", type
/// initializers that throw). The test run's own domain, which is never unloaded, loads every assembly
/// beside the tests and runs System.Text.Json once before any isolated domain starts; the tests that
/// reach Azure share one Services domain (one collection, no new container per test).
/// </summary>
internal static class SharedAssemblies
{
    [ModuleInitializer]
    internal static void Load()
    {
        foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(SharedAssemblies).Assembly.Location), "*.dll"))
        {
            try
            {
                Assembly.Load(AssemblyName.GetAssemblyName(file));
            }
            catch (BadImageFormatException)
            {
                // A native library.
            }
        }

        System.Text.Json.JsonSerializer.Serialize(new[] { "warm" });
    }
}

/// <summary>
/// Where the tests find their loopback servers (settings, defaulting to what .ci/run starts). The
/// container is shared by the tests (each setting is read when used).
/// </summary>
public abstract class LoopbackTest : IDisposable
{
    public virtual void Dispose()
    {
    }

    protected static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

    /// <summary>
    /// Azurite's well-known development account, on the blob endpoint .ci/run starts.
    /// </summary>
    protected static string AzuriteConnectionString =>
        "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;" +
        "AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;" +
        "BlobEndpoint=" + Setting("CYLEDEX_TEST_AZURITE_BLOB_ENDPOINT", "http://127.0.0.1:10000/devstoreaccount1");

    /// <summary>
    /// The HTTPS certificate of the Key Vault replacement (CN=localhost), issued by the test CA in
    /// loopback-ca.pem, whose key was not kept. Mono's TLS trusts the CA once cert-sync adds it to
    /// the user's store.
    /// </summary>
    protected static X509Certificate2 LoopbackCertificate()
    {
        string folder = Path.GetDirectoryName(typeof(LoopbackTest).Assembly.Location);
        using (Process sync = Process.Start(new ProcessStartInfo("cert-sync", "--quiet --user \"" + Path.Combine(folder, "Storage", "loopback-ca.pem") + "\"") { UseShellExecute = false }))
            sync.WaitForExit();
        return new X509Certificate2(Path.Combine(folder, "Storage", "loopback.pfx"), "", X509KeyStorageFlags.Exportable);
    }
}

/// <summary>
/// The tests that reach Azure (storage, Key Vault) run one after another.
/// </summary>
[CollectionDefinition("Azure")]
public sealed class AzureCollection
{
}
