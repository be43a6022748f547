using System;
using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'Field'.
	/// </summary>
	public class FieldElementDefinition : BindableElementDefinition
	{
		#region Fields
		
		/// <summary>
		/// Format string to be used when the bound value is compound type (i.e. implements IFormattable).
		/// </summary>
		private string formatString;

		#endregion Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		internal FieldElementDefinition(DocumentGenerator documentGenerator) : base(documentGenerator)
		{
		}

		internal override ElementType GetElementType()
		{
			return ElementType.Field;
		}

		private const string AttrFormat = "Format";
		/// <summary>
		/// Gets or sets the format string when bound data value is a 'compound' type, i.e. implements IFormattable.
		/// </summary>
		/// <value>The format string.</value>
		public string FormatString
		{
			get { return this.formatString; }
			set { this.formatString = value; }
		}

		protected override void OnDeserialize(XmlElement elementXElement)
		{
			base.OnDeserialize(elementXElement);
			// Format is optional; when it is absent the value is formatted with no explicit
			// format.
			this.FormatString = XmlAttributeHelpers.GetAttribute(elementXElement, AttrFormat);
		}
	}
}
