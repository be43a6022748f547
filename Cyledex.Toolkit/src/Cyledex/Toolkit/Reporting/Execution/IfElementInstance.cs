using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for an If element.
	/// </summary>
	[ComVisible(true)]
	public class IfElementInstance : CompositeElementInstance
	{
		internal IfElementInstance(TemplateExecutionContext parentFactory, IfElementModel template)
			: base(parentFactory, template)
		{
		}

		internal IfElementModel GetIfNode() => (IfElementModel)(object)GetCompositeNode();

		private bool _resultValue;

		/// <summary>Gets or sets the truth value of the expression associated with the element.</summary>
		public bool ResultValue { get => _resultValue; set => _resultValue = value; }

		private protected override void OnChildrenStarting()
		{
			base.OnChildrenStarting();
			// The first child scope is touched only when there are at least two child scopes;
			// otherwise only the base hook runs.
			if (GetContext().GetChildScopes().GetCount() >= 2)
			{
				object resultValue = GetContext().GetChildScopes().GetAt(0).GetData();
				GetContext().GetChildScopes().GetAt(0).SetData(resultValue);
			}
		}
	}
}
