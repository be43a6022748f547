using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model
{
	/// <summary>
	/// Represents an element of type 'Group' in a document.
	/// </summary>
	public class GroupElement : ListElement
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupElement"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		/// <param name="elementDefinition">The base document element definition.</param>
		/// <param name="parent">The parent element of this element instance.</param>
		/// <param name="dataContext">The items context that element is bound to.</param>
		internal GroupElement(DocumentGenerator documentGenerator, Definitions.ElementDefinitionBase elementDefinition,
							ElementBase parent, DataContext dataContext)
			: base(documentGenerator, elementDefinition, parent, dataContext)
		{
		}

		private BindingBase groupByBinding;
		/// <summary>
		/// Gets the group by binding.
		/// </summary>
		/// <value>The group by binding.</value>
		public BindingBase GroupByBinding
		{
			get { return this.groupByBinding; }
			private set { this.groupByBinding = value; }
		}

		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			Definitions.GroupElementDefinition groupDef = (Definitions.GroupElementDefinition)this.GetDefinition();
			// Unbound groups get no group-by binding, so GroupByBinding then stays null.
			if (!this.Unbound)
			{
				this.GroupByBinding = BindingBase.CreateBinding(this, groupDef.GroupByBinding);
				// The grouping key is read from each list item rather than from the element's data
				// context.
				this.GroupByBinding.Source = new ListItemBindingSource(this);
			}
		}
	}
}
