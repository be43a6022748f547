using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for a Group element.
	/// </summary>
	[ComVisible(true)]
	public class GroupElementInstance : RepeaterElementInstance
	{
		internal GroupElementInstance(TemplateExecutionContext parentFactory, GroupRepeaterElement template)
			: base(parentFactory, template)
		{
		}

		internal GroupRepeaterElement GetGroupNode() => (GroupRepeaterElement)(object)GetWrapper();

		private protected override void OnChildrenStarting()
		{
			base.OnChildrenStarting();
			// Makes the first child scope current, so nested elements resolve data against it. At
			// least one child scope has to exist.
			GetContext().CurrentScope = GetContext().GetChildScopes().GetAt(0);
		}
	}
}
