/*
 * Groups the six borders of a table: the four outer sides plus the inside horizontal and vertical
 * lines. Each is stored through acjl under its own key, and GetFormatDefinition ties them to
 * TableFormat.adqd. Both non-empty constructors pass one shared Border object to every side.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Tables
{
	[ComVisible(true)]
	public class TableBorders : CompositeFormatPropertyObject
	{
		public TableBorders()
		{
		}

		public TableBorders(Length width)
		{
			// Builds one Border of the given width and passes that same object to all six setters;
			// each step of the chained assignment hands its setter the value assigned.
			Border border = new Border(width);
			InsideVertical = border;
			Left = (Top = (Right = (Bottom = (InsideHorizontal = border))));
		}

		public TableBorders(BorderStyle style, Color color, Length width)
		{
			// Works like the width-only constructor, except that the single shared Border also
			// carries the given style and color.
			Border border = new Border(style, color, width);
			InsideVertical = border;
			Left = (Top = (Right = (Bottom = (InsideHorizontal = border))));
		}

		internal override PropertyGroup GetFormatDefinition()
		{
			return TableFormat.adqd;
		}

		public Border Left
		{
			set
			{
				acjl(TableBorders.LeftKey, value);
			}
		}

		public Border Top
		{
			set
			{
				acjl(TableBorders.TopKey, value);
			}
		}

		public Border Right
		{
			set
			{
				acjl(TableBorders.RightKey, value);
			}
		}

		public Border Bottom
		{
			set
			{
				acjl(TableBorders.BottomKey, value);
			}
		}

		public Border InsideHorizontal
		{
			set
			{
				acjl(TableBorders.InsideHorizontalKey, value);
			}
		}

		public Border InsideVertical
		{
			set
			{
				acjl(TableBorders.InsideVerticalKey, value);
			}
		}

		internal static readonly PropertyKey<Border> LeftKey;

		internal static readonly PropertyKey<Border> TopKey;

		internal static readonly PropertyKey<Border> RightKey;

		internal static readonly PropertyKey<Border> BottomKey;

		internal static readonly PropertyKey<Border> InsideHorizontalKey;

		internal static readonly PropertyKey<Border> InsideVerticalKey;
	}
}
