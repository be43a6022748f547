/*
 * Builds one process-wide Autofac container on first use and publishes it only after the
 * isolated-service contract checks pass, then resolves services from it. The Container getter does
 * a lock-free read of a volatile field and falls back to a locked build. Reset disposes the
 * container and stores a callback that runs last in the next build. While validation runs, a
 * thread-static field lets resolutions on the building thread reach the unpublished container
 * instead of starting another build. The remaining classes supply engine selection, the font-set
 * version and font-load error logging, and BuildContainer registers them.
 */
using Autofac;
using Cyledex.AX.CompositionRoot.Apps;
using Cyledex.AX.Framework;
using Autofac.Core;
using Cyledex.AX.Framework.ToolkitEngine;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.Fonts;
using Cyledex.AX.Logging;
using Cyledex.AX.Reporting;
using Cyledex.AX.Reporting.Engines;
using Cyledex.AX.Reporting.Engines.Caching;
using Cyledex.AX.Services.Contracts.CompositionRoot;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Fonts;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.AX.Services.Contracts.Logging;
using Cyledex.AX.Services.Diagnostics;
using Cyledex.AX.Services.Documents;
using Cyledex.AX.Infrastructure.Documents;
using Cyledex.AX.Services.Documents.Fonts;
using Cyledex.AX.Services.Documents.Licensing;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.AX.Services.Documents.XPath;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.Exceptions;
using Cyledex.IsolatedServices.Validation;
using System;
using System.Security.Principal;
using System.Threading;

namespace Cyledex.AX.CompositionRoot
{
    internal static class Bootstrapper
    {
        /// <summary>
        /// Read once without the lock in Container, so it is volatile. It stays null until a build
        /// succeeds and again after Reset.
        /// </summary>
        private static volatile IContainer _container;
        /// <summary>
        /// Runs after every default registration, so its registrations are added last; Autofac lets
        /// the last registration of a service become the default. It persists across builds until
        /// the next Reset replaces it.
        /// </summary>
        private static Action<ContainerBuilder> _configureContainer;
        /// <summary>
        /// Set only on the thread inside CreateContainer, so other threads never see a container
        /// that is still unvalidated.
        /// </summary>
        [ThreadStatic]
        private static IContainer _validating;

        private static readonly object Lock = new object();
        /// <summary>
        /// Static, so every container built in the process, including those built after Reset,
        /// shares this one proxy through ServicesBootstrapperContext.
        /// </summary>
        private static readonly PdfSharpFontProviderProxy PdfSharp = new PdfSharpFontProviderProxy();

        /// <summary>
        /// Passing no callback also clears any earlier one. The next access to Container builds a
        /// fresh graph.
        /// </summary>
        internal static void Reset(Action<ContainerBuilder> configureContainer = null)
        {
            lock (Lock)
            {
                _container?.Dispose();
                _container = null;
                _configureContainer = configureContainer;
            }
        }

        /// <summary>
        /// Forces the build, so a validation failure surfaces here rather than at the first
        /// resolve.
        /// </summary>
        public static void EnsureInitialized()
        {
            _ = Container;
        }


        public static T GetService<T>()
        {
            return Container.Resolve<T>();
        }

        private static IContainer Container
        {
            get
            {
                // Fast path: the field is read once into a local, so a concurrent Reset cannot
                // null it between the check and the return.
                IContainer container = _container;
                if (container != null)
                    return container;
                // The order of the ?? operands matters: a published container wins, then the
                // building thread's own unvalidated one, and only then a new build. If
                // CreateContainer throws, _container stays null and the next access tries again.
                lock (Lock)
                    return _container ?? _validating ?? (_container = CreateContainer());
            }
        }

        /// <summary>
        /// Builds the root container and validates the isolated-service contracts before
        /// the container is exposed, so a partial root graph is never published when validation fails.
        /// </summary>
        internal static IContainer CreateContainer()
        {
            // The build and validation run with no current principal. The outer finally restores
            // it even when building or validation throws.
            IPrincipal currentPrincipal = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = null;
            try
            {
                IContainer built = BuildContainer();
                // Published to this thread before validation, so any Container access during
                // ValidateAndThrow returns this graph instead of re-entering CreateContainer.
                _validating = built;
                try
                {
                    new IsolatedServicesValidator()
                        .AddRule(ContractRules.MissingImplementations)
                        .AddRule(ContractRules.ImplementedInMultipleDomains)
                        .ValidateAndThrow(built);
                    return built;
                }
                catch
                {
                    // A graph that fails validation is disposed before the exception is rethrown,
                    // which releases the singletons it already created.
                    built.Dispose();
                    throw;
                }
                finally
                {
                    // Cleared on success and on failure alike, so later accesses on this thread
                    // never reach a disposed or stale graph.
                    _validating = null;
                }
            }
            finally
            {
                Thread.CurrentPrincipal = currentPrincipal;
            }
        }

