/*
 * Pairs a binding with a sort direction; both values are set only through the constructor, which
 * ListElementDefinition calls during loading.
 */
namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class SortDescriptorDefinition
{
	public const string SORT_DIRECTION_ASC = "ASC";

	public const string SORT_DIRECTION_DSC = "DSC";

	private BindingDefinition binding;

	private SortDirection sortDirection;

	public BindingDefinition Binding => binding;

	private void SetBinding(BindingDefinition value)
	{
		binding = value;
	}

	public SortDirection SortDirection => sortDirection;

	private void SetSortDirection(SortDirection value)
	{
		sortDirection = value;
	}

	public SortDescriptorDefinition(BindingDefinition binding, SortDirection sortDirection)
	{
		SetBinding(binding);
		SetSortDirection(sortDirection);
	}

	public override string ToString()
	{
		// Joins the binding path, a resource string and the enum name, so Binding must not be
		// null.
		return Binding.Path + ResourceStrings.hwa(1626224765) + SortDirection.ToString();
	}
}
