using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Defines row height rule and the row height value.
	/// </summary>
#pragma warning disable CS0660, CS0661
	[ComVisible(true)]
	public struct TableRowHeight
#pragma warning restore CS0660, CS0661
	{
		/// <summary>
		/// Value is meaningful for AtLeast and Exact. For Auto it stays 0, but equality still
		/// compares it.
		/// </summary>
		private TableRowHeightRule _rule;
		Length _value;

		private TableRowHeight(TableRowHeightRule rule, Length value)
		{
			_rule = rule;
			_value = value;
		}

		/// <summary>
		/// Shared Auto instance. Because this is a struct, every caller of Auto receives its own
		/// copy of it.
		/// </summary>
		static readonly TableRowHeight _auto = new TableRowHeight(TableRowHeightRule.Auto, 0);

		/// <summary>
		/// Creates a new automatically-sized row height.
		/// </summary>
		/// <returns>Automatically-sized <see cref="TableRowHeight"/>.</returns>
		public static TableRowHeight Auto()
		{
			return _auto;
		}

		/// <summary>
		/// Creates a new at-least (minimal) row height.
		/// </summary>
		/// <param name="value">Size of the row height.</param>
		/// <returns>At-least (minimal) <see cref="TableRowHeight"/>.</returns>
		public static TableRowHeight AtLeast(Length value)
		{
			// The value is stored as given with no range check, so zero or negative lengths pass
			// through.
			return new TableRowHeight(TableRowHeightRule.AtLeast, value);
		}

		/// <summary>
		/// Creates a new exact-size row height.
		/// </summary>
		/// <param name="value">Size of the row height.</param>
		/// <returns>Exact-size <see cref="TableRowHeight"/>.</returns>
		public static TableRowHeight Exact(Length value)
		{
			return new TableRowHeight(TableRowHeightRule.Exact, value);
		}

		/// <summary>
		/// Gets the <see cref="TableRowHeightRule"/> specified for the current row.
		/// </summary>
		/// <returns>The height rule specified for the row.</returns>
		public TableRowHeightRule Rule => this._rule;

		/// <summary>
		/// Gets the height of the row.
		/// </summary>
		/// <returns>The value specified for the row height.</returns>
		public Length Value => this._value;

		/// <summary>
		/// Converts the value of the current <see cref="TableRowHeight"/> object to its equivalent string representation.
		/// </summary>
		/// <returns>A string representation of the current <see cref="TableRowHeight"/> object.</returns>
		public override string ToString()
		{
			// A rule outside the three known ones, such as an enum value cast from an integer,
			// falls to the default branch instead of throwing.
			switch (this._rule)
			{
				case TableRowHeightRule.Auto:
					return "auto";
				case TableRowHeightRule.AtLeast:
					return $"at least {this._value}";
				case TableRowHeightRule.Exact:
					return $"exact {this._value}";
				default:
					return $"Unknown ({this._rule})";
			}
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableRowHeight"/> are equal.
		/// </summary>
		/// <param name="trh1">The first values to compare.</param>
		/// <param name="trh2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are equal; otherwise, <strong>false</strong>.</returns>
		public static bool operator ==(TableRowHeight trh1, TableRowHeight trh2)
		{
			// Two Auto heights are equal only because Auto always stores 0 as its value.
			return trh1._rule == trh2._rule && trh1._value == trh2._value;
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableRowHeight"/> are unequal.
		/// </summary>
		/// <param name="trh1">The first values to compare.</param>
		/// <param name="trh2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are unequal; otherwise, <strong>false</strong>.</returns>
		public static bool operator !=(TableRowHeight trh1, TableRowHeight trh2)
		{
			return !(trh1 == trh2);
		}

		/// <summary>
		/// Determines whether a <see cref="TableRowHeight"/> object is equal to the specified value.
		/// </summary>
		/// <param name="obj">The value to test against.</param>
		/// <returns><strong>true</strong> if the two objects are equal; otherwise <strong>false</strong>.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TableRowHeight))
				return false;

			return this == (TableRowHeight)obj;
		}

		/// <summary>
		/// Returns a hash code for this <see cref="TableRowHeight"/>.
		/// </summary>
		/// <returns>A hash code for this <see cref="TableRowHeight"/>.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