        private static IContainer BuildContainer()
        {
            // Created once per build and handed to the services context and to both document
            // domains, so every domain shares the same font source and initializer.
            var fontSourceProvider = new FontSourceProvider();
            var asposeInitializer = new AsposeConfigurator();
            var eventLog = new TraceEventLogWriter();
            DocLoggingEnvironment environment = DocEnvironmentManager.IsProduction ? DocLoggingEnvironment.Production : DocLoggingEnvironment.Development;
            var ctx = new ServicesBootstrapperContext(
                DocLoggingEnvironmentExtensions.FromValues(environment),
                eventLog,
                asposeInitializer,
                fontSourceProvider,
                PdfSharp);
            var cb = new ContainerBuilder();

            // The same eventLog instance also goes into ctx, so direct resolution and the services
            // domain use one writer.
            cb.RegisterInstance(eventLog).As<IEventLogWriter>().SingleInstance();
            cb.RegisterInstance(ctx).As<ServicesBootstrapperContext>().SingleInstance();

            IsolatedDomainBuilder.BuildIsolatedDomain(cb, new IsolatedDomainConfiguration(ctx));

            IsolatedDomainBuilder.BuildIsolatedDomain(cb, new IsolatedDomainConfigurationDocumentsLegacy(fontSourceProvider, asposeInitializer));
            IsolatedDomainBuilder.BuildIsolatedDomain(cb, new IsolatedDomainConfigurationDocumentsNextGen(fontSourceProvider, asposeInitializer));

            // Each singleton lives as long as its container, so Reset followed by a rebuild yields
            // new instances.
            cb.RegisterType<XppEngineRolloutContextProvider>()
                .As<IEngineRolloutContextProvider>()
                .SingleInstance();
            cb.RegisterType<EngineTypeResolver>()
                .AsSelf()
                .SingleInstance();

            cb.RegisterType<XppFontManagerVersionProvider>()
                .As<IFontManagerVersionProvider>()
                .SingleInstance();

            cb.RegisterType<DocAxFontLoadErrorLogger>()
                .As<IFontLoadErrorLogger>()
                .SingleInstance();

            // Open generic: Autofac keeps one instance for each closed pair of type arguments.
            cb.RegisterGeneric(typeof(EngineDispatcher<,>))
                .AsSelf()
                .SingleInstance();

            cb.RegisterType<FontServiceGateway>()
                .AsSelf()
                .SingleInstance();

            cb.RegisterType<DocumentsServiceGateway>()
                .AsSelf()
                .SingleInstance();

            cb.RegisterType<LicenseServiceGateway>()
                .AsSelf()
                .SingleInstance();

            cb.RegisterType<XPathServiceGateway>()
                .AsSelf()
                .SingleInstance();

            cb.RegisterType<PdfServiceGateway>()
                .AsSelf()
                .SingleInstance();

            cb.RegisterType<DiagnosticsServiceGateway>()
                .AsSelf()
                .SingleInstance();

            // Runs after all defaults, so test or host registrations can override them.
            _configureContainer?.Invoke(cb);

            return cb.Build();
        }
    }

    /// <summary>
    /// Bridges the toolkit's own logging (<see cref="IDocAxLogger"/>) to the font-load error log
    /// in the Services domain, so a failed font load lands where the rest of the toolkit's
    /// errors land rather than only surfacing as substitute fonts during rendering.
    /// </summary>
    internal sealed class DocAxFontLoadErrorLogger : IFontLoadErrorLogger
    {
        public void LogFontSetReadFailure(FontTarget target, Exception exception)
        {
            // Each failure is logged as a new exception whose message names the target and whose
            // inner exception is the original cause.
            Log(
                "Reading the current font set id (DocReportingSetupHelper::getFontManagerVersionId) " +
                $"failed, so custom fonts were not loaded into {Describe(target)}; " +
                $"documents render with substitute fonts until a retry succeeds.",
                exception);
        }

