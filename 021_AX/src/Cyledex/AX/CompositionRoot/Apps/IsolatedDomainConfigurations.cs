using System;
using Autofac;
using Cyledex.AX.Framework;
using Cyledex.AX.Logging;
using Cyledex.AX.Services.Contracts.CompositionRoot;
using Cyledex.AX.Services.Contracts.Diagnostics;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Fonts;
using Cyledex.AX.Services.Contracts.Logging;
using Cyledex.AX.Services.Diagnostics;
using Cyledex.AX.Services.Logging;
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

        public Type[] Contracts => new[] { typeof(IMainTelemetryLogger), typeof(IMainDiagnosticsService) };

        public void ConfigureServices(ContainerBuilder builder)
        {
            builder.RegisterInstance(_context);
            builder.RegisterType<MainTelemetryLogger>().As<IMainTelemetryLogger>().SingleInstance();
            builder.RegisterType<MainDiagnosticsService>().As<IMainDiagnosticsService>().SingleInstance();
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

        public Type[] Contracts => Type.EmptyTypes;

        public void ConfigureServices(ContainerBuilder builder)
        {
            builder.RegisterInstance(_context);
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

        public Type[] Contracts => Type.EmptyTypes;

        public void ConfigureServices(ContainerBuilder builder)
        {
            builder.RegisterInstance(_context);
        }
    }
}
