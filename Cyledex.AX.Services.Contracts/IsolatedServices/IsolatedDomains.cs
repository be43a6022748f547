using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.IsolatedServices.Client
{
    /// <summary>
    /// Describes one isolated domain. It is copied into that domain, so implementations must be
    /// serializable, and whatever they carry must be serializable or marshalled by reference.
    /// </summary>
    public interface IIsolatedDomainConfiguration
    {
        string DomainName { get; }

        /// <summary>
        /// The service contracts the domain implements and the main domain calls.
        /// </summary>
        Type[] Contracts { get; }

        /// <summary>
        /// Runs inside the isolated domain and registers the implementations of <see cref="Contracts"/>.
        /// </summary>
        void ConfigureServices(ContainerBuilder builder);
    }

    public static class IsolatedDomainBuilder
    {
        /// <summary>
        /// Registers the domain and a facade for each of its contracts. The domain starts when it or
        /// one of its facades is first resolved, and is unloaded when the container is disposed.
        /// </summary>
        public static void BuildIsolatedDomain(ContainerBuilder builder, IIsolatedDomainConfiguration configuration)
        {
            string name = configuration.DomainName;
            builder.Register(_ => IsolatedDomain.Start(configuration))
                .As<IsolatedDomain>()
                .Keyed<IsolatedDomain>(name)
                .SingleInstance();

            foreach (Type contract in configuration.Contracts)
            {
                builder.RegisterComponent(RegistrationBuilder
                    .ForDelegate(contract, (c, p) => c.ResolveKeyed<IsolatedDomain>(name).CreateFacade(contract))
                    .As(contract)
                    .SingleInstance()
                    .CreateRegistration());
            }
        }
    }

    /// <summary>
    /// The main domain's handle on one isolated application domain and the portals it exposes.
    /// </summary>
    public sealed class IsolatedDomain : IDisposable
    {
        private static readonly ConcurrentDictionary<Type, Type> Facades = new ConcurrentDictionary<Type, Type>();

        private readonly AppDomain _domain;
        private readonly IsolatedDomainHost _host;
        private readonly Dictionary<Type, object> _portals;
        private readonly IsolatedCallGate _callGate;

        private IsolatedDomain(string name, Type[] contracts, AppDomain domain, IsolatedDomainHost host, Dictionary<Type, object> portals)
        {
            Name = name;
            Contracts = contracts;
            _domain = domain;
            _host = host;
            _portals = portals;
            _callGate = new IsolatedCallGate(name);
        }

        public string Name { get; }

        public IReadOnlyList<Type> Contracts { get; }

        public bool Implements(Type contract) => _portals.ContainsKey(contract);

        internal static IsolatedDomain Start(IIsolatedDomainConfiguration configuration)
        {
            // The new domain loads from the folder of these assemblies, with the caller's
            // configuration file (binding redirects).
            var setup = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(typeof(IsolatedDomain).Assembly.Location),
                ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
            };
            AppDomain domain = AppDomain.CreateDomain(configuration.DomainName, AppDomain.CurrentDomain.Evidence, setup);
            try
            {
                var host = (IsolatedDomainHost)domain.CreateInstanceAndUnwrap(
                    typeof(IsolatedDomainHost).Assembly.FullName, typeof(IsolatedDomainHost).FullName);
                return new IsolatedDomain(configuration.DomainName, configuration.Contracts, domain, host, host.Start(configuration));
            }
            catch
            {
                AppDomain.Unload(domain);
                throw;
            }
        }

        internal object CreateFacade(Type contract)
        {
            if (!_portals.TryGetValue(contract, out object portal))
                throw new InvalidOperationException($"The isolated domain '{Name}' has no implementation of {contract.FullName}.");

            MethodInfo create = FacadeOf(contract).GetMethod("Create", BindingFlags.Public | BindingFlags.Static, null,
                new[] { typeof(object), typeof(IsolatedCallGate) }, null);
            return create.Invoke(null, new[] { portal, _callGate });
        }

        internal static Type PortalOf(Type contract) =>
            FacadeOf(contract).GetCustomAttribute<ServiceFacadeAttribute>().PortalType;

        private static Type FacadeOf(Type contract) =>
            Facades.GetOrAdd(contract, c => c.Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ServiceFacadeAttribute>()?.ContractType == c)
                ?? throw new InvalidOperationException($"No service facade is declared for {c.FullName}."));

        public void Dispose()
        {
            _callGate.Close();
            try
            {
                _host.Stop();
            }
            finally
            {
                AppDomain.Unload(_domain);
            }
        }
    }

    /// <summary>
    /// Lives in the isolated domain: builds its container and a portal for each implemented contract.
    /// </summary>
    internal sealed class IsolatedDomainHost : InfiniteMarshalByRefObject
    {
        private IContainer _container;

        public Dictionary<Type, object> Start(IIsolatedDomainConfiguration configuration)
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(new ExceptionPassThroughFilter());
            configuration.ConfigureServices(builder);
            _container = builder.Build();

            var filter = _container.Resolve<ExceptionPassThroughFilter>();
            var portals = new Dictionary<Type, object>();
            foreach (Type contract in configuration.Contracts)
            {
                if (_container.TryResolve(contract, out object service))
                    portals[contract] = Activator.CreateInstance(IsolatedDomain.PortalOf(contract), service, filter);
            }

            return portals;
        }

        public void Stop()
        {
            _container?.Dispose();
        }
    }
}

namespace Cyledex.IsolatedServices.Validation
{
    using Cyledex.IsolatedServices.Client;
    using Cyledex.IsolatedServices.Exceptions;

    /// <summary>
    /// A rule over all isolated domains of a container; yields one message per violation.
    /// </summary>
    public delegate IEnumerable<string> ContractRule(IReadOnlyList<IsolatedDomain> domains);

    public static class ContractRules
    {
        public static readonly ContractRule MissingImplementations = domains =>
            from domain in domains
            from contract in domain.Contracts
            where !domain.Implements(contract)
            select $"{contract.FullName} has no implementation in the isolated domain '{domain.Name}'.";

        public static readonly ContractRule ImplementedInMultipleDomains = domains =>
            from domain in domains
            from contract in domain.Contracts
            where domain.Implements(contract)
            group domain.Name by contract into implementers
            where implementers.Count() > 1
            select $"{implementers.Key.FullName} is implemented in several isolated domains: {string.Join(", ", implementers)}.";
    }

    /// <summary>
    /// Starts every isolated domain of a container and checks them against the rules added.
    /// </summary>
    public sealed class IsolatedServicesValidator
    {
        private readonly List<ContractRule> _rules = new List<ContractRule>();

        public IsolatedServicesValidator AddRule(ContractRule rule)
        {
            _rules.Add(rule);
            return this;
        }

        public void ValidateAndThrow(IComponentContext container)
        {
            List<IsolatedDomain> domains = container.Resolve<IEnumerable<IsolatedDomain>>().ToList();
            List<string> violations = _rules.SelectMany(rule => rule(domains)).ToList();
            if (violations.Count > 0)
                throw new IsolatedServicesValidationException(violations);
        }
    }
}
