/*
 * Builds a nine-level list definition and fills its levels from one of four built-in templates.
 * The public constructor creates the levels and then applies a template. The internal constructor
 * leaves them unset, and the Levels getter creates them on first read. Each template setter
 * indexes Levels and overwrites a few properties on each ListLevel. Anything a setter leaves alone
 * keeps the default from the ListLevel constructor: start at 1, restart after the parent level,
 * left alignment and a tab after the number. OnCreateCopy deep-copies the levels and keeps the
 * same ListId, so a clone stays in its original's numbering sequence.
 */
namespace Cyledex.Documents.ObjectModel
{
  /// <summary>
  /// Represents a list definition that specifies a set of properties for each list level.
  /// </summary>
  public class List : DocumentObject
  {
    #region Variables
    /// <summary>
    /// Levels of list.
    /// </summary>
    private ListLevelCollection levels;
    
    /// <summary>
    /// The backing list that owns the ListLevel objects; the levels field is only a read-only view
    /// over it.
    /// </summary>
    private DocumentObjectCollection<ListLevel> levelsCollection;
    #endregion
    
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="List"/> class.
    /// </summary>
    internal List()
    {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="List"/> class with the specified
    /// <paramref name="templateType"/>.
    /// </summary>
    /// <param name="templateType">The pre-defined list template.</param>
    public List(ListTemplateType templateType)
    {
      // Levels must exist before ApplyTemplate, because every template setter indexes this.Levels
      // and sets properties on the returned ListLevel.
      InitLevels();
      ApplyTemplate(templateType);
    }
    #endregion

    #region Properties
    private string listId;

    /// <summary>
    /// Identifies the numbering sequence the list belongs to: lists read from one abstract
    /// numbering definition share it and so continue one sequence. A list given none gets its own.
    /// (Merged for Cyledex.Documents' importer and list numbering.)
    /// </summary>
    internal string ListId
    {
      // The id is created lazily on first read and then kept, so every later read returns the same
      // value unless the setter replaces it.
      get { return listId ?? (listId = System.Guid.NewGuid().ToString()); }
      set { listId = value; }
    }

    /// <summary>
    /// Gets the collection that contains list levels of this list definition.
    /// </summary>
    public ListLevelCollection Levels
    {
      // Creates the levels on demand for lists made with the internal constructor, then builds the
      // read-only wrapper once and returns that same wrapper on later reads.
      get
      {
        if (this.levelsCollection == null)
        {
          InitLevels();
        }
        if (this.levels == null)
        {
          this.levels = new ListLevelCollection(this.levelsCollection);
        }
        return this.levels;
      }
    }
    #endregion

    #region methods
    /// <summary>
    /// Other template values are passed to Exceptions.templateNotImplemented, and no level is
    /// changed for them.
    /// </summary>
    internal void ApplyTemplate(ListTemplateType template)
    {
      switch (template)
      {
        case ListTemplateType.BulletDisc:
          SetBulletDisc();
          break;
        case ListTemplateType.BulletCircle:
          SetBulletCircle();
          break;
        case ListTemplateType.ArabicDecimalNumber:
          SetArabicDecimalNumber();
          break;
        case ListTemplateType.UpperRomanNumber:
          SetUpperRomanNumber();
          break;
        default:
          Exceptions.templateNotImplemented(template);
          break;
      }
    }
    
    /// <summary>
    /// Adds exactly nine levels with depths 0 to 8, in order, so index i holds the level whose
    /// Depth is i. The int indexer used by the template setters depends on this order. Each new
    /// level restarts after the level just above it, and level 0 never restarts.
    /// </summary>
    private void InitLevels()
    {
      this.levelsCollection = new DocumentObjectCollection<ListLevel>(this);
      for (int i = 0; i < 9; i++)
      {
        levelsCollection.Add(new ListLevel((ListDepth)i));
      }
    }

    /// <summary>
    /// The new collection is owned by the clone, not by this list. Each level is copied with the
    /// same CloneWithContext option, so level formats are not shared with the original. Copying
    /// listId as well keeps the clone in the same numbering sequence.
    /// </summary>
    internal override void OnCreateCopy(DocumentObject clone, CloneContext option)
    {
      List clone_ = (List)clone;
      clone_.listId = listId;
      clone_.levelsCollection = new DocumentObjectCollection<ListLevel>(clone_);
      for (int i = 0; i < levelsCollection.Count; ++i)
      {
        clone_.levelsCollection.Add((ListLevel)levelsCollection[i].CloneWithContext(option));
      }
    }

    /// <summary>
    /// Sets the bullet style on all nine levels, using a repeating cycle of three font and glyph
    /// pairs: Symbol, Courier New, Wingdings. For example, levels 0, 3 and 6 get identical
    /// settings. The trailing character is not set here, so it stays at the constructor default of
    /// Tab.
    /// </summary>
    private void SetBulletDisc()
    {
      ListLevel level = this.Levels[ListDepth.One];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Symbol" };
      level.NumberFormat = '\xb7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      // The int indexer is the base collection's indexer and skips the 0–8 range check done by the
      // ListDepth indexer. It is valid here because InitLevels always creates nine levels.
      level = this.Levels[1];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Courier New" };
      level.NumberFormat = 'o'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      level = this.Levels[2];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Wingdings" };
      level.NumberFormat = '\xa7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      level = this.Levels[3];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Symbol" };
      level.NumberFormat = '\xb7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      level = this.Levels[4];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Courier New" };
      level.NumberFormat = 'o'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      level = this.Levels[5];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Wingdings" };
      level.NumberFormat = '\xa7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      level = this.Levels[6];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Symbol" };
      level.NumberFormat = '\xb7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      level = this.Levels[7];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Courier New" };
      level.NumberFormat = 'o'.ToString();
      level.NumberStyle = NumberStyle.Bullet;

      level = this.Levels[8];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Wingdings" };
      level.NumberFormat = '\xa7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
    }

    /// <summary>
    /// Unlike the disc template, the first two levels both use Courier New 'o'. From level 2 on,
    /// the cycle is Wingdings, Symbol, Courier New. Every level also sets the trailing character to
    /// Tab explicitly.
    /// </summary>
    private void SetBulletCircle()
    {
      ListLevel level = this.Levels[ListDepth.One];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Courier New" };
      level.NumberFormat = 'o'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[1];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Courier New" };
      level.NumberFormat = 'o'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[2];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Wingdings" };
      level.NumberFormat = '\uF0A7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[3];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Symbol" };
      level.NumberFormat = '\uF0B7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[4];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Courier New" };
      level.NumberFormat = 'o'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[5];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Wingdings" };
      level.NumberFormat = '\uF0A7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[6];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Symbol" };
      level.NumberFormat = '\uF0B7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[7];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Courier New" };
      level.NumberFormat = 'o'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
      
      level = this.Levels[8];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Wingdings" };
      level.NumberFormat = '\uF0A7'.ToString();
      level.NumberStyle = NumberStyle.Bullet;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }

    /// <summary>
    /// Each level uses the same font and the Decimal style. Its format string lists the
    /// placeholders %1 up to its own level number, joined by dots. Only level 0 ends with a
    /// trailing dot.
    /// </summary>
    private void SetArabicDecimalNumber()
    {
      ListLevel level = this.Levels[ListDepth.One];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[1];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      // Under the usual list-text convention, where %n stands for the current number of level n,
      // counters 3 and 2 would show as "3.2".
      level.NumberFormat = "%1.%2";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[2];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.%2.%3";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[3];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.%2.%3.%4";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[4];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.%2.%3.%4.%5";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[5];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.%2.%3.%4.%5.%6";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[6];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.%2.%3.%4.%5.%6.%7";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[7];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.%2.%3.%4.%5.%6.%7.%8";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[8];
      level.NumberCharacterFormat = new CharacterFormat() { FontName = "Times New Roman" };
      level.NumberFormat = "%1.%2.%3.%4.%5.%6.%7.%8.%9";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }

    /// <summary>
    /// No number character format is set here, so the levels keep the NumberCharacterFormat from
    /// the ListLevel property default.
    /// </summary>
    private void SetUpperRomanNumber()
    {
      ListLevel level = this.Levels[ListDepth.One];
      level.NumberFormat = "%1.";
      // Only the roman-numeral levels (0, 2, 5 and 8) are set to right alignment. The other levels
      // keep the Left alignment from the ListLevel constructor.
      level.NumberAlignment = ListNumberAlignment.Right;
      level.NumberStyle = NumberStyle.UpperRoman;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Two];
      // Each level shows only its own placeholder, so a nested item shows just its local number,
      // for example "b.", not the full path of parent numbers.
      level.NumberFormat = "%2.";
      level.NumberStyle = NumberStyle.LowerLetter;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Three];
      level.NumberFormat = "%3.";
      level.NumberAlignment = ListNumberAlignment.Right;
      level.NumberStyle = NumberStyle.LowerRoman;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Four];
      level.NumberFormat = "%4.";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Five];
      // Levels Five and Six end with ")" instead of ".". Levels Seven to Nine have no separator
      // after the number.
      level.NumberFormat = "%5)";
      level.NumberStyle = NumberStyle.LowerLetter;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Six];
      level.NumberFormat = "%6)";
      level.NumberAlignment = ListNumberAlignment.Right;
      level.NumberStyle = NumberStyle.LowerRoman;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Seven];
      level.NumberFormat = "%7";
      level.NumberStyle = NumberStyle.Decimal;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Eight];
      level.NumberFormat = "%8";
      level.NumberStyle = NumberStyle.LowerLetter;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      level = this.Levels[ListDepth.Nine];
      level.NumberFormat = "%9";
      level.NumberAlignment = ListNumberAlignment.Right;
      level.NumberStyle = NumberStyle.LowerRoman;
      level.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }
    #endregion
  }
}
