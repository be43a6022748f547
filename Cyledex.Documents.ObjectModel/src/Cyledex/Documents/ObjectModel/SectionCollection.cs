using System.Collections.ObjectModel;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents a readonly collection of <see cref="Section"/> objects.
    /// </summary>
    public class SectionCollection : ReadOnlyObservableCollection<Section>
    {
        /// <summary>Initializes a collection object.</summary>
        internal SectionCollection(DocumentObjectCollection<Section> section)
            : base(section)
        {
        }
    }
}
