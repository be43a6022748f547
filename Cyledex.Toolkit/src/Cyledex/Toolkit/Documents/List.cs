/*
 * Models one numbered or bulleted list definition as nine list levels held in a collection owned
 * by the list. The public constructor builds the levels and then fills them from one of four
 * templates. The internal constructor leaves them unset, and the Levels getter creates them on
 * first use and wraps them once in a ListLevelCollection. Every template builder reads its levels
 * through Levels, so they all rely on that getter having created them. Cloning gives the copy its
 * own level collection holding clones of each source level.
 */
namespace Cyledex.Toolkit.Documents
{
  using System.Collections.Generic;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Provides setting for different numbered and bulleted lists.
  /// </summary>
  [ComVisible(true)]
  public class List : DocumentObject
  {
    /// <summary>
    /// Key under which Title is stored via SetValue; the property has only a setter, so nothing in
    /// this class reads the value back.
    /// </summary>
    internal static readonly PropertyKey<string> TitleOption = new PropertyKey<string>();

    /// <summary>
    /// Wrapper returned by Levels, built once over _levelList on first access and never reset, so
    /// every later read returns the same instance.
    /// </summary>
    private ListLevelCollection _list;
    /// <summary>
    /// The ListLevel objects, owned by this list as their parent; stays null until InitializeLevels
    /// runs.
    /// </summary>
    private DocumentObjectCollection<ListLevel> _levelList;

    /// <summary>
    /// Leaves both fields null; the levels come into being only when Levels is first read, and they
    /// keep default ListLevel values until something configures them.
    /// </summary>
    internal List() { }

    /// <summary>
    /// Initializes a new instance of the List class based on the specified TemplateType
    /// </summary>
    /// <param name="templateType">The list's template type</param>
    public List(ListTemplateType templateType)
    {
      // The levels must exist before ApplyTemplate, which writes into them through Levels; with
      // the collection already built here, Levels only has to create the wrapper.
      InitializeLevels();
      ApplyTemplate(templateType);
    }

    /// <summary>
    /// Sets the list title.
    /// </summary>
    internal string Title { set { SetValue(TitleOption, value); } }

    /// <summary>
    /// Gets the collection of levels for this List.
    /// </summary>
    public ListLevelCollection Levels
    {
      get
      {
        // Covers lists made by the internal constructor, whose levels were never created.
        if (_levelList == null)
        {
          InitializeLevels();
        }

        if (_list == null)
        {
          _list = new ListLevelCollection(_levelList);
        }

        return _list;
      }
    }

    /// <summary>
    /// Writes only the properties each template names onto the existing levels; any property a
    /// template does not touch keeps its current value. Only four template types are handled.
    /// </summary>
    internal void ApplyTemplate(ListTemplateType templateType)
    {
      switch (templateType)
      {
        case ListTemplateType.BulletDisc:
          CreateBulletDiscList();
          break;

        case ListTemplateType.BulletCircle:
          CreateBulletCircleList();
          break;

        case ListTemplateType.ArabicDecimalNumber:
          CreateHierarchicalNumericalList();
          break;

        case ListTemplateType.UpperRomanNumber:
          CreateHierarchicalRomanList();
          break;

        // Any other value throws a plain System.Exception naming the value, and this happens
        // before any level has been changed.
        default:
          throw new System.Exception(string.Format("Unknown or unsupported list type [{0}]", templateType));
      }
    }

    /// <summary>
    /// Replaces any existing collection with exactly nine new levels, built from depths 0 through 8
    /// cast to ListDepth, all parented to this list.
    /// </summary>
    private void InitializeLevels()
    {
      _levelList = new DocumentObjectCollection<ListLevel>(this);
      for (int depth = 0; depth < 9; depth++)
      {
        _levelList.Add(new ListLevel((ListDepth)depth));
      }
    }

    /// <summary>
    /// Gives the copy a fresh collection parented to the copy rather than to this list, then adds a
    /// clone of each source level in order using the same context.
    /// </summary>
    internal override void OnCloned(DocumentObject destObject, CloneContext context)
    {
      List to = (List)destObject;

      to._levelList = new DocumentObjectCollection<ListLevel>(to);

      // The bound is the source's level count, so the copy ends up with the same number of levels
      // as this list.
      for (int depth = 0; depth < _levelList.Count; depth++)
      {
        to._levelList.Add((ListLevel)this._levelList[depth].CloneInternal(context));
      }
    }

