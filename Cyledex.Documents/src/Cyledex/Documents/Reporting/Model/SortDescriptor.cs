using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// This class serves as a descriptor for the values used to sort the items
	/// of a <see cref="ListElement"/>.
	/// </summary>
	/// <remarks>This type is not intended to be used by the product users
	///</remarks>
	[ComVisible(true)]
	public class SortDescriptor
	{
		#region Fields
		/// <summary>
		/// The binding is stored as given, with no null check.
		/// </summary>
		private BindingBase _bindingBase;
		private SortDirection _sortDirection;
		#endregion

		#region Constructors
		/// <summary>  
		/// Creates an instance of SortDescriptor class.  
		/// </summary>  
		/// <param name="binding">A <see cref="BindingBase"/> object used as a sort value.</param>  
		/// <param name="sortDirection">A sort direction used to sort items.</param>  
		public SortDescriptor(BindingBase binding, SortDirection sortDirection)
		{
			// Binding and direction are fixed at construction. Neither has a public setter.
			SetBinding(binding);
			SetSortDirection(sortDirection);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns a <see cref="BindingBase"/> object used as a sort value.
		/// </summary>
		/// <value>
		/// A <see cref="BindingBase"/> object to be used as a sort value.
		/// It denotes the unique path to retrieve the value for sorting and must
		/// be relative to the items of the underlying collection.
		/// </value>
		public BindingBase Binding
		{
			get
			{
				return _bindingBase;
			}
		}

		private void SetBinding(BindingBase bindingBase)
		{
			_bindingBase = bindingBase;
		}

		/// <summary>
		/// Gets the sort direction.
		/// </summary>
		/// <value>
		/// The sort direction of the current instance.
		/// </value>
		public SortDirection SortDirection
		{
			get
			{
				return _sortDirection;
			}
		}

		private void SetSortDirection(SortDirection sortDirection)
		{
			_sortDirection = sortDirection;
		}

		/// <summary>
		/// Returns a string that represents the current instance.
		/// </summary>
		///	<returns>
		///	A string that represents the current instance.
		///	</returns>
		public override string ToString()
		{
			// For example, path "Name" with a descending direction gives "Name Descending". A null
			// binding makes this throw.
			return this.Binding.Path + " " + this.SortDirection.ToString();
		}
		#endregion
	}
}
