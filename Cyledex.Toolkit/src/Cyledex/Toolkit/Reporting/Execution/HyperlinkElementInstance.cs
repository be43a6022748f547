using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for a Hyperlink element.
	/// </summary>
	[ComVisible(true)]
	public class HyperlinkElementInstance : CompositeElementInstance
	{
		internal HyperlinkElementInstance(TemplateExecutionContext parentFactory, HyperlinkElementModel template)
			: base(parentFactory, template)
		{
		}

		internal HyperlinkElementModel HyperlinkNode => (HyperlinkElementModel)(object)GetCompositeNode();

		private Uri _uri;

		/// <summary>Gets or sets the URI to which the hyperlink element points.</summary>
		public Uri Uri { get => _uri; set => _uri = value; }

		private protected override void OnChildrenStarting()
		{
			base.OnChildrenStarting();
			// The first child scope is touched only when the context holds two or more child
			// scopes; with fewer, this override adds nothing to the base.
			if (GetContext().GetChildScopes().GetCount() >= 2)
			{
				object resultValue = GetContext().GetChildScopes().GetAt(0).GetData();
				GetContext().GetChildScopes().GetAt(0).SetData(resultValue);
			}
		}
	}
}
