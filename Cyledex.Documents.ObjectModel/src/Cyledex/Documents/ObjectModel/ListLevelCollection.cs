namespace Cyledex.Documents.ObjectModel
{
  /// <summary>
  /// A collection used for containing up to nine levels of list, each representing a level of nesting used in multilevel lists.
  /// </summary>
  public class ListLevelCollection : System.Collections.ObjectModel.ReadOnlyObservableCollection<ListLevel>
  {
    /// <summary>
    /// Wraps the given collection without copying it. Changes to that collection show through here,
    /// but callers of this class cannot add or remove levels.
    /// </summary>
    internal ListLevelCollection(System.Collections.ObjectModel.ObservableCollection<ListLevel> levelsCollection) : base(levelsCollection)
    {
    }


    /// <summary>
    /// Gets the <see cref="ListLevel"/> with the specified depth.
    /// </summary>
    /// <value>The list level.</value>
    /// <param name="depth">The depth.</param>
    /// <returns>The list level with the specified depth.</returns>
    /// <exception cref="System.Exception">If the depth is not from 0 to 8.</exception>
    public ListLevel this[ListDepth depth]
    {
      get
      {
        // Depths map straight to indexes 0 to 8, in the order List creates its levels. The integer
        // indexer inherited from the base class does not go through this range check.
        int index = (int)depth;
        if (index < 0 || index > 8)
        {
          Exceptions.levelNotAllowed(depth);
        }

        return base[index];
      }
    }
  }
}
