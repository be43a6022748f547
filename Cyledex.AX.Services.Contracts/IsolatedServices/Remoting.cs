using System;
using System.Runtime.Remoting;
using System.Security;

namespace Cyledex.IsolatedServices.CrossAppDomainDelegates
{
    /// <summary>
    /// A MarshalByRefObject whose remoting lease never expires, so a proxy held in another domain
    /// stays valid until <see cref="Disconnect"/> is called or that domain is unloaded.
    /// </summary>
    public abstract class InfiniteMarshalByRefObject : MarshalByRefObject
    {
        [SecurityCritical]
        public sealed override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Cuts the object off from remoting, so its proxies stop working and it can be collected.
        /// </summary>
        public void Disconnect()
        {
            RemotingServices.Disconnect(this);
        }
    }
}

namespace Cyledex.IsolatedServices.Service
{
    /// <summary>
    /// Decides which service failures a portal wraps in an IsolatedServiceInvocationException. The
    /// contracts' own exceptions (declared beside the contracts, and serializable) and isolated
    /// service exceptions pass through unchanged, so callers can catch them by type; any other
    /// exception is wrapped, since its type may not cross the domain boundary.
    /// </summary>
    public sealed class ExceptionPassThroughFilter
    {
        public bool ShouldWrap(Exception exception)
        {
            return !(exception is IsolatedServiceException) &&
                   exception.GetType().Assembly != typeof(ExceptionPassThroughFilter).Assembly;
        }
    }
}

namespace Cyledex.IsolatedServices.Client
{
    /// <summary>
    /// Every facade call into the isolated domain passes here; once the domain is unloaded the gate
    /// refuses calls with an ObjectDisposedException instead of a remoting failure.
    /// </summary>
    public sealed class IsolatedCallGate
    {
        private readonly string _domainName;
        private volatile bool _closed;

        internal IsolatedCallGate(string domainName)
        {
            _domainName = domainName;
        }

        public void Invoke(Action call)
        {
            EnsureOpen();
            call();
        }

        public T Invoke<T>(Func<T> call)
        {
            EnsureOpen();
            return call();
        }

        internal void Close()
        {
            _closed = true;
        }

        private void EnsureOpen()
        {
            if (_closed)
                throw new ObjectDisposedException(_domainName, $"The isolated domain '{_domainName}' has been unloaded.");
        }
    }
}
