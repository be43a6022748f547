/*
 * Holds the metadata that is stored next to each record field's formula type. The abstract base
 * carries a label code and a display name. The sealed subclasses add date-time components, an
 * optional precision, or nothing, so a field's kind is shown by its subclass.
 */
namespace Cyledex.Toolkit.PowerFx
{
    internal abstract class FieldMetadata
    {
        protected FieldMetadata() { }

        internal string LabelCode { get; set; }

        internal string DisplayName { get; set; }
    }

    internal sealed class DateTimeFieldMetadata : FieldMetadata
    {
        public DateTimeFieldMetadata()
            : base()
        {
        }

        internal DateTimeComponents DateTimeComponents { get; set; }
    }

    internal sealed class DecimalFieldMetadata : FieldMetadata
    {
        public DecimalFieldMetadata()
            : base()
        {
        }

        /// <summary>
        /// Null means no precision was set for the field.
        /// </summary>
        internal int? Precision { get; set; }
    }

    internal sealed class DurationFieldMetadata : FieldMetadata
    {
        public DurationFieldMetadata()
            : base()
        {
        }
    }

    internal sealed class EnumFieldMetadata : FieldMetadata
    {
        public EnumFieldMetadata()
            : base()
        {
        }
    }
}
