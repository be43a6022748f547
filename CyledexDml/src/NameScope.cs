using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Cyledex.Dml
{
    /// <summary>
    /// The names registered under one <see cref="ManagedObject"/>, usually the root of a deserialized graph.
    /// </summary>
    public class NameScope : INameScope
    {
        private static readonly ConditionalWeakTable<ManagedObject, NameScope> _nameScopes = new ConditionalWeakTable<ManagedObject, NameScope>();

        private readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public static NameScope GetNameScope(ManagedObject managedObject)
        {
            NameScope nameScope;
            return _nameScopes.TryGetValue(managedObject, out nameScope) ? nameScope : null;
        }

        public static void SetNameScope(ManagedObject managedObject, NameScope nameScope)
        {
            _nameScopes.Remove(managedObject);
            _nameScopes.Add(managedObject, nameScope);
        }

        public object FindObjectByName(string name)
        {
            object scopedObject;
            return _names.TryGetValue(name, out scopedObject) ? scopedObject : null;
        }

        /// <summary>
        /// A name can be registered once per scope; a second registration throws.
        /// </summary>
        public void RegisterName(string name, object scopedObject)
        {
            _names.Add(name, scopedObject);
        }

        public void UnregisterName(string name)
        {
            _names.Remove(name);
        }
    }
}