        public void LogFontLoadFailure(FontTarget target, Exception exception)
        {
            Log(
                $"Loading custom fonts into {Describe(target)} failed; documents render with substitute fonts until a retry succeeds.",
                exception);
        }

        public void LogFontLoadWaitTimeout(FontTarget target, TimeSpan waited)
        {
            // The TimeoutException is only built as the inner exception, not thrown. The wait
            // prints rounded to whole seconds, so 29.6 s reads "30".
            Log(
                $"A document waited {waited.TotalSeconds:0} seconds for the custom fonts another session is loading into {Describe(target)}, " +
                $"then rendered without them; it may use substitute fonts.",
                new TimeoutException($"The font load into {target} did not finish within {waited}."));
        }

        private static void Log(string message, Exception exception)
        {
            DocAxLogManager.GetInstance().LogException(new Exception(message, exception));
        }

        private static string Describe(FontTarget target)
        {
            switch (target)
            {
                case FontTarget.LegacyEngine:
                    return "the Legacy engine";
                case FontTarget.NextGenEngine:
                    return "the NextGen engine";
                case FontTarget.PdfSharp:
                    return "PDF post-processing (Aspose.PDF)";
                default:
                    // An unlisted target falls back to the enum's ToString text.
                    return target.ToString();
            }
        }
    }

    internal sealed class XppEngineRolloutContextProvider : IEngineRolloutContextProvider
    {
        private const string XppProviderTypeName = "Dynamics.AX.Application.DocNextGenRolloutContextProvider, Dynamics.AX.CyledexAX";

        private const string XppGetContextMethodName = "getContext";

        /// <summary>
        /// Looked up once when the class is initialized. With throwOnError false an absent type
        /// gives null, and every later call then skips the invoke.
        /// </summary>
        private static readonly bool XppProviderExists =
            Type.GetType(XppProviderTypeName, throwOnError: false) != null;

        public DocEngineRolloutContext GetContext()
        {
            // Returns only when the type exists, the static call succeeds and its result is a
            // DocEngineRolloutContext. Any other outcome falls through to the throw.
            if (XppProviderExists &&
                ReflectionHelper.TryInvokeStaticMethod(out object result, XppProviderTypeName, XppGetContextMethodName)
                && result is DocEngineRolloutContext ctx)
                return ctx;

            // No silent default: an unroutable operation must surface, not run on an engine nobody chose.
            // On an AOS this provider answers the rollout context; anywhere else a caller has to
            // supply one (tests do, through XppRolloutContextScope).
            throw new Exception(
                $"No document engine has been selected for this operation. On an AOS the X++ provider " +
                $"'{XppProviderTypeName}' answers with the rollout context; anywhere else a caller has to supply " +
                $"one, and tests do that with {nameof(Cyledex.AX.Framework.ToolkitEngine.XppRolloutContextScope)}. " +
                $"There is deliberately no default: a document must never run on an engine nobody chose.");
        }
    }

    /// <summary>
    /// Resolves the X++ font-set version id through <c>DocReportingSetupHelper::getFontManagerVersionId()</c>,
    /// bound once per process as a static delegate.
    /// </summary>
    internal sealed class XppFontManagerVersionProvider : IFontManagerVersionProvider
    {
        private const string XppTypeName = "Dynamics.AX.Application.DocReportingSetupHelper, Dynamics.AX.CyledexAX";
        private const string XppMethodName = "getFontManagerVersionId";

        /// <summary>
        /// The method is bound once into a delegate. PublicationOnly lets racing first calls each
        /// bind and keeps one result, and a factory exception is not cached, so the next call
        /// retries the binding.
        /// </summary>
        private static readonly Lazy<Func<Guid>> GetVersionId = new Lazy<Func<Guid>>(
            () => (Func<Guid>)Delegate.CreateDelegate(typeof(Func<Guid>), ReflectionHelper.GetStaticMethod(XppTypeName, XppMethodName, Type.EmptyTypes)),
            LazyThreadSafetyMode.PublicationOnly);

        public Guid GetCurrentVersionId()
        {
            // Only the delegate is cached: the version id is fetched again on every call.
            return GetVersionId.Value();
        }
    }
}
