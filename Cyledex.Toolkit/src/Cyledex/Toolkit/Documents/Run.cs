using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A part of a paragraph within which the character formatting stays the same.
    /// </summary>
    [ComVisible(true)]
    public class Run : CompositeElement
    {
        internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty = new PropertyKey<CharacterFormat>("CharacterFormat");
        internal static readonly PropertyKey<CharacterStyle> StyleProperty = new PropertyKey<CharacterStyle>("Style");

        public Run()
            : this((IEnumerable<Element>)null)
        {
        }

        public Run(string text)
            : this(new Text(text))
        {
        }

        public Run(params Element[] elements)
            : this((IEnumerable<Element>)elements)
        {
        }

        public Run(IEnumerable<Element> elements)
            : base(ElementQueries.InlineContentTypes)
        {
            if (elements != null)
                Elements.AddRange(elements);
        }

        public CharacterFormat CharacterFormat
        {
            get { return GetOrCreate(CharacterFormatProperty); }
            set { SetValue(CharacterFormatProperty, value); }
        }

        public CharacterStyle Style
        {
            get { return GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }
    }
}
