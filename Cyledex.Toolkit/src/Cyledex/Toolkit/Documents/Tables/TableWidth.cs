using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Defines table width rule and the table width value.
	/// </summary>
#pragma warning disable CS0660, CS0661
	[ComVisible(true)]
	public struct TableWidth
#pragma warning restore CS0660, CS0661
	{
		TableWidthRule _rule;
		/// <summary>
		/// Holds points for Fixed and percent for Percentage, where 50 means half the available
		/// width. It is 0 for Auto.
		/// </summary>
		double _value;

		private TableWidth(TableWidthRule rule, double value)
		{
			_rule = rule;
			_value = value;
		}

		static readonly TableWidth _auto = new TableWidth(TableWidthRule.Auto, 0.0);

		/// <summary>
		/// Creates a new automatically-sized row width.
		/// </summary>
		/// <returns>Automatically-sized <see cref="TableWidth"/>.</returns>
		public static TableWidth Auto()
		{
			return _auto;
		}

		/// <summary>
		/// Creates a new fixed row width.
		/// </summary>
		/// <param name="value">Size of the row width.</param>
		/// <returns>Fixed <see cref="TableWidth"/>.</returns>
		public static TableWidth Fixed(Length value)
		{
			// Converted to points here, so Fixed widths built from different units compare equal
			// when their point values match exactly.
			return new TableWidth(TableWidthRule.Fixed, value.Points);
		}

		/// <summary>
		/// Creates a new percentage-relative row width.
		/// </summary>
		/// <param name="value">The relative value in percentages.</param>
		/// <returns>Percentagewise-relative <see cref="TableWidth"/>.</returns>
		public static TableWidth Percentage(double value)
		{
			// No range check is made: values below 0 or above 100 are stored and resolved as
			// given.
			return new TableWidth(TableWidthRule.Percentage, value);
		}

		/// <summary>
		/// Gets the <see cref="TableWidthRule"/> specified for the current row.
		/// </summary>
		/// <returns>The width rule specified for the row.</returns>
		public TableWidthRule Rule => this._rule;

		/// <summary>
		/// Gets the width of the row.
		/// </summary>
		/// <returns>The value specified for the row width.</returns>
		public double Value => this._value;

		/// <summary>
		/// Returns the width in points, or null when the rule gives none (Auto or an unknown rule),
		/// leaving that case to the caller. Fixed ignores viewportWidth. Percentage scales it: 25%
		/// of 480 is 25 * 480 / 100 = 120.
		/// </summary>
		internal double? ResolveAgainst(double viewportWidth)
		{
			switch (this.Rule)
			{
				case TableWidthRule.Fixed:
					return new double?(this.Value);
				case TableWidthRule.Percentage:
					return new double?(this.Value * viewportWidth / 100.0);
				default:
					return new double?();
			}
		}

		/// <summary>
		/// Converts the value of the current <see cref="TableWidth"/> object to its equivalent string representation.
		/// </summary>
		/// <returns>A string representation of the current <see cref="TableWidth"/> object.</returns>
		public override string ToString()
		{
			switch (this._rule)
			{
				case TableWidthRule.Auto:
					return "auto";
				case TableWidthRule.Fixed:
					return $"fixed {this._value}pt";
				case TableWidthRule.Percentage:
					return $"percentagewise {this._value}%";
				default:
					return $"Unknown ({this._rule})";
			}
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableWidth"/> are equal.
		/// </summary>
		/// <param name="tw1">The first values to compare.</param>
		/// <param name="tw2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are equal; otherwise, <strong>false</strong>.</returns>
		public static bool operator ==(TableWidth tw1, TableWidth tw2)
		{
			// The stored value means points or percent depending on the rule, so the rule must
			// match before the values are compared exactly.
			return tw1._rule == tw2._rule && tw1._value == tw2._value;
		}

		/// <summary>
		/// Determines whether two specified instances of <see cref="TableWidth"/> are unequal.
		/// </summary>
		/// <param name="tw1">The first values to compare.</param>
		/// <param name="tw2">The second values to compare.</param>
		/// <returns><strong>true</strong> if the values are unequal; otherwise, <strong>false</strong>.</returns>
		public static bool operator !=(TableWidth tw1, TableWidth tw2)
		{
			return !(tw1 == tw2);
		}

		/// <summary>
		/// Determines whether a <see cref="TableWidth"/> object is equal to the specified value.
		/// </summary>
		/// <param name="obj">The value to test against.</param>
		/// <returns><strong>true</strong> if the two objects are equal; otherwise <strong>false</strong>.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TableWidth))
				return false;

			return this == (TableWidth)obj;
		}

		/// <summary>
		/// Returns a hash code for this <see cref="TableWidth"/>.
		/// </summary>
		/// <returns>A hash code for this <see cref="TableWidth"/>.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
