using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for elements encapsulating nested elements.
	/// </summary>
	[ComVisible(true)]
	public abstract class CompositeElementInstance : BindableElementInstance
	{
		/// <summary>
		/// Construction only from inside the library; the template passed here must be a node that
		/// holds child elements.
		/// </summary>
		internal CompositeElementInstance(TemplateExecutionContext parentFactory, ValueBoundElement template)
			: base(parentFactory, template)
		{
		}

		internal ChildCollectionHolder GetCompositeNode() => (ChildCollectionHolder)(object)GetBoundElement();

		/// <summary>
		///Starts layout process of the nested element trees. This method has to be called before any call to an element factory method.
		/// </summary>
		/// <returns>A token that has to be disposed when layout process of the child element trees is completed.</returns>
		public ChildrenProcessingToken StartChildren()
		{
			// The hook runs before the token is created, so child scopes are prepared before any
			// child element factory call.
			OnChildrenStarting();
			return new ChildrenProcessingToken(this);
		}

		/// <summary>
		/// Overrides call the base first; the default does nothing.
		/// </summary>
		private protected virtual void OnChildrenStarting() { }

		/// <summary>
		/// Ends layout process of the nested element trees. This method must be called after the layout process of the child element trees is completed.
		/// </summary>
		public void EndChildren()
		{
			EndChildrenCore();
		}

		/// <summary>
		/// Unless overridden, EndChildren has no effect.
		/// </summary>
		private protected virtual void EndChildrenCore() { }
	}
}
