namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of sorting of list-like elements.
	/// </summary>
	public class SortDescriptorDefinition
	{
		public const string SORT_DIRECTION_ASC = "ASC";
		public const string SORT_DIRECTION_DSC = "DSC";

		/// <summary>
		/// Initializes a new instance of the <see cref="SortDescriptorDefinition" /> class.
		/// </summary>
		/// <param name="binding">The binding.</param>
		/// <param name="sortDirection">The sortDirection.</param>
		public SortDescriptorDefinition(BindingDefinition binding, SortDirection sortDirection)
		{
			this.Binding = binding;
			this.SortDirection = sortDirection;
		}

		private BindingDefinition bindingField;
		/// <summary>
		/// Path to property in the collection of objects that will be used for sorting.
		/// </summary>
		/// <value>The binding.</value>
		public BindingDefinition Binding
		{
			get { return this.bindingField; }
			private set { this.bindingField = value; }
		}
		
		private SortDirection sortDirectionField;
		/// <summary>
		/// Gets a value indicating whether value will be sorted ascending or descending.
		/// </summary>
		/// <value>The sort direction.</value>
		public SortDirection SortDirection
		{
			get { return this.sortDirectionField; }
			private set { this.sortDirectionField = value; }
		}

		public override string ToString()
		{
			// Produces text such as "Customer.Name: Ascending" for display and debugging.
			return this.Binding.Path + ": " + this.SortDirection.ToString();
		}
	}
}
