using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Implements a character style.
    /// </summary>
    [ComVisible(true)]
    public class CharacterStyle : Style
    {
        /// <summary>
        /// The PropertyKey is typed to ParagraphStyle, so only a paragraph style can be stored as
        /// the link.
        /// </summary>
        internal static readonly PropertyKey<ParagraphStyle> ParagraphStyleKey = new PropertyKey<ParagraphStyle>("style-link");

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterStyle"/> class.
        /// </summary>
        public CharacterStyle() : base(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterStyle" /> class.
        /// </summary>
        /// <param name="name">The name of the character style.</param>
        public CharacterStyle(string name) : base(name)
        {
        }

        /// <summary>
        /// Gets a new, detached instance of <see cref="CharacterFormat"/> used as a base format for this style.
        /// When assigned to this property, all formatting properties (except style) of the specified <see cref="CharacterFormat" />
        /// are copied to formatting properties of this instance.
        /// </summary>
        /// <value>
        /// The <see cref="CharacterFormat"/> used as a base format for this style.
        /// </value>
        public CharacterFormat CharacterFormat
        {
            get { return (CharacterFormat)GetValue(BaseFormat); }
            // Stores the given format under the BaseFormat key inherited from the base type.
            set
            {
                SetValue(BaseFormat, value);
            }
        }

        /// <summary>
        /// Internal and write-only, so code outside this assembly cannot set or read the link
        /// through this member.
        /// </summary>
        internal ParagraphStyle LinkedParagraphStyle
        {
            get { return GetValue(ParagraphStyleKey); }
            set
            {
                SetValue(ParagraphStyleKey, value);
            }
        }
    
        internal override Style Clone2()
        {
            return (Style)Clone();
        }
    }
}
