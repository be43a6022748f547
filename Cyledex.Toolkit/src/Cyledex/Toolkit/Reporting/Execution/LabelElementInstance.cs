using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for a Label element.
	/// </summary>
	[ComVisible(true)]
	public class LabelElementInstance : ElementInstance
	{
		internal LabelElementInstance(TemplateExecutionContext parentFactory, LabelDataObject template)
			: base(parentFactory, template)
		{
		}

		/// <summary>
		/// The cast throws InvalidCastException if the element is not a LabelDataObject.
		/// </summary>
		internal LabelDataObject LabelNode => (LabelDataObject)(object)GetElement();

		/// <summary>
		/// Null until the layout process or a caller assigns it.
		/// </summary>
		private string _resultText;

		/// <summary>Gets or sets the resulting text of the Label element.</summary>
		/// <remarks>This value can be changed by the layout process to affect the rendered string.</remarks>
		public string ResultText { get => _resultText; set => _resultText = value; }
	}
}
