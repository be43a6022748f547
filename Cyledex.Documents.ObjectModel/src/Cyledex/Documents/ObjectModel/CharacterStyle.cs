namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents a named style that is a collection of character formatting (<see cref="CharacterFormat"/>).
    /// </summary>
    public class CharacterStyle : Style
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterStyle"/> class.
        /// </summary>
        public CharacterStyle()
            : base(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterStyle"/> class.
        /// </summary>
        /// <param name="name">The style name.</param>
        public CharacterStyle(string name)
            : base(name)
        {
        }

        /// <summary>
        /// The character format of the style. 
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            get { return this.GetValue<CharacterFormat>(CharacterFormatKey); }
            set { SetValue(CharacterFormatKey, value); }
        }

        /// <summary>
        /// The factory creates an empty CharacterFormat on first read, so Style.CharacterFormat is
        /// never null here. TreeNode makes the style that new format's parent, which routes its
        /// resolution through the style.
        /// </summary>
        internal static readonly PropertyKey<CharacterFormat> CharacterFormatKey = CreateProperty<CharacterStyle, CharacterFormat>(
            obj => obj.CharacterFormat,
            (parent) => new CharacterFormat(),
            PropertyKind.TreeNode);

        /// <summary>
        /// The paragraph style linked to this character style (w:link); merged for Cyledex.Documents' reader
        /// and writer.
        /// </summary>
        internal ParagraphStyle LinkedStyle
        {
            get { return GetValue(linkedStyleKey); }
            set { SetValue(linkedStyleKey, value); }
        }

        internal static readonly PropertyKey<ParagraphStyle> linkedStyleKey = CreateProperty<CharacterStyle, ParagraphStyle>(
            obj => obj.LinkedStyle, PropertyKind.Reference);
    }
}
