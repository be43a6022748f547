using System;
using Autofac;
using Cyledex.AX.Framework;
using Cyledex.AX.Logging;
using Cyledex.AX.Services.Contracts.CompositionRoot;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.AX.Services.Contracts.Email;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;
using Cyledex.AX.Services.Contracts.Certificates;
using Cyledex.AX.Services.Certificates;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Fonts;
using Cyledex.AX.Services.Contracts.Logging;
using Cyledex.AX.Services.Contracts.Security.Azure.KeyVault;
using Cyledex.AX.Services.Contracts.Storage.Azure;
using Cyledex.AX.Services.Contracts.Storage.Compression;
using Cyledex.AX.Services.Contracts.Storage.Sftp;
using Cyledex.AX.Services.Diagnostics;
using Cyledex.AX.Services.Email;
using Cyledex.AX.Services.Logging;
using Cyledex.AX.Services.Security;
using Cyledex.AX.Services.Storage;
using Cyledex.AX.Services.Contracts.Dynamics.Metadata;
using Cyledex.AX.Services.Dynamics;
using Legacy = Cyledex.AX.Services.Contracts.Documents.Legacy;
using NextGen = Cyledex.AX.Services.Contracts.Documents.NextGen;
using Cyledex.IsolatedServices.Client;
using LegacyContext = Cyledex.AX.Services.Contracts.Documents.Legacy.CompositionRoot.DocumentsBootstrapperContext;
using NextGenContext = Cyledex.AX.Services.Contracts.Documents.NextGen.CompositionRoot.DocumentsBootstrapperContext;

namespace Cyledex.AX.CompositionRoot.Apps
{
    /// <summary>
    /// The Services domain: telemetry, diagnostics, and the PDF, storage, e-mail, zip and Key Vault
    /// services. A service joins by its implementation being registered here and its contract listed.
    /// </summary>
    [Serializable]
    internal sealed class IsolatedDomainConfiguration : IIsolatedDomainConfiguration
    {
        private readonly ServicesBootstrapperContext _context;

        public IsolatedDomainConfiguration(ServicesBootstrapperContext context)
        {
            _context = context;
        }

        public string DomainName => "Cyledex.AX.Services";

        public Type[] Contracts => new[] { typeof(IMainTelemetryLogger), typeof(IMainDiagnosticsService),
            typeof(IAzureBlobStorageService), typeof(IAzureFileShareService), typeof(ISftpService), typeof(IZipArchiveService), typeof(ISmtpService), typeof(IAzureKeyVaultService),
            typeof(IPdfService), typeof(IPkcs7SignatureService), typeof(ICertificateService), typeof(ILabelBinaryFileReader) };

        public void ConfigureServices(ContainerBuilder builder)
        {
            builder.RegisterInstance(_context);
            builder.RegisterType<MainTelemetryLogger>().As<IMainTelemetryLogger>().SingleInstance();
            builder.RegisterType<MainDiagnosticsService>().As<IMainDiagnosticsService>().SingleInstance();
            builder.RegisterType<AzureBlobStorageService>().As<IAzureBlobStorageService>().SingleInstance();
            builder.RegisterType<AzureFileShareService>().As<IAzureFileShareService>().SingleInstance();
            builder.RegisterType<SftpService>().As<ISftpService>().SingleInstance();
            builder.RegisterType<ZipArchiveService>().As<IZipArchiveService>().SingleInstance();
            builder.RegisterType<SmtpService>().As<ISmtpService>().SingleInstance();
            builder.RegisterType<AzureKeyVaultService>().As<IAzureKeyVaultService>().SingleInstance();
            builder.RegisterType<PdfService>().As<IPdfService>().SingleInstance();
            builder.RegisterType<Pkcs7SignatureService>().As<IPkcs7SignatureService>().SingleInstance();
            builder.RegisterType<CertificateService>().As<ICertificateService>().SingleInstance();
            builder.RegisterType<LabelBinaryFileReader>().As<ILabelBinaryFileReader>().SingleInstance();
        }
    }

