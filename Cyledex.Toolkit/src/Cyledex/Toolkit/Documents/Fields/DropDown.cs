using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Fields
{
    /// <summary>
	/// Represents a drop-down list-box <see cref="FormField"/> element.
	/// </summary>
	[ComVisible(true)]
    public class DropDown : FormField
    {
        /// <summary>
        /// Keys for the item list and the selected index stored through SetValue.
        /// </summary>
        internal static readonly PropertyKey<List<string>> ItemsKey = new PropertyKey<List<string>>();
        internal static readonly PropertyKey<int> SelectedItemIndexKey = new PropertyKey<int>();

        /// <summary>
        /// Creates a new <see cref="DropDown"/> element.
        /// </summary>
        public DropDown()
        {
        }

        /// <summary>
        /// Gets or sets the list of items.
        /// </summary>
        public List<string> Items
        {
            get { return GetValue(ItemsKey); }
            set { SetValue(ItemsKey, value); }
        }

        /// <summary>
        /// Gets or sets the index of the selected item.
        /// </summary>
        public int SelectedItemIndex
        {
            // Any int can be stored here. The SelectedItemText getter treats out-of-range values
            // as no selection.
            get { return GetValue(SelectedItemIndexKey); }
            set { SetValue(SelectedItemIndexKey, value); }
        }

        /// <summary>
        /// Gets or sets the text of the selected item.
        /// </summary>
        /// <remarks>
        /// Setting this property assigns the index of the matching item in <see cref="Items"/> to <see cref="SelectedItemIndex"/>.
        /// </remarks>
        public string SelectedItemText
        {
            get
            {
                if (Items == null)
                    return String.Empty;

                // A negative or too-large index yields an empty string instead of throwing. For
                // example, with 3 items only indices 0 to 2 return text.
                if (SelectedItemIndex < 0 || SelectedItemIndex > Items.Count - 1)
                    return String.Empty;

                return Items[SelectedItemIndex];
            }

            set
            {
                if (Items == null)
                    throw new Exception("Invalid operation");

                // IndexOf picks the first match, so with duplicate items the earliest one is
                // selected. Text that matches no item throws.
                int selectedIndex = Items.IndexOf(value);
                if (selectedIndex < 0)
                    throw new Exception(String.Format("Invalid parameter {0}", value));

                SelectedItemIndex = selectedIndex;
            }
        }
    }
}
