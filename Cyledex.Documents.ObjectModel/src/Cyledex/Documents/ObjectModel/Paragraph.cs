using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>Represents a paragraph element in <see cref="OnlyContentDocument"/> or <see cref="PagedDocument"/>.</summary>
	/// <remarks>
	/// <note type="caution">This class must not be inherited from by custom application code.</note>
	/// </remarks>
	public class Paragraph : CompositeElement
	{
		#region Ctors
		/// <summary>Initializes an instance of <see cref="Paragraph"/>.</summary>
		public Paragraph()
			: this(null)
		{ }
		/// <summary>Initializes an instance of <see cref="Paragraph"/> with the specified child elements.</summary>
		/// <param name="elements">A sequence of child elements to add to this paragraph.</param>
		public Paragraph(params Element[] elements)
			: this((IEnumerable<Element>)elements)
		{ }
		/// <summary>
		/// Initializes an instance of <see cref="Paragraph"/> with the specified child elements.
		/// </summary>
		/// <param name="elements">A sequence of child elements to add to this paragraph.</param>
		public Paragraph(IEnumerable<Element> elements)
			: base(ElementFilters.RunContentTypes)
		{
			// Paragraph() reaches here with null: this(null) binds to the Element[] overload,
			// which forwards null, so a new empty paragraph skips AddRange. The cast in the params
			// constructor makes that call bind to this overload instead of back to itself.
			if (elements != null)
				Elements.AddRange(elements);
		}
		#endregion

		#region reflection stuff
		/// <summary>
		/// Runs before any Paragraph is constructed, so these keys exist before any instance reads
		/// or writes its properties.
		/// </summary>
		static Paragraph()
		{
			// Both formats are built by factory lambdas, each call creating a new object rather
			// than sharing one instance. Style gets no factory and is registered as a Reference.
			ParagraphMarkCharacterFormatProperty = CreateProperty<Paragraph, CharacterFormat>(m => m.ParagraphMarkCharacterFormat, m => new CharacterFormat(), PropertyKind.TreeNode);
			ParagraphFormatProperty = CreateProperty<Paragraph, ParagraphFormat>(m => m.ParagraphFormat, m => new ParagraphFormat(), PropertyKind.TreeNode);
			StyleProperty = CreateProperty<Paragraph, ParagraphStyle>(m => m.Style, PropertyKind.Reference);
		}

		/// <summary>
		/// Internal, so other types in this assembly can use these keys directly instead of going
		/// through the properties.
		/// </summary>
		internal static readonly PropertyKey<CharacterFormat> ParagraphMarkCharacterFormatProperty;
		internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty;
		internal static readonly PropertyKey<ParagraphStyle> StyleProperty;
		#endregion

		/// <summary>Gets the <see cref="CharacterFormat"/> instance that defines the default character formatting.</summary>
		/// <value>
		/// The <see cref="CharacterFormat"/> instance that defines the default character formatting of the paragraph.
		/// </value>
		public CharacterFormat ParagraphMarkCharacterFormat { get { return GetValue<CharacterFormat>(ParagraphMarkCharacterFormatProperty); } set { SetValue(ParagraphMarkCharacterFormatProperty, value); } }

		/// <summary>
		/// Gets the <see cref="ParagraphFormat"/> instance specifying the paragraph formatting information.
		/// </summary>
		/// <value>The <see cref="ParagraphFormat"/> instance specifying the paragraph formatting information.</value>
		public ParagraphFormat ParagraphFormat { get { return GetValue<ParagraphFormat>(ParagraphFormatProperty); } set { SetValue(ParagraphFormatProperty, value); } }

		/// <summary>
		/// Gets or sets the paragraph style applied to this paragraph.
		/// </summary>
		/// <value>The <see cref="Cyledex.Documents.ObjectModel.ParagraphStyle"/> instance applied to this paragraph.</value>
		public ParagraphStyle Style { get { return GetValue<ParagraphStyle>(StyleProperty); } set { SetValue(StyleProperty, value); } }
	}
}
