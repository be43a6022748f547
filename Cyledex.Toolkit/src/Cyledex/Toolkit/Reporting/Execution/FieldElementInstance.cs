using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// This class represents a result of the layout process for a Field element.
	/// </summary>
	[ComVisible(true)]
	public class FieldElementInstance : BindableElementInstance
	{
		internal FieldElementInstance(TemplateExecutionContext parentFactory, FieldElementModel template)
			: base(parentFactory, template)
		{
		}

		/// <summary>
		/// The cast throws InvalidCastException if the bound element is not a FieldElementModel.
		/// </summary>
		internal FieldElementModel GetFieldNode() => (FieldElementModel)(object)GetBoundElement();

		private object _resultValue;
		/// <summary>
		/// Null means not yet formatted. The getter throws instead of returning null, so assign it
		/// before reading; assigning null restores the unset state.
		/// </summary>
		private string _resultFormattedValue;

		/// <summary>
		/// Gets or sets the field value evaluated against the data context passed by the parent Context element.
		/// </summary>
		/// <remarks>
		/// The value can be modified during the layout process to affect subsequent execution.
		/// </remarks>
		public object ResultValue { get => _resultValue; set => _resultValue = value; }

		/// <summary>
		/// Gets or sets a string representation of the <see cref="ResultValue" />.
		/// </summary>
		/// <exception cref="System.Exception">The value is not set.</exception>
		public string ResultFormattedValue { get =>	_resultFormattedValue ?? throw new Exception(nameof(FieldElementInstance) + " is not initialized."); set => _resultFormattedValue = value; }
	}
}
