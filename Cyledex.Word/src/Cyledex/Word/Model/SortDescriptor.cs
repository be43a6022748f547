using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model
{
    /// <summary>
    /// Controls the sorting of a <see cref="BindableElement"/>.
    /// </summary>
    public class SortDescriptor
    {
        /// <summary>
        /// A value representing <na>SortDirection.Ascending</na> in XML.
        /// </summary>
        public const string SORT_DIRECTION_ASC = "ASC";

        /// <summary>
        /// A value representing <na>SortDirection.Descending</na> in XML.
        /// </summary>
        public const string SORT_DIRECTION_DSC = "DSC";

        /// <summary>
        /// Both fields are set once by the constructor, and only private setters write them.
        /// </summary>
        private BindingBase _binding;
        private SortDirection _sortDirection;

        /// <summary>
        /// Prepares a new instance of the <see cref="SortDescriptor"/> class.
        /// </summary>
        public SortDescriptor(BindingBase binding, SortDirection sortDirection)
        {
            SetBinding(binding);
            SetSortDirection(sortDirection);
        }

        /// <summary>
        /// Gets the binding to sort by.
        /// </summary>
        public BindingBase Binding
        {
            get { return _binding; }
        }

        private void SetBinding(BindingBase value)
        {
            _binding = value;
        }

        /// <summary>
        /// Gets the sort direction.
        /// </summary>
        public SortDirection SortDirection
        {
            get { return _sortDirection; }
        }

        private void SetSortDirection(SortDirection value)
        {
            _sortDirection = value;
        }

        /// <summary>
        /// Returns the word descriptor -- "<code>SortDescriptor = Binding + Sort direction</code>".
        /// </summary>
        public override string ToString()
        {
            // Produces the binding path, then ": ", then the enum name of the direction, such as
            // "Descending".
            return Binding.Path + ": " + SortDirection;
        }
    }
}