    /// <summary>
    /// The Legacy document engine's domain (Cyledex.Documents).
    /// </summary>
    [Serializable]
    internal sealed class IsolatedDomainConfigurationDocumentsLegacy : IIsolatedDomainConfiguration
    {
        private readonly LegacyContext _context;

        public IsolatedDomainConfigurationDocumentsLegacy(IFontSourceProvider fontSourceProvider, IAsposeInitializer asposeInitializer)
        {
            _context = new LegacyContext(TelemetryConnectionString(), new TraceEventLogWriter(), fontSourceProvider, asposeInitializer);
        }

        public string DomainName => "Cyledex.AX.Documents.Legacy";

        public Type[] Contracts => new[] { typeof(Legacy.IDocumentsService), typeof(Legacy.Fonts.IFontService), typeof(Legacy.IXPathService),
            typeof(Legacy.Diagnostics.IDiagnosticsService), typeof(Legacy.ILicenseService) };

        public void ConfigureServices(ContainerBuilder builder)
        {
            builder.RegisterInstance(_context);
            builder.RegisterType<Services.DocumentsLegacy.DocumentsService>().As<Legacy.IDocumentsService>().SingleInstance();
            builder.RegisterType<Services.DocumentsLegacy.FontService>().As<Legacy.Fonts.IFontService>().SingleInstance();
            builder.RegisterType<Services.DocumentsLegacy.XPathService>().As<Legacy.IXPathService>().SingleInstance();
            builder.RegisterType<Services.DocumentsLegacy.DiagnosticsService>().As<Legacy.Diagnostics.IDiagnosticsService>().SingleInstance();
            builder.RegisterType<Services.DocumentsLegacy.LicenseService>().As<Legacy.ILicenseService>().SingleInstance();
        }

        internal static string TelemetryConnectionString() =>
            DocLoggingEnvironmentExtensions.FromValues(DocEnvironmentManager.IsProduction ? DocLoggingEnvironment.Production : DocLoggingEnvironment.Development);
    }

    /// <summary>
    /// The NextGen document engine's domain (Cyledex.Toolkit).
    /// </summary>
    [Serializable]
    internal sealed class IsolatedDomainConfigurationDocumentsNextGen : IIsolatedDomainConfiguration
    {
        private readonly NextGenContext _context;

        public IsolatedDomainConfigurationDocumentsNextGen(IFontSourceProvider fontSourceProvider, IAsposeInitializer asposeInitializer)
        {
            _context = new NextGenContext(IsolatedDomainConfigurationDocumentsLegacy.TelemetryConnectionString(), new TraceEventLogWriter(), fontSourceProvider, asposeInitializer);
        }

        public string DomainName => "Cyledex.AX.Documents.NextGen";

        public Type[] Contracts => new[] { typeof(NextGen.IDocumentsService), typeof(NextGen.Fonts.IFontService), typeof(NextGen.IXPathService),
            typeof(NextGen.Diagnostics.IDiagnosticsService), typeof(NextGen.ILicenseService) };

        public void ConfigureServices(ContainerBuilder builder)
        {
            builder.RegisterInstance(_context);
            builder.RegisterType<Services.DocumentsNextGen.DocumentsService>().As<NextGen.IDocumentsService>().SingleInstance();
            builder.RegisterType<Services.DocumentsNextGen.FontService>().As<NextGen.Fonts.IFontService>().SingleInstance();
            builder.RegisterType<Services.DocumentsNextGen.XPathService>().As<NextGen.IXPathService>().SingleInstance();
            builder.RegisterType<Services.DocumentsNextGen.DiagnosticsService>().As<NextGen.Diagnostics.IDiagnosticsService>().SingleInstance();
            builder.RegisterType<Services.DocumentsNextGen.LicenseService>().As<NextGen.ILicenseService>().SingleInstance();
        }
    }
}
