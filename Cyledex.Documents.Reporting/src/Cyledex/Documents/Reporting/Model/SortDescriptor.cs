/*
 * Pairs a binding that yields a sort key with its direction, both fixed by the constructor;
 * ToString gives the binding path then the direction, for example "Name, Ascending".
 */
using Cyledex.Documents.Reporting.Model.Data;

namespace Cyledex.Documents.Reporting.Model
{
	public class SortDescriptor
	{
		private BindingBase _binding;
		private SortDirection _sortDirection;

		public SortDescriptor(BindingBase binding, SortDirection sortDirection)
		{
			Binding = binding;
			SortDirection = sortDirection;
		}

		public BindingBase Binding
		{
			get { return _binding; }
			private set { _binding = value; }
		}

		public SortDirection SortDirection
		{
			get { return _sortDirection; }
			private set { _sortDirection = value; }
		}

		public override string ToString()
		{
			return Binding.Path + @", " + SortDirection.ToString();
		}
	}
}
