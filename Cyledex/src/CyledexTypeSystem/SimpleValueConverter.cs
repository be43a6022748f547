using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Data;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata.Converters;

#pragma warning disable 0618

namespace Cyledex.CyledexTypeSystem
{
    /// <summary>
    /// Converts between <see cref="DtsValueBase"/> and its string representation.
    /// </summary>
    internal class SimpleValueConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to
        /// the type of this converter, using the specified context.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // A string is accepted only when the context can supply a type manager, so the
            // designer reports the property as editable text only then.
            if (sourceType == typeof(string))
            {
                TypeManager typeManager = GetTypeManager(context);

                // The property could be of DTS type. Let the type manager resolve it
                return typeManager != null;
            }

            // Other source types go to the base TypeConverter, which accepts InstanceDescriptor
            // only.
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string values skip the type manager entirely and go to the base converter, which
            // throws for unsupported types.
            if (value is string)
            {
                TypeManager typeManager = GetTypeManager(context);
                // The type manager is not checked here; ConvertFrom relies on CanConvertFrom
                // having returned true for the same context.
                DotNetToDtsConverter converter = new DotNetToDtsConverter(typeManager);

                ConversionError[] errors;
                DtsValueBase dtsValue = converter.GetDtsObjectFromClrObject(value, out errors);
                // A null error array means success; any non-null array, even an empty one, is
                // treated as a failure.
                if (errors != null)
                {
                    // All error messages are joined one per line so the single exception carries
                    // every reason the conversion failed.
                    throw new Exception(string.Format("Could not convert the CLR value '{0}' to the DTS value due to the following error: {1}",
                        value,
                        string.Join(Environment.NewLine, errors.Select(ce => ce.Message).ToArray())));
                }

                return dtsValue;
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns null when either the provider service or its type manager is missing, letting
        /// callers treat both cases alike.
        /// </summary>
        private TypeManager GetTypeManager(ITypeDescriptorContext context)
        {
            // GetService is called on context without a null check, so a null context throws here.
            ITypeManagerProvider typeManagerProvider = (ITypeManagerProvider)context.GetService(typeof(ITypeManagerProvider));
            if (typeManagerProvider == null)
            {
                return null;
            }

            TypeManager typeManager = typeManagerProvider.GetTypeManager();
            if (typeManager == null)
            {
                return null;
            }

            return typeManager;
        }
    }
}
