using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for a Context element.
	/// </summary>
	[ComVisible(true)]
	public class ContextElementInstance : CompositeElementInstance
	{
		internal ContextElementInstance(TemplateExecutionContext parentFactory, ContextElementModel template)
			: base(parentFactory, template)
		{
		}

		internal ContextElementModel ContextNode => (ContextElementModel)(object)GetCompositeNode();

		private object _resultValue;

		/// <summary> Gets or sets the value that will be available in a context created for the nested element trees. </summary>
		public object ResultValue { get => _resultValue; set => _resultValue = value; }

		private protected override void OnChildrenStarting()
		{
			base.OnChildrenStarting();
			// Stores ResultValue in the first child scope, so it must be set before StartChildren.
			// At least one child scope has to exist.
			GetContext().GetChildScopes().GetAt(0).SetData(ResultValue);
		}
	}
}
