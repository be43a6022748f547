namespace Cyledex.Documents.ObjectModel
{
  /// <summary>
  /// Represents a list level.
  /// </summary>  
  public class ListLevel : DocumentObject
  {
    #region Variables
    private static readonly PropertyKey<ListDepth> depthAccessor = CreateProperty((ListLevel x) => x.Depth);
    private static readonly PropertyKey<ListNumberAlignment> numberAlignmentAccessor = CreateProperty((ListLevel x) => x.NumberAlignment);
    /// <summary>
    /// The lambda returns a new CharacterFormat on every call, so it never hands out one shared
    /// instance. The ParagraphFormat lambda below does the same.
    /// </summary>
    private static readonly PropertyKey<CharacterFormat> numberCharacterFormatAccessor = CreateProperty((ListLevel x) => x.NumberCharacterFormat, lvl => new CharacterFormat(), PropertyKind.TreeNode);
    private static readonly PropertyKey<bool> isLegalAccessor = CreateProperty((ListLevel x) => x.IsLegal);
    private static readonly PropertyKey<string> numberFormatAccessor = CreateProperty((ListLevel x) => x.NumberFormat);
    private static readonly PropertyKey<NumberStyle> numberStyleAccessor = CreateProperty((ListLevel x) => x.NumberStyle);
    private static readonly PropertyKey<ParagraphFormat> paragraphFormatAccessor = CreateProperty((ListLevel x) => x.ParagraphFormat, lvl => new ParagraphFormat(), PropertyKind.TreeNode); 
    /// <summary>
    /// Accepts only -1, meaning never restart, up to one less than this level's Depth. For example,
    /// a level whose Depth is 3 accepts -1, 0, 1 or 2. The check reads lvl.Depth, so Depth must
    /// already be set when a value arrives.
    /// </summary>
    private static readonly PropertyKey<ListDepth> restartAfterLevelAccessor = CreateProperty2((ListLevel x) => x.RestartAfterLevel, (lvl, value) => 
    {
      if (value < (ListDepth)(-1) || value >= lvl.Depth)
      {
        Exceptions.levelNotAllowed(value, typeof(ListDepth));
      }
      return value;
    }, PropertyKind.Normal);
    private static readonly PropertyKey<int> startAtAccessor = CreateProperty((ListLevel x) => x.StartAt);
    private static readonly PropertyKey<ListNumberTrailingCharacter> numberTrailingCharacterAccessor = CreateProperty((ListLevel x) => x.NumberTrailingCharacter);
    #endregion

    #region Constructors
    /// <summary>
    /// Leaves every property unset. Unlike the depth constructor, it applies no defaults.
    /// </summary>
    internal ListLevel()
    {
    }

    /// <summary>
    /// Depth is assigned first because the RestartAfterLevel validator compares against it. The
    /// templates in List rely on these defaults for any property they leave alone.
    /// </summary>
    internal ListLevel(ListDepth depth)
    {
      Depth = depth;
      StartAt = 1;
      // The first level gets -1 so it never restarts. Every deeper level restarts after the level
      // directly above it, which is the largest value the validator allows.
      RestartAfterLevel = depth == ListDepth.One ? (ListDepth)(-1) : depth - 1;
      NumberAlignment = ListNumberAlignment.Left;
      NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }
    #endregion

    #region Properties
    /// <summary>
    /// True for a level that shows a number (not a bullet and not nothing).
    /// </summary>
    internal bool IsNumbered()
    {
      return NumberStyle != NumberStyle.Bullet && NumberStyle != NumberStyle.None;
    }

    /// <summary>
    /// Gets the depth of this list level.
    /// </summary>
    /// <value>The depth.</value>
    public ListDepth Depth
    {
      get { return GetValue(depthAccessor); }
      private set { SetValue(depthAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the paragraph alignment of the list number.
    /// </summary>
    /// <value>The number alignment.</value>
    public ListNumberAlignment NumberAlignment
    {
      get { return GetValue(numberAlignmentAccessor); }
      set { SetValue(numberAlignmentAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the character format of the list number.
    /// </summary>
    /// <value>The number character format.</value>
    public CharacterFormat NumberCharacterFormat
    {
      get { return GetValue(numberCharacterFormatAccessor); }
      set { SetValue(numberCharacterFormatAccessor, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this list number is legal, that is whether all numbers from all higher levels should be displayed in this list number.
    /// </summary>
    /// <value><c>true</c>if all numbers from all higher levels should be displayed in this list number; otherwise, <c>false</c>.</value>
    public bool IsLegal
    {
      get { return GetValue(isLegalAccessor); }
      set { SetValue(isLegalAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the number format of the list number.
    /// </summary>
    /// <value>The format of the number.</value>
    public string NumberFormat
    {
      get { return GetValue(numberFormatAccessor); }
      set { SetValue(numberFormatAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the number style, that is , the type of character which are used in this list level.
    /// </summary>
    /// <value>The style of the number.</value>
    public NumberStyle NumberStyle
    {
      get { return GetValue(numberStyleAccessor); }
      set { SetValue(numberStyleAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the paragraph format of the list number.
    /// </summary>
    /// <value>The number paragraph format.</value>
    public ParagraphFormat ParagraphFormat
    {
      get { return GetValue(paragraphFormatAccessor); }
      set { SetValue(paragraphFormatAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the depth of the list level, after which this list level should be restarted.
    /// Valid values are less than the depth of the current list level.
    /// Setting this value to -1 means that this list level should never be restarted.
    /// </summary>
    /// <value>The restart after level.</value>
    public ListDepth RestartAfterLevel
    {
      get { return GetValue(restartAfterLevelAccessor); }
      set { SetValue(restartAfterLevelAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the start value at which list numbering should start.
    /// </summary>
    /// <value>The start at.</value>
    public int StartAt
    {
      get { return GetValue(startAtAccessor); }
      set { SetValue(startAtAccessor, value); }
    }

    /// <summary>
    /// Gets or sets the character which separates text from the list number in this list level.
    /// </summary>
    /// <value>The number trailing character.</value>
    public ListNumberTrailingCharacter NumberTrailingCharacter
    {
      get { return GetValue(numberTrailingCharacterAccessor); }
      set { SetValue(numberTrailingCharacterAccessor, value); }
    }
    #endregion
  }
}
