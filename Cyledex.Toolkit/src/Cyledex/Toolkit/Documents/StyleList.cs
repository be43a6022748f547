/*
 * A style collection that looks styles up by name regardless of letter case. It renames a style on
 * insertion until its name is unique, and it can produce a name not yet in use.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// A collection of <see cref="Style"/> objects.
	/// </summary>
	[ComVisible(true)]
	public class StyleList : DocumentObjectCollection<Style>
	{
		internal StyleList(DocumentObject owner) : base (owner)
		{
		}

		/// <summary>
		/// Retrieves the style by its name.
		/// </summary>
		/// <param name="styleName">Name of the style.</param>
		/// <returns></returns>
		public Style this[string styleName]
		{
			get
			{
				Style style = FindByName(styleName);
				if (style == null)
				{
					throw new Exception(String.Format("Style with name '{0}' not found.", styleName));
				}

				return style;
			}
		}

		protected override void InsertItem(int index, Style item)
		{
			// Appends "_1" until no stored style matches case-insensitively, changing the inserted
			// style's own Name; e.g. inserting "Normal" into a list holding "normal" and
			// "Normal_1" yields "Normal_1_1".
			while (FindByName(item.Name) != null)
			{
				item.Name += "_1";
			}

			base.InsertItem (index, item);
		}

		internal Style FindByName(string styleName)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Both names are lower-cased before comparing, so neither styleName nor any stored
				// Name may be null.
				if (this[i].Name.ToLower().Equals(styleName.ToLower()))
				{
					return this[i];
				}
			}

			return null;
		}

		internal string GenerateUniqueName(string typeName)
		{
			string name = typeName;
			int count = 0;
			// Tries typeName, then typeName + "_", then "_ 2", "_ 3" and so on; e.g. with "Table"
			// and "Table_" taken, the result is "Table_ 2".
			while (FindByName(name) != null)
			{
				name = typeName + "_";

				if (count > 0)
					name = name + " " + (count + 1).ToString() + "";
				
				count++;
			}
			
			return name;
		}
	}
}
