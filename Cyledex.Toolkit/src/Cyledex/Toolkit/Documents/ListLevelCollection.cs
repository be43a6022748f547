using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Provides access to ListLevel objects.
    /// </summary>
    [ComVisible(true)]
    public class ListLevelCollection : ReadOnlyObservableCollection<ListLevel>
    {
        /// <summary>
        /// Wraps the given list without copying it, so later changes to that list show through this
        /// read-only view.
        /// </summary>
        internal ListLevelCollection(ObservableCollection<ListLevel> list) : base(list)
        { }

        /// <summary>
        /// Returns the list level at the specified index.
        /// </summary>
        /// <param name="depth">The list depth.</param>
        public ListLevel this[ListDepth depth]
        {
            get
            {
                // Rejects depths outside _0.._8 before indexing, so _Off never reaches the
                // positional lookup.
                if (!ListLevel.IsValidDepth(depth))
                    throw new Exception($"Can't set list level - invalid list depth '{depth}' specified");

                // Depth is used as a position, so the levels must be stored in depth order, with
                // _0 at index 0.
                return this[(int)depth];
            }
        }
    }
}
