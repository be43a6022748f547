using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Autofac;
using Cyledex.AX;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Framework.ToolkitEngine;
using Cyledex.AX.Licensing;
using Cyledex.AX.Logging;
using Cyledex.AX.Services.Contracts.Storage.Compression;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.Exceptions;
using Xunit;

public class AxServicesTests : IDisposable
{
    public AxServicesTests() => Bootstrapper.Reset();

    public void Dispose()
    {
        DocumentsSession.SetTelemetry();
        Bootstrapper.Reset();
    }

    [Fact]
    public void Initialize_starts_the_container_and_the_validated_isolated_domains()
    {
        CyledexAX.Initialize();

        string[] domains = Bootstrapper.GetService<IEnumerable<IsolatedDomain>>().Select(d => d.Name).ToArray();
        Assert.Equal(new[] { "Cyledex.AX.Services", "Cyledex.AX.Documents.Legacy", "Cyledex.AX.Documents.NextGen" }, domains);
    }

    [Fact]
    public void A_declared_contract_without_implementation_fails_validation_and_is_not_kept()
    {
        Bootstrapper.Reset(cb => IsolatedDomainBuilder.BuildIsolatedDomain(cb, new ZipDomain()));

        var ex = Assert.Throws<IsolatedServicesValidationException>(() => Bootstrapper.EnsureInitialized());
        Assert.Contains(typeof(IZipArchiveService).FullName + " has no implementation", ex.Message);
        Assert.Throws<IsolatedServicesValidationException>(() => Bootstrapper.EnsureInitialized());
    }

    [Fact]
    public void Diagnostics_report_comes_back_from_the_services_domain()
    {
        var report = DocDiagnosticManager.GetLoadedAssembliesReport();

        DocDomainAssemblies services = report.Single(d => d.DomainName == "Cyledex.AX.Services");
        Assert.Equal("", services.Error);
        Assert.Contains(services.Assemblies, a => a.Name == "Cyledex.AX.Services.Contracts" && a.IsLoaded);
        Assert.Equal("", report.Single(d => d.DomainName == "Cyledex.AX.Documents.Legacy").Error);
    }

    [Fact]
    public void Without_a_licence_the_status_is_reported_and_features_are_refused()
    {
        Assert.Equal(DocAxLicenseStatus.NoLicense, DocAxLicenseManager.LicenseStatus);
        Assert.Null(DocAxLicenseManager.LicenseInfo);
        Assert.Equal("No licence is installed.", Assert.Throws<Exception>(() => DocAxLicenseManager.CheckLicense()).Message);

        Assert.False(DocAxLicenseManager.IsFeatureLicensed(DocFullEditionFeature.GenerateDocument, out string message));
        Assert.EndsWith("requires the full edition. Install a valid licence to use it.", message);
        var addon = Assert.Throws<DocFullEditionFeatureException>(() => DocAxLicenseManager.CheckLicenseFeature(DocFullEditionFeature.WhsLicensePlateLabels));
        Assert.Contains("Warehouse Labels", addon.Message);
    }

    [Fact]
    public void A_licence_that_cannot_be_read_is_refused_as_not_retrieved()
    {
        using (new XppRolloutContextScope(new DocEngineRolloutContext(DocGenerationEngineRolloutPhase.Legacy, DocEngineType.Legacy)))
        {
            try
            {
                DocAxLicenseManager.SetNewLicense(new MemoryStream(Encoding.UTF8.GetBytes("not a licence")));
                Assert.Equal(DocAxLicenseStatus.NotRetrieved, DocAxLicenseManager.LicenseStatus);
                Assert.StartsWith("The licence cannot be retrieved:", DocAxLicenseManager.LicenseErrorMessage);
            }
            finally
            {
                DocAxLicenseManager.RemoveLicense();
            }
        }
        Assert.Equal(DocAxLicenseStatus.NoLicense, DocAxLicenseManager.LicenseStatus);
    }

    [Fact]
    public void A_dictionary_that_is_no_key_value_collection_serializes_to_json()
    {
        var pages = new DocDictionary<string, int> { { "invoice", 3 } };
        Assert.Equal("{\"invoice\":3}", pages.SerializeToJson());
    }

