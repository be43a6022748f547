namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'Hyperlink'.
	/// </summary>
	public class HyperlinkElementDefinition : BindableElementDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HyperlinkElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		internal HyperlinkElementDefinition(DocumentGenerator documentGenerator) : base(documentGenerator)
		{
		}

		internal override ElementType GetElementType()
		{
			return ElementType.Hyperlink;
		}
	}
}
