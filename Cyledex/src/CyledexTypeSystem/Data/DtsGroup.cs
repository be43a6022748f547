using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// A value of a <see cref="GroupType"/>: the items that share one key.
    /// </summary>
    public sealed class DtsGroup : DtsListBase
    {
        internal DtsGroup(GroupType type)
            : base(type)
        {
        }

        /// <summary>
        /// Gets the field value that holds the key of this group.
        /// </summary>
        public FieldValue KeyFeldValue
        {
            get { return GetFieldValue(((GroupType)Type).KeyField.Name); }
        }
    }
}
