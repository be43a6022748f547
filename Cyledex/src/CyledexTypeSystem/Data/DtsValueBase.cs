using System.ComponentModel;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata.Converters;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// Base class of every value of the type system; a value knows its type.
    /// </summary>
    [TypeConverter(typeof(SimpleValueConverter))]
    public abstract class DtsValueBase
    {
        internal DtsValueBase(TypeBase type)
        {
            Type = type;
        }

        /// <summary>
        /// Gets the type of this value.
        /// </summary>
        public TypeBase Type { get; private set; }

        /// <summary>
        /// Returns the CLR value of a simple value (null for null); other values throw.
        /// </summary>
        public object ConvertToClrValue()
        {
            return DotNetToDtsConverter.ConvertDtsValueToDotNetValue(this);
        }
    }
}
