using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A paragraph: runs and other inline content with one paragraph format.
    /// </summary>
    [ComVisible(true)]
    public class Paragraph : CompositeElement
    {
        internal static readonly PropertyKey<CharacterFormat> ParagraphMarkCharacterFormatProperty = new PropertyKey<CharacterFormat>("ParagraphMarkCharacterFormat");
        internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty = new PropertyKey<ParagraphFormat>("ParagraphFormat");
        internal static readonly PropertyKey<ParagraphStyle> StyleProperty = new PropertyKey<ParagraphStyle>("Style");

        public Paragraph()
            : this((IEnumerable<Element>)null)
        {
        }

        public Paragraph(params Element[] elements)
            : this((IEnumerable<Element>)elements)
        {
        }

        public Paragraph(IEnumerable<Element> elements)
            : base(ElementQueries.RunBoundaryTypes)
        {
            if (elements != null)
                Elements.AddRange(elements);
        }

        /// <summary>
        /// Gets or sets the formatting of the paragraph mark, which also applies to list numbers.
        /// </summary>
        public CharacterFormat ParagraphMarkCharacterFormat
        {
            get { return GetOrCreate(ParagraphMarkCharacterFormatProperty); }
            set { SetValue(ParagraphMarkCharacterFormatProperty, value); }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return GetOrCreate(ParagraphFormatProperty); }
            set { SetValue(ParagraphFormatProperty, value); }
        }

        public ParagraphStyle Style
        {
            get { return GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }
    }
}
