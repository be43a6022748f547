/*
 * Wraps a Type together with the serialization context and answers property queries for it. The
 * property table is built once, on first use by Properties or GetPropertyByName, from the managed
 * properties registered for the type followed by public CLR properties, and is then cached for the
 * object's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Cyledex.Dml
{
    /// <summary>
    /// Represents an abstraction of a <see cref="System.Type">Type</see>, to allow uniquely defining the same .NET type for different XML namespaces.
    /// </summary>
    internal class TypeAbstraction
    {
        SerializationContext _serializationContext;

        Type _type;

        Dictionary<string, PropertyAbstraction> _nameToPropertyMappings;

        string _contentPropertyName;

        internal TypeAbstraction(SerializationContext serializationContext, Type type)
        {
            _serializationContext = serializationContext;
            _type = type;
            // Running the static constructor up front ensures the type's static initialization has
            // happened before its managed properties are looked up.
            RuntimeHelpers.RunClassConstructor(_type.TypeHandle);
        }

        internal Type Type
        {
            get
            {
                return _type;
            }
        }

        internal IEnumerable<PropertyAbstraction> Properties
        {
            get
            {
                if (_nameToPropertyMappings == null)
                {
                    _nameToPropertyMappings = GetProperties();
                }
                return _nameToPropertyMappings.Values;
            }
        }

        /// <summary>
        /// An unknown name returns null rather than throwing.
        /// </summary>
        internal PropertyAbstraction GetPropertyByName(string propertyName)
        {
            if (_nameToPropertyMappings == null)
            {
                _nameToPropertyMappings = GetProperties();
            }

            PropertyAbstraction pa;
            if (_nameToPropertyMappings.TryGetValue(propertyName, out pa))
            {
                return pa;
            }
            return null;
        }

        private Dictionary<string, PropertyAbstraction> GetProperties()
        {
            List<string> managedPropertyNames = new List<string>();

            List<PropertyAbstraction> propertyAbstractions = new List<PropertyAbstraction>();

            // Managed properties take precedence: a CLR property with the same name is skipped, so
            // the managed abstraction is the one kept under that name.
            ManagedProperty[] managedProperties = ManagedPropertyManager.TryGetPropertiesForType(_type);
            propertyAbstractions.AddRange(managedProperties.Select(mp => new PropertyAbstraction(_serializationContext, this, mp)));
            managedPropertyNames.AddRange(managedProperties.Select(mp => mp.Name));

            foreach (var propertyInfo in _type.GetProperties())
            {
                // Indexers are excluded, since an Item property whose getter takes parameters has
                // no single value to serialize.
                if ((propertyInfo.Name == "Item") && (propertyInfo.GetGetMethod(true).GetParameters().Length > 0))
                    continue; //skip "default items"
                if (managedPropertyNames.Contains(propertyInfo.Name))
                    continue;

                propertyAbstractions.Add(new PropertyAbstraction(_serializationContext, this, propertyInfo));
            }
            return propertyAbstractions.ToDictionary(pa => pa.Name, pa => pa);
        }


        internal PropertyAbstraction ContentProperty
        {
            get
            {
                // The attribute is read only once; the cached empty string records that the type
                // has none, so later calls skip the reflection.
                if (_contentPropertyName == null)
                {
                    Cyledex.Dml.Annotations.ContentPropertyAttribute cp = (Cyledex.Dml.Annotations.ContentPropertyAttribute
                        )_type.GetCustomAttributes(typeof(Cyledex.Dml.Annotations.ContentPropertyAttribute), true).SingleOrDefault();

                    if (cp != null)
                    {
                        _contentPropertyName = cp.PropertyName;
                    }
                    else
                    {
                        _contentPropertyName = "";
                    }
                }

                return GetPropertyByName(_contentPropertyName);
            }
        }

        /// <summary>
        /// Error messages that format a TypeAbstraction therefore show the underlying type's full
        /// name.
        /// </summary>
        public override string ToString()
        {
            return _type.ToString();
        }
    }
}
