using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies list level in a list.
    /// </summary>
    [ComVisible(true)]
    public partial class ListLevel : DocumentObject
    {
        #region fields

        /// <summary>
        /// Depth is fixed at construction because its setter is private.
        /// </summary>
        private static readonly PropertyKey<ListDepth> _depth = new PropertyKey<ListDepth>("Depth");
        /// <summary>
        /// A level that never sets an alignment reads as left-aligned.
        /// </summary>
        private static readonly PropertyKey<CharacterFormat> _numberCharacterFormat = new PropertyKey<CharacterFormat>("NumberCharacterFormat");
        private static readonly PropertyKey<ParagraphFormat> _paragraphFormat = new PropertyKey<ParagraphFormat>("ParagraphFormat");
        private static readonly PropertyKey<ListNumberAlignment> _numberAlignment = new PropertyKey<ListNumberAlignment>("NumberAlignment", ListNumberAlignment.Left);
        private static readonly PropertyKey<bool> _isLegal = new PropertyKey<bool>("IsLegal");
        private static readonly PropertyKey<string> _numberFormat = new PropertyKey<string>("NumberFormat");
        private static readonly PropertyKey<NumberStyle> _numberStyle = new PropertyKey<NumberStyle>("NumberStyle");
        private static readonly PropertyKey<ListDepth> _restartAfterLevel = new PropertyKey<ListDepth>("RestartAfterLevel");
        private static readonly PropertyKey<int> _startAt = new PropertyKey<int>("StartAt");
        private static readonly PropertyKey<ListNumberTrailingCharacter> _numberTrailingCharacter = new PropertyKey<ListNumberTrailingCharacter>("NumberTrailingCharacter");

        #endregion fields

        #region constructors

        internal ListLevel()
        { }

        /// <summary>
        /// Creates a level with defaults: numbering starts at 1, is left-aligned, is followed by a
        /// tab, and restarts under its parent level.
        /// </summary>
        internal ListLevel(ListDepth depth) : this()
        {
            Depth = depth;
            // Numbering begins at one unless a caller overrides it.
            StartAt = 1;
            // The top level has no enclosing level, so its numbering never restarts. Every deeper
            // level restarts when the level just above it advances, so depth _3 restarts after _2.
            RestartAfterLevel = depth == ListDepth.One ? ListDepth.None : (depth - 1);
            NumberAlignment = ListNumberAlignment.Left;
            NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
        }

        #endregion constructors

        #region props

        #region public

        /// <summary>
        /// Gets the depth level of the list.
        /// </summary>
        public ListDepth Depth
        {
            get { return GetValue(_depth); }
            private set => SetValue(_depth, value);
        }

        /// <summary>
        /// Gets or sets a value that specifies the alignment of the automated number that is displayed to the document viewer.
        /// </summary>
        public ListNumberAlignment NumberAlignment
        {
            get { return GetValue(_numberAlignment); }
            set => SetValue(_numberAlignment, value);
        }

        /// <summary>
        /// Gets or sets the character formatting applied to the automated number of this list depth.
        /// </summary>
        public CharacterFormat NumberCharacterFormat
        {
            get { return GetValue(_numberCharacterFormat); }
            set => SetValue(_numberCharacterFormat, value);
        }

        /// <summary>
        /// Gets or sets a value that specifies whether this list depth uses legal numbering.
        /// </summary>
        public bool IsLegal
        {
            get { return GetValue(_isLegal); }
            set => SetValue(_isLegal, value);
        }

        /// <summary>
        /// Gets or sets a value that specifies the compound format for the text that is generated for this list depth.
        /// </summary>
        public string NumberFormat
        {
            get { return GetValue(_numberFormat); }
            set => SetValue(_numberFormat, value);
        }

        /// <summary>
        /// Gets or sets a value that specifies the type of automated number formatting to be associated with this list depth.
        /// </summary>
        public NumberStyle NumberStyle
        {
            get { return GetValue(_numberStyle); }
            set => SetValue(_numberStyle, value);
        }

        /// <summary>
        /// Bullet and None styles produce no counter value, so only the other styles count as
        /// numbered.
        /// </summary>
        internal bool IsNumbered() => NumberStyle != NumberStyle.None && NumberStyle != NumberStyle.Bullet;

        /// <summary>
        /// Gets or sets a value that specifies paragraph formatting to be applied to the text in this list.
        /// </summary>
        public ParagraphFormat ParagraphFormat
        {
            get { return GetValue(_paragraphFormat); }
            set => SetValue(_paragraphFormat, value);
        }

        /// <summary>
        /// Gets or sets a value that specifies the list depth that must restart before this level is to be automatically renumbered.
        /// </summary>
        public ListDepth RestartAfterLevel
        {
            get { return GetValue(_restartAfterLevel); }
            set => SetValue(_restartAfterLevel, value);
        }

        /// <summary>
        /// Gets or sets a value that specifies the starting number of the first automated number displayed for this depth of the list.
        /// </summary>
        public int StartAt
        {
            get { return GetValue(_startAt); }
            set => SetValue(_startAt, value);
        }

        /// <summary>
        /// Gets or sets a value that specifies the character that is to follow the automated number for the given list depth.
        /// </summary>
        public ListNumberTrailingCharacter NumberTrailingCharacter
        {
            get { return GetValue(_numberTrailingCharacter); }
            set => SetValue(_numberTrailingCharacter, value);
        }

        #endregion public

        #endregion props

        #region methods

        /// <summary>
        /// Only depths _0 through _8 are accepted, which allows nine levels. _Off and any value
        /// outside that range are rejected.
        /// </summary>
        internal static bool IsValidDepth(ListDepth depth)
        {
            return depth >= ListDepth.One && depth <= ListDepth.Nine;
        }

        #endregion methods
    }
}
