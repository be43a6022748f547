using System;
using System.Xml;

namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'SubDocument'.
	/// </summary>
	public class SubDocumentElementDefinition:BindableElementDefinition
	{
		private DocumentFormat documentFormat;

		/// <summary>
		/// Initializes a new instance of the <see cref="SubDocumentElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		internal SubDocumentElementDefinition(DocumentGenerator documentGenerator) : base(documentGenerator)
		{
		}

		internal override ElementType GetElementType()
		{
			return ElementType.SubDocument;
		}

		/// <summary>
		/// Gets or sets the document format of the sub-document.
		/// </summary>
		/// <value>The format of the document.</value>
		public DocumentFormat DocumentFormat
		{
			get
			{
				return this.documentFormat;
			}
			set
			{
				this.documentFormat = value;
			}
		}

		protected override void OnDeserialize(XmlElement elementXElement)
		{
			base.OnDeserialize(elementXElement);
			string documentFormat = elementXElement.GetAttribute(Resources.AttrDocumentFormat);
			// The document format attribute is required: an empty or missing value makes
			// Int32.Parse throw.
			this.DocumentFormat = (DocumentFormat)Int32.Parse(documentFormat);
		}
	}
}
