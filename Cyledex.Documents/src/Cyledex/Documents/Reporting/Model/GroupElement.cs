using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents a Group element in the document template. This element is treated
	/// similarly to a <see cref="ListElement"/> but, instead of rendering each item in
	/// the underlying collection, it groups the items in the collection by the values
	/// they are bound to and renders the group items inside. 
	/// Represents an XML node with the same name in the document-specific template definition.
	/// </summary>
	/// <remarks>This type is not intended to be used by the product users
	///</remarks>
	[ComVisible(true)]
	public class GroupElement : ListElement
	{
		#region Fields
		/// <summary>
		/// Stays null while the element is unbound, so GroupByBindings then returns null rather
		/// than an empty list.
		/// </summary>
		private IList<BindingBase> _groupBy;
		#endregion

		#region Constructors
		internal GroupElement(DocumentGenerator reportGenerator, ElementDefinitionBase elementDefinition, ElementBase parent, DataContext dataContext)
			: base(reportGenerator, elementDefinition, parent, dataContext)
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the bindings used to group the items of underlying collection.
		/// Each binding should contain a relative path which will be used to retrieve the values
		/// to group the items by from the quasi-anonymous type created for each item. 
		/// </summary>
		/// <value>
		/// A read-only IList of <see cref="BindingBase"/>
		/// </value>
		public IList<BindingBase> GroupByBindings
		{
			get
			{
				return _groupBy;
			}
		}
		private void SetGroupByBindings(IList<BindingBase> groupBy)
		{
			_groupBy = groupBy;
		}
		#endregion

		#region Methods
		/// <summary>
		/// For internal use only. This method is not intended to be used by the product users
		/// </summary>
		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			GroupElementDefinition groupElementDefinition = (GroupElementDefinition)_elementDefinition;

			if (!Unbound)
			{
				// The list has to exist before BindingBase.Create, which adds the bindings built
				// from the definition into this same list.
				SetGroupByBindings(new List<BindingBase>());

				BindingBase.Create(this, GroupByBindings, groupElementDefinition.GroupByBindings);

				foreach (BindingBase groupByBinding in GroupByBindings)
				{
					// Each group-by binding gets a ListItemBindingSource, so its relative path
					// resolves against a single collection item rather than the element's data
					// context.
					groupByBinding.Source = new ListItemBindingSource(this);
				}
			}
		}
		#endregion
	}
}