    [Fact]
    public void Values_escaped_for_xml_keep_their_leading_and_trailing_slashes()
    {
        Assert.Equal(@"\\server\reports\", @"\\server\reports\".ToXmlString());
        Assert.Equal("/a&amp;b/", "/a&b/".ToXmlString(true));
    }

    [Fact]
    public void Known_file_types_are_detected_from_their_headers()
    {
        var docx = new MemoryStream();
        using (var package = new ZipArchive(docx, ZipArchiveMode.Create, true))
            package.CreateEntry("word/document.xml");
        Assert.Equal(DocFileType.Docx, DocFileDetection.GetKnownFileType(docx.ToArray()));
        Assert.Equal(DocFileType.Pdf, DocFileDetection.GetKnownFileType(Encoding.ASCII.GetBytes("%PDF-1.7\n%%EOF")));
        Assert.Equal(DocFileType.Unknown, DocFileDetection.GetKnownFileType(Encoding.ASCII.GetBytes("invoice 42, paid")));
    }

    [Fact]
    public void An_exception_and_a_report_execution_event_reach_the_telemetry_endpoint()
    {
        var port = FreePort();
        Environment.SetEnvironmentVariable("CYLEDEX_AX_TELEMETRY_CONNECTION_STRING",
            $"InstrumentationKey=00000000-0000-0000-0000-000000000000;IngestionEndpoint=http://127.0.0.1:{port}/");
        Bootstrapper.Reset();
        var received = new List<string>();
        using (var endpoint = new HttpListener())
        {
            endpoint.Prefixes.Add($"http://127.0.0.1:{port}/");
            endpoint.Start();
            endpoint.BeginGetContext(ar => Receive(endpoint, ar, received), null);

            IDocAxLogger logger = DocAxLogManager.GetInstance();
            logger.LogException(new InvalidOperationException("boom in the report"));
            Assert.True(logger.LastCallSuccess, logger.LastErrorMessage);
            var data = new DocReportExecutionData { ExecutionId = "exec-1", ReportId = "SalesInvoice" };
            logger.LogReportExecutionEvent(data);
            Assert.True(logger.LastCallSuccess, logger.LastErrorMessage);
            logger.Flush();

            string all = WaitFor(received, s => s.Contains("SalesInvoice"));
            Assert.Contains("boom in the report", all);
            Assert.Contains("\"ReportExecution\"", all);
            Assert.Contains("\"Company\":\"DAT\"", all);
        }
    }

    private static void Receive(HttpListener endpoint, IAsyncResult ar, List<string> received)
    {
        HttpListenerContext context;
        try
        {
            context = endpoint.EndGetContext(ar);
            endpoint.BeginGetContext(next => Receive(endpoint, next, received), null);
        }
        catch (Exception)
        {
            return;
        }
        Stream body = context.Request.InputStream;
        if (context.Request.Headers["Content-Encoding"] == "gzip")
            body = new GZipStream(body, CompressionMode.Decompress);
        using (var reader = new StreamReader(body))
        {
            string text = reader.ReadToEnd();
            lock (received)
                received.Add(text);
        }
        byte[] reply = Encoding.UTF8.GetBytes("{\"itemsReceived\":0,\"itemsAccepted\":0,\"errors\":[]}");
        context.Response.OutputStream.Write(reply, 0, reply.Length);
        context.Response.Close();
    }

    private static string WaitFor(List<string> received, Func<string, bool> done)
    {
        for (int i = 0; i < 100; i++)
        {
            lock (received)
            {
                string all = string.Join("\n", received);
                if (done(all))
                    return all;
            }
            System.Threading.Thread.Sleep(100);
        }
        lock (received)
            return string.Join("\n", received);
    }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// An isolated domain that declares the zip contract and registers nothing.
    /// </summary>
    [Serializable]
    private sealed class ZipDomain : IIsolatedDomainConfiguration
    {
        public string DomainName => "Test.Zip";

        public Type[] Contracts => new[] { typeof(IZipArchiveService) };

        public void ConfigureServices(ContainerBuilder builder)
        {
        }
    }
}
