using System;
using System.ComponentModel;
using System.Globalization;
using Cyledex.CyledexTypeSystem.Metadata;

#pragma warning disable 0618

namespace Cyledex.CyledexTypeSystem
{
    /// <summary>
    /// Converts between DTS TypeBase and its string representation.
    /// </summary>
    internal class TypeBaseConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to
        /// the type of this converter, using the specified context.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                // Resolving the actual name is deferred to ConvertFrom; here only the presence of
                // a type manager decides.
                TypeManager typeManager = GetTypeManager(context);

                // The property is of declared type. Let the type manager resolve it at GetTypeByFullName
                return typeManager != null;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // An empty name means no type is selected.
                if (((string)value).Length == 0)
                {
                    return null;
                }

                // A missing type manager throws NullReferenceException here rather than the
                // undefined-type message below.
                TypeBase type = GetTypeManager(context).GetTypeByFullName((string)value);
                if (type == null)
                {
                    // An unknown name fails loudly instead of returning null, so a misspelt type
                    // name is never silently cleared.
                    throw new Exception(String.Format("Undefined DTS type '{0}'", value));
                }

                return type;
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns whether the given value object is valid for this type and for the specified context.
        /// </summary>
        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            // Only strings are validated; a TypeBase instance itself reports as invalid.
            if (!(value is string))
                return false;

            string typeName = (string) value;

            // An empty or null name is valid, meaning no type is selected, and needs no type
            // manager.
            if (string.IsNullOrEmpty(typeName))
                return true;
            
            TypeManager typeManager = GetTypeManager(context);
        
            // A non-empty name is valid only when a type manager exists and knows that full name.
            return typeManager != null && typeManager.GetTypeByFullName(typeName) != null;
        }

        /// <summary>
        /// Returns null when the context offers no type manager provider.
        /// </summary>
        private TypeManager GetTypeManager(ITypeDescriptorContext context)
        {
            ITypeManagerProvider typeManagerProvider = context == null ? null : (ITypeManagerProvider)context.GetService(typeof(ITypeManagerProvider));
            if (typeManagerProvider == null)
            {
                return null;
            }

            TypeManager typeManager = typeManagerProvider.GetTypeManager();
            if (typeManagerProvider == null)
            {
                return null;
            }

            return typeManager;
        }
    }
}
