/*
 * Wraps one property of a described type, either a reflected CLR PropertyInfo or a
 * ManagedProperty, behind a single API. Callers can read its type, default value, priority and
 * writability, and get or set its value, without knowing which kind it is. Each constructor fills
 * exactly one of the two backing fields, and every member branches on whether _propertyInfo is
 * null. Property types are resolved through the owning SerializationContext, which keeps one
 * TypeAbstraction per Type. The priority attribute is looked up on first access and then kept in a
 * field.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Cyledex.Dml.Annotations;

namespace Cyledex.Dml
{
    internal class PropertyAbstraction
    {
        #region Private fields

        private readonly SerializationContext _serializationContext;
        private readonly PropertyInfo _propertyInfo;
        private readonly ManagedProperty _managedProperty;
        /// <summary>
        /// Null until SerializationPriority is first read; after that it holds 0 or 1.
        /// </summary>
        private int? _serializationPriority;
        private object _defaultValue;
        private bool _IsDefaultValueObtained;

        #endregion

        #region Constructors

        /// <summary>
        /// Reflection-backed form; _managedProperty stays null, so every member takes the
        /// PropertyInfo path.
        /// </summary>
        internal PropertyAbstraction(SerializationContext serializationContext, TypeAbstraction declaringType, PropertyInfo propertyInfo)
        {
            _serializationContext = serializationContext;
            DeclaringType = declaringType;
            _propertyInfo = propertyInfo;
            Name = _propertyInfo.Name;
        }

        /// <summary>
        /// Managed-property form; _propertyInfo stays null, so reads and writes go through
        /// ManagedObject.
        /// </summary>
        internal PropertyAbstraction(SerializationContext serializationContext, TypeAbstraction declaringType,
            ManagedProperty managedProperty)
        {
            _serializationContext = serializationContext;
            DeclaringType = declaringType;
            _managedProperty = managedProperty;
            Name = managedProperty.Name;
        }

        #endregion

        #region Internal properties

        public TypeAbstraction DeclaringType { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// A managed property counts as writable unconditionally; a CLR property needs a setter,
        /// whether public or not.
        /// </summary>
        internal bool IsWritable
        {
            get
            {
                return _propertyInfo == null || _propertyInfo.CanWrite;
            }
        }

        /// <summary>
        /// Each read asks the context, which returns the cached TypeAbstraction for the CLR or
        /// managed property type.
        /// </summary>
        internal TypeAbstraction PropertyType
        {
            get
            {
                return _propertyInfo != null
                    ? _serializationContext.GetAbstractionForType(_propertyInfo.PropertyType)
                    : _serializationContext.GetAbstractionForType(_managedProperty.PropertyType);
            }
        }

        /// <summary>
        /// Without a usable attribute value, the type's own default is used: for an int property
        /// with no DefaultValueAttribute this yields 0, for a string property null.
        /// </summary>
        internal object DefaultValue
        {
            get
            {
                if (!_IsDefaultValueObtained)
                {
                    if (_propertyInfo != null)
                    {
                        // Inherited attributes are included, and only the first
                        // DefaultValueAttribute found is used.
                        var defaultValueAttribute =
                            (DefaultValueAttribute)_propertyInfo.GetCustomAttributes(
                                typeof(DefaultValueAttribute), true).FirstOrDefault();
                        if (defaultValueAttribute != null)
                        {
                            _defaultValue = defaultValueAttribute.Value;
                        }
                    }
                    // An attribute whose value is null falls through here as if no attribute were
                    // present.
                    if (_defaultValue == null)
                    {
                        return PropertyType.Type.IsValueType
                            ? Activator.CreateInstance(PropertyType.Type)
                            : null;
                    }
                }

                return _defaultValue;
            }
        }

        /// <summary>
        /// Compares by reference, so this is true only when the declaring type hands back this same
        /// instance as its content property.
        /// </summary>
        internal bool IsContentProperty
        {
            get
            {
                return DeclaringType.ContentProperty == this;
            }
        }

        /// <summary>
        /// Any property marked with DmlSerializationPriorityAttribute ranks 1; every other property
        /// ranks 0, so marked properties sort ahead only when callers order by this value
        /// descending.
        /// </summary>
        internal int SerializationPriority
        {
            get
            {
                if (!_serializationPriority.HasValue)
                {
                    if (_propertyInfo != null)
                    {
                        // Only attributes declared directly on the property count, because inherit
                        // is false.
                        var serializationPriorityAttribute =
                            (DmlSerializationPriorityAttribute)_propertyInfo.GetCustomAttributes(
                                typeof(DmlSerializationPriorityAttribute), false).SingleOrDefault();
                        if (serializationPriorityAttribute != null)
                        {
                            _serializationPriority = 1;
                        }
                        else
                        {
                            _serializationPriority = 0;
                        }
                    }
                    else
                    {
                        // Managed properties cannot carry the attribute, so they always get
                        // priority 0.
                        _serializationPriority = 0;
                    }
                }

                return _serializationPriority.Value;
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// For a managed property the instance must be a ManagedObject, or the cast throws
        /// InvalidCastException.
        /// </summary>
        internal object GetValue(object instance)
        {
            if (_propertyInfo != null)
            {
                return _propertyInfo.GetValue(instance, null);
            }
            return ((ManagedObject)instance).GetValue(_managedProperty);
        }

        /// <summary>
        /// A CLR property without a setter makes PropertyInfo.SetValue throw; check IsWritable
        /// first.
        /// </summary>
        internal void SetValue(object instance, object value)
        {
            if (_propertyInfo != null)
            {
                _propertyInfo.SetValue(instance, value, null);
                return;
            }
            ((ManagedObject)instance).SetValue(_managedProperty, value);
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
