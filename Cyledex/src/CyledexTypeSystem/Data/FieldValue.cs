using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// The value of one field of a <see cref="DtsObjectBase"/>.
    /// </summary>
    public sealed class FieldValue
    {
        internal FieldValue(FieldInfo fieldInfo)
        {
            FieldInfo = fieldInfo;
        }

        /// <summary>
        /// Gets the field this value belongs to.
        /// </summary>
        public FieldInfo FieldInfo { get; private set; }

        /// <summary>
        /// Gets or sets the value; null when unassigned.
        /// </summary>
        public DtsValueBase Value { get; set; }

        /// <summary>
        /// Lets the visitor produce the value of this field and assigns it.
        /// </summary>
        internal void EnumerateChangesForwards(IFieldValueVisitor visitor)
        {
            Value = visitor.VisitField(this);
        }
    }

    /// <summary>
    /// Produces the value of a field.
    /// </summary>
    internal interface IFieldValueVisitor
    {
        DtsValueBase VisitField(FieldValue fieldValue);
    }
}
