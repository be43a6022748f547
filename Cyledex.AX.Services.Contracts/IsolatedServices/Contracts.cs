using System;

namespace Cyledex.IsolatedServices
{
    /// <summary>
    /// How long the isolated domain keeps one implementation of a contract.
    /// </summary>
    public enum ServiceLifetime
    {
        Singleton
    }

    /// <summary>
    /// Marks an interface as a service contract that an isolated domain implements and the main
    /// domain calls through its facade.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, Inherited = false)]
    public sealed class ServiceContractAttribute : Attribute
    {
        public ServiceContractAttribute(ServiceLifetime lifetime)
        {
            Lifetime = lifetime;
        }

        public ServiceLifetime Lifetime { get; }
    }

    /// <summary>
    /// Marks the caller-side class that implements <see cref="ContractType"/> by calling the portal
    /// of type <see cref="PortalType"/> in the isolated domain.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ServiceFacadeAttribute : Attribute
    {
        public ServiceFacadeAttribute(Type contractType, Type portalType, bool generated = false)
        {
            ContractType = contractType;
            PortalType = portalType;
            Generated = generated;
        }

        public Type ContractType { get; }

        public Type PortalType { get; }

        /// <summary>
        /// True when the facade was generated rather than written by hand.
        /// </summary>
        public bool Generated { get; }
    }
}
