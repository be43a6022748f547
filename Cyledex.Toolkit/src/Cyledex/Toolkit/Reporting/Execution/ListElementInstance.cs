using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for a List element.
	/// </summary>
	[ComVisible(true)]
	public class ListElementInstance : RepeaterElementInstance
	{
		internal ListElementInstance(TemplateExecutionContext parentFactory, ListElementModel template)
			: base(parentFactory, template)
		{
		}

		internal ListElementModel GetListNode() => (ListElementModel)(object)GetWrapper();

		private protected override void OnChildrenStarting()
		{
			base.OnChildrenStarting();
			// Switches the current scope to the first child scope so nested elements evaluate
			// against it. This requires at least one child scope.
			GetContext().CurrentScope = GetContext().GetChildScopes().GetAt(0);
		}
	}
}
