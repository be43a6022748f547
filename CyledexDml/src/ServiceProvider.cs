using System;
using System.Collections.Generic;

namespace Cyledex.Dml
{
    /// <summary>
    /// Holds services by type; a service not found here is asked of the parent provider.
    /// </summary>
    internal class ServiceProvider : IServiceProvider
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();
        private readonly IServiceProvider _parent;

        internal ServiceProvider()
        {
        }

        internal ServiceProvider(IServiceProvider parent)
        {
            _parent = parent;
        }

        internal void AddService(Type serviceType, object service)
        {
            _services[serviceType] = service;
        }

        public object GetService(Type serviceType)
        {
            object service;
            if (_services.TryGetValue(serviceType, out service))
            {
                return service;
            }
            return _parent == null ? null : _parent.GetService(serviceType);
        }
    }
}
