namespace Cyledex.Word.Model.Definitions
{
	/// <summary>
	/// XML definition of an element of type 'Image'.
	/// </summary>
	public class ImageElementDefinition : BindableElementDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageElementDefinition"/> class.
		/// </summary>
		/// <param name="documentGenerator">The document generator where the definition belongs.</param>
		internal ImageElementDefinition(DocumentGenerator documentGenerator) : base(documentGenerator)
		{
		}
		
		internal override ElementType GetElementType()
		{
			return ElementType.Image;
		}
	}
}
