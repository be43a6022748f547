/*
 * A collection of styles looked up by name without regard to case. It renames any style whose name
 * is already taken as that style is inserted.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public class StyleList : DocumentObjectCollection<Style>
	{
		public Style this[string styleName]
		{
			get
			{
				Style style = FindStyleByName(styleName);
				if (style == null)
				{
					throw new Exception(string.Format(StringLookup.hwa(1626291890), styleName));
				}
				return style;
			}
		}

		internal StyleList(DocumentObject parent)
			: base(parent)
		{
		}

		protected override void InsertItem(int index, Style item)
		{
			// Appends the same lookup string to the incoming item's name until no existing style
			// matches, so the item itself is renamed before it is stored.
			while (FindStyleByName(item.Name) != null)
			{
				item.Name += StringLookup.hwa(1626225359);
			}
			base.InsertItem(index, item);
		}

		internal Style FindStyleByName(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				// Compares lower-cased names, so names that differ only in case count as equal;
				// the first match in index order wins.
				if (base[i].Name.ToLower().Equals(name.ToLower()))
				{
					return base[i];
				}
			}
			return null;
		}

		internal string MakeUniqueName(string baseName)
		{
			string text = baseName;
			int attempt = 0;
			while (FindStyleByName(text) != null)
			{
				// The first clash tries baseName plus one suffix. Later clashes add a counter,
				// wrapped in two more lookup strings, starting at 2. So the names tried run
				// baseName, then baseName plus suffix, then that with 2, then with 3, and so on.
				text = baseName + StringLookup.hwa(1626292070);
				if (attempt > 0)
				{
					text = text + StringLookup.hwa(1626261857) + (attempt + 1).ToString() + StringLookup.hwa(1626225487);
				}
				attempt++;
			}
			return text;
		}
	}
}
