using Cyledex.Word.Model.Data;
using System;

namespace Cyledex.Word.Model
{
	/// <summary>
	/// Represents an element of type 'Field' in a document.
	/// During document generation, the value of this element will replace normal content and will be rendered.
	/// </summary>
	public class FieldElement : BindableElement
	{
		#region Fields

		private string formatStringField;

		private string textField;
		#endregion Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldElement"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator.</param>
		/// <param name="elementDefinition">The base document element definition.</param>
		/// <param name="parent">The parent element of this element instance.</param>
		/// <param name="dataContext">The items context that element is bound to.</param>
		internal FieldElement(DocumentGenerator documentGenerator, Definitions.ElementDefinitionBase elementDefinition,
							ElementBase parent, DataContext dataContext)
			: base(documentGenerator, elementDefinition, parent, dataContext)
		{
		}

		/// <summary>
		/// Gets or sets the format string when the value is compount type (implements IFormattable).
		/// </summary>
		/// <value>The format string.</value>
		public string FormatString
		{
			get { return this.formatStringField; }
			set { this.formatStringField = value; }
		}

		/// <summary>
		/// Gets the element value formated to its type as string. 
		/// <example><![CDATA[For example a value of type number (i.e. implements IFormattable) will be converted with ToString("<FormatString>").]]></example>
		/// </summary>
		/// <value>The value.</value>
		public string Text
		{
			get { return this.textField; }
			set { this.textField = value; }
		}

		/// <summary>
		/// Called when the data context item property value is modified and value object is recreated.
		/// </summary>
		protected override void OnValueObjectChanged()
		{
			base.OnValueObjectChanged();
			
			// A missing value renders as an empty string rather than null.
			if (GetValueObject() == null)
			{
				this.Text = string.Empty;
				return;
			}

			this.Text = FormatValue(this.GetValueObject(), this.FormatString);
		}

		/// <summary>
		/// Formats the final bound value. For example, a Decimal 1234.5 with format "N2" becomes
		/// "1,234.50" under an invariant-like culture; returns null when there is no value or final
		/// value.
		/// </summary>
		internal static string FormatValue(ValueObjectBase valueObjet, string formatString)
		{
			if (valueObjet == null || valueObjet.FinalValue == null)
				return null;

			object value = valueObjet.FinalValue;
			
			// A boxed nullable is either null (handled above) or the plain underlying type, so
			// these nullable checks add nothing beyond the plain type checks.
			if ((value is UInt16 || value is System.Nullable<UInt16>))
				return ((UInt16)value).ToString(formatString);

			if (value is UInt32 || value is System.Nullable<UInt32>)
				return ((UInt32)value).ToString(formatString);

			if (value is UInt64 || value is System.Nullable<UInt64>)
				return ((UInt64)value).ToString(formatString);

			if (value is Int16 || value is System.Nullable<Int16>)
				return ((Int16)value).ToString(formatString);

			if (value is Int32 || value is System.Nullable<Int32>)
				return ((Int32)value).ToString(formatString);

			if (value is Int64 || value is System.Nullable<Int64>)
				return ((Int64)value).ToString(formatString);

			if (value is byte || value is System.Nullable<byte>)
				return ((byte)value).ToString(formatString);
			
			if (value is float || value is System.Nullable<float>)
				return ((float)value).ToString(formatString);
			if (value is Double || value is System.Nullable<Double>)
				return ((Double)value).ToString(formatString);
			if (value is Decimal || value is System.Nullable<Decimal>)
				return ((Decimal)value).ToString(formatString);

			// Booleans ignore the format string because bool has no format overload.
			if (value is bool || value is System.Nullable<bool>)
				return ((bool)value).ToString();
			
			if (value is DateTime || value is System.Nullable<DateTime>)
				return ((DateTime)value).ToString(formatString);

			if (value is string)
				return (string)value;

			// Values of any other type fall back to their own ToString, ignoring the format
			// string.
			return value.ToString();
		}

		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			Definitions.FieldElementDefinition fieldDef = (Definitions.FieldElementDefinition)this.GetDefinition();
			this.FormatString = fieldDef.FormatString;
		}
	}
}
