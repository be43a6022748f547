using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace Cyledex.Documents.ObjectModel.Fields
{
	/// <summary>
	/// Represents a drop-down list field.
	/// </summary>
	public class DropDown : FormField
	{
		/// <summary>
		/// Registered without a default value, so Items can be null until set.
		/// </summary>
		internal static readonly PropertyKey<List<string>> ItemsKey = 
			DocumentObject.CreateProperty((DropDown x) => x.Items);
		/// <summary>
		/// No default given, so the index starts at the type default of zero even when there are no
		/// items.
		/// </summary>
		internal static readonly PropertyKey<int> SelectedItemIndexKey = DocumentObject.CreateProperty((DropDown x) => x.SelectedItemIndex);
		
		/// <summary>
		/// Initializes a new instance of the <see cref="DropDown"/> class.
		/// </summary>
		public DropDown()
		{
		}

		/// <summary>
		/// Gets or sets the items.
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
			get { return GetValue(SelectedItemIndexKey); }
			set { SetValue(SelectedItemIndexKey, value);}
		}

		/// <summary>
		/// Gets or sets the selected value.
		/// </summary>
		/// <value>The selected value.</value>
		/// <exception cref="System.Exception">Cannot set item's value if the Items list is empty!</exception>
		public string SelectedItemText
		{
			get
			{
				if (Items == null)
					return String.Empty;
				// An index outside the list returns an empty string instead of throwing; with 3
				// items, valid indexes are 0 to 2.
				if (SelectedItemIndex < 0 || SelectedItemIndex > Items.Count - 1)
					return String.Empty;
				return Items[SelectedItemIndex];
			}

			set
			{
				// A null list throws here; an empty list instead fails in the IndexOf check below.
				if (Items == null)
					throw new Exception(
						"Cannot set item's value if the Items list is empty!");
				// Matching is by exact string equality; with duplicate entries the first one is
				// selected.
				var index = Items.IndexOf(value);
				if (index < 0)
					throw new Exception(string.Format("No element has value of {0}", value));

				// Only the index is stored; the text is always read back through Items.
				SelectedItemIndex = index;
			}
		}
	}
}
