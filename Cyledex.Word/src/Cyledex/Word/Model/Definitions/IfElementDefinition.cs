using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'If'.
	/// </summary>
	public class IfElementDefinition : BindableElementDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IfElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		internal IfElementDefinition(DocumentGenerator documentGenerator)
			: base(documentGenerator)
		{
		}

		internal override ElementType GetElementType()
		{
			return ElementType.If;
		}

		private bool invertField;
		/// <summary>
		/// Gets or sets a value indicating whether the value <c>this.Value</c> should be inverted before using it.
		/// </summary>
		/// <value><c>true</c> if the value will be inverted; otherwise, <c>false</c>.</value>
		public bool Invert
		{
			get { return this.invertField; }
			set { this.invertField = value; }
		}

		protected override void OnDeserialize(XmlElement elementXElement)
		{
			base.OnDeserialize(elementXElement);
	
			string valStr = elementXElement.GetAttribute(Resources.AttrInvert);
		    // Invert is true only when the attribute matches the helper's lookup value; a missing
		    // attribute gives false.
		    this.Invert = XmlAttributeHelpers.IsEqualToLookupValue(valStr);
		}
	}
}