    /// <summary>
    /// Fonts cycle with a period of three across the nine levels (Symbol, Courier New, Wingdings),
    /// and each font always comes with the same format string; for example, levels One, Four and
    /// Seven all get Symbol and an identical format. No trailing character is set here, so the
    /// levels keep whatever NumberTrailingCharacter they already had.
    /// </summary>
    private void CreateBulletDiscList()
    {
      ListLevel listLevel = Levels[ListDepth.One];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Symbol" };
      listLevel.NumberFormat = "\u00B7";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Two];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Courier New" };
      listLevel.NumberFormat = "o";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Three];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Wingdings" };
      listLevel.NumberFormat = "\u00A7";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Four];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Symbol" };
      listLevel.NumberFormat = "\u00B7";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Five];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Courier New" };
      listLevel.NumberFormat = "o";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Six];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Wingdings" };
      listLevel.NumberFormat = "\u00A7";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Seven];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Symbol" };
      listLevel.NumberFormat = "\u00B7";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Eight];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Courier New" };
      listLevel.NumberFormat = "o";
      listLevel.NumberStyle = NumberStyle.Bullet;

      listLevel = Levels[ListDepth.Nine];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Wingdings" };
      listLevel.NumberFormat = "\u00A7";
      listLevel.NumberStyle = NumberStyle.Bullet;
    }

    /// <summary>
    /// Unlike the disc template, levels One and Two both use Courier New, and from level Three
    /// onward the cycle is Wingdings, Symbol, Courier New. Every level also gets a tab after the
    /// bullet. The Wingdings and Symbol format strings here differ from the ones the disc template
    /// uses for the same fonts.
    /// </summary>
    private void CreateBulletCircleList()
    {
      ListLevel listLevel = Levels[ListDepth.One];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Courier New" };
      listLevel.NumberFormat = "o";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Two];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Courier New" };
      listLevel.NumberFormat = "o";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Three];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Wingdings" };
      listLevel.NumberFormat = "\uF0A7";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Four];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Symbol" };
      listLevel.NumberFormat = "\uF0B7";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Five];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Courier New" };
      listLevel.NumberFormat = "o";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Six];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Wingdings" };
      listLevel.NumberFormat = "\uF0A7";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Seven];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Symbol" };
      listLevel.NumberFormat = "\uF0B7";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Eight];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Courier New" };
      listLevel.NumberFormat = "o";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Nine];
      listLevel.NumberCharacterFormat = new CharacterFormat { Font = "Wingdings" };
      listLevel.NumberFormat = "\uF0A7";
      listLevel.NumberStyle = NumberStyle.Bullet;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }

    /// <summary>
    /// All nine levels are Decimal with a tab after the number. Levels One to Five use the pattern
    /// "%n." and levels Six to Nine use "%n)", with each format naming only its own level's index
    /// n; for instance, level Seven's format is "%7)".
    /// </summary>
    private void CreateHierarchicalNumericalList()
    {
      ListLevel listLevel = Levels[ListDepth.One];
      listLevel.NumberFormat = "%1.";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Two];
      listLevel.NumberFormat = "%2.";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Three];
      listLevel.NumberFormat = "%3.";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Four];
      listLevel.NumberFormat = "%4.";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Five];
      listLevel.NumberFormat = "%5.";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Six];
      listLevel.NumberFormat = "%6)";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Seven];
      listLevel.NumberFormat = "%7)";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Eight];
      listLevel.NumberFormat = "%8)";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Nine];
      listLevel.NumberFormat = "%9)";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }

    /// <summary>
    /// Number styles run UpperRoman, LowerLetter, LowerRoman for the first three levels, then
    /// Decimal, LowerLetter, LowerRoman for Four to Six and again for Seven to Nine. Every level
    /// uses the "%n." pattern with a tab after it.
    /// </summary>
    private void CreateHierarchicalRomanList()
    {
      ListLevel listLevel = Levels[ListDepth.One];
      listLevel.NumberFormat = "%1.";
      // Right alignment is set only on the Roman-numbered levels One, Three, Six and Nine; the
      // other levels keep their existing NumberAlignment.
      listLevel.NumberAlignment = ListNumberAlignment.Right;
      listLevel.NumberStyle = NumberStyle.UpperRoman;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Two];
      listLevel.NumberFormat = "%2.";
      listLevel.NumberStyle = NumberStyle.LowerLetter;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Three];
      listLevel.NumberFormat = "%3.";
      listLevel.NumberAlignment = ListNumberAlignment.Right;
      listLevel.NumberStyle = NumberStyle.LowerRoman;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Four];
      listLevel.NumberFormat = "%4.";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Five];
      listLevel.NumberFormat = "%5.";
      listLevel.NumberStyle = NumberStyle.LowerLetter;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Six];
      listLevel.NumberFormat = "%6.";
      listLevel.NumberAlignment = ListNumberAlignment.Right;
      listLevel.NumberStyle = NumberStyle.LowerRoman;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Seven];
      listLevel.NumberFormat = "%7.";
      listLevel.NumberStyle = NumberStyle.Decimal;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Eight];
      listLevel.NumberFormat = "%8.";
      listLevel.NumberStyle = NumberStyle.LowerLetter;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;

      listLevel = Levels[ListDepth.Nine];
      listLevel.NumberFormat = "%9.";
      listLevel.NumberAlignment = ListNumberAlignment.Right;
      listLevel.NumberStyle = NumberStyle.LowerRoman;
      listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
    }
  }
}
