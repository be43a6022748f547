using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Cyledex.Dml
{
    /// <summary>
    /// A property whose value a <see cref="ManagedObject"/> stores for it; registered once per owner type and name.
    /// </summary>
    public abstract class ManagedProperty
    {
        internal ManagedProperty(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public abstract Type PropertyType { get; }

        /// <summary>
        /// The value read from an object on which the property was never set.
        /// </summary>
        public abstract object DefaultValue { get; }
    }

    public class ManagedProperty<P> : ManagedProperty
    {
        internal ManagedProperty(string name) : base(name)
        {
        }

        public override Type PropertyType
        {
            get { return typeof(P); }
        }

        public override object DefaultValue
        {
            get { return default(P); }
        }
    }

    /// <summary>
    /// Registry of the managed properties, by the type that registered them.
    /// </summary>
    public static class ManagedPropertyManager
    {
        private static readonly Dictionary<Type, List<ManagedProperty>> _propertiesByOwnerType = new Dictionary<Type, List<ManagedProperty>>();

        public static ManagedProperty<P> Register<O, P>(Expression<Func<O, P>> propertySelector)
        {
            return Add<P>(typeof(O), ((MemberExpression)propertySelector.Body).Member.Name);
        }

        /// <summary>
        /// Registers a property that <typeparamref name="O"/> declares and any <see cref="ManagedObject"/> can carry.
        /// </summary>
        public static ManagedProperty<P> RegisterAttached<O, P>(string propertyName, bool inherits)
        {
            return Add<P>(typeof(O), propertyName);
        }

        /// <summary>
        /// Registering the same owner type and name again returns the property registered first.
        /// </summary>
        private static ManagedProperty<P> Add<P>(Type ownerType, string name)
        {
            lock (_propertiesByOwnerType)
            {
                List<ManagedProperty> properties;
                if (!_propertiesByOwnerType.TryGetValue(ownerType, out properties))
                {
                    properties = new List<ManagedProperty>();
                    _propertiesByOwnerType.Add(ownerType, properties);
                }
                ManagedProperty property = properties.FirstOrDefault(p => p.Name == name);
                if (property == null)
                {
                    property = new ManagedProperty<P>(name);
                    properties.Add(property);
                }
                return (ManagedProperty<P>)property;
            }
        }

        /// <summary>
        /// The properties registered by <paramref name="type"/> and its base types; an empty array when there are none.
        /// </summary>
        public static ManagedProperty[] TryGetPropertiesForType(Type type)
        {
            var result = new List<ManagedProperty>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                // Base types register their properties in their static constructors, which have
                // not run when only a derived type has been touched.
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                lock (_propertiesByOwnerType)
                {
                    List<ManagedProperty> properties;
                    if (_propertiesByOwnerType.TryGetValue(t, out properties))
                    {
                        result.AddRange(properties.Where(p => !result.Any(r => r.Name == p.Name)));
                    }
                }
            }
            return result.ToArray();
        }
    }
}
