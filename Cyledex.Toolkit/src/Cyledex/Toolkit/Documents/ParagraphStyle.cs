using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A named style that carries both character and paragraph formatting.
    /// </summary>
    [ComVisible(true)]
    public class ParagraphStyle : Style
    {
        internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty = new PropertyKey<CharacterFormat>("CharacterFormat");
        internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty = new PropertyKey<ParagraphFormat>("ParagraphFormat");
        internal static readonly PropertyKey<CharacterStyle> LinkedCharacterStyleProperty = new PropertyKey<CharacterStyle>("LinkedCharacterStyle");

        public ParagraphStyle()
            : base(null)
        {
        }

        public ParagraphStyle(string name)
            : base(name)
        {
        }

        public CharacterFormat CharacterFormat
        {
            get { return GetOrCreate(CharacterFormatProperty); }
            set { SetValue(CharacterFormatProperty, value); }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return GetOrCreate(ParagraphFormatProperty); }
            set { SetValue(ParagraphFormatProperty, value); }
        }

        internal CharacterStyle LinkedCharacterStyle
        {
            get { return GetValue(LinkedCharacterStyleProperty); }
            set { SetValue(LinkedCharacterStyleProperty, value); }
        }

        internal override Style Clone2()
        {
            return (Style)Clone();
        }
    }
}
